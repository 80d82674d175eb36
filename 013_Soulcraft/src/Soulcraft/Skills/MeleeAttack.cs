/*
 * Describes one melee attack of a skill and runs it frame by frame. Activate resets per-use state
 * and arms every MeleeDamage in DamageList. Tick is then called with the owning MeeleSkill: it
 * turns the caster once toward its wanted angle, can steer the caster at the nearest valid enemy,
 * forwards the tick to each MeleeDamage, and applies the caster buffs once. Settings are read from
 * and written to XML in static mode. Clone copies an attack by writing it to a temporary XML node
 * and reading it back, so only saved settings carry over.
 */
using System;
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers;
using Soulcraft.Controller;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;

namespace Soulcraft.Skills
{
    public class MeleeAttack : IXmlSavable, ICloneable<MeleeAttack>
    {
        /// <summary>
        /// Element name for this attack's XML node, which Clone uses to find the child it just
        /// wrote; the other keywords name attributes or lists inside that node.
        /// </summary>
        public const string AttackKeyword = "Attack";
        private const string BaseDamageKeyword = "BaseDamage";
        private const string AnimationNameKeyword = "AnimationName";
        private const string AnimationSpeedKeyword = "AnimationSpeed";
        private const string DurationKeyword = "Duration";
        private const string DashDurationKeyword = "DashDuration";
        private const string MovementSpeedKeyword = "MovementSpeed";
        private const string AutoAimRangeKeyword = "AutoAimRange";
        private const string AutoAimAngleKeyword = "AutoAimAngle";
        private const string TrailMaterialKeyword = "TrailMaterial";
        private const string SoundAttackKeyword = "SoundAttack";
        private const string DamageListKeyword = "DamageList";
        private const string CasterBuffListKeyword = "CasterBuffList";
        private const string InterruptionImmuneTimeKeyword = "InterruptionImuneTime";
        private const string CooldownKeyword = "Cooldown";
        private const string MinEnemyRangeKeyword = "MinEnemyRange";

        /// <summary>
        /// Set to Cooldown by Activate and exposed through RemainingCooldown. It is not written to
        /// XML, so a clone starts at zero.
        /// </summary>
        private float remainingCooldown;

        /// <summary>
        /// Enemy chosen by the latest auto-aim scan; while it is null, Tick does no steering.
        /// </summary>
        private BaseUnit autoAimTarget;
        private bool autoAimChecked;

        /// <summary>
        /// One-shot flags cleared by Activate, so the orientation snap and the caster buffs happen
        /// only on the first Tick after each activation.
        /// </summary>
        private bool buffsActivated;
        private bool movementChecked;

        public int BaseDamage { get; set; }
        public string AnimationName { get; set; }
        public float AnimationSpeed { get; set; }
        public float Duration { get; set; }
        public float DashDuration { get; set; }
        public float MovementSpeed { get; set; }
        public float AutoAimRange { get; set; }
        public int AutoAimAngle { get; set; }
        public float MinEnemyRange { get; set; }
        public string TrailMaterialName { get; set; }

        public string SoundAttackName { get; set; }
        public float InterruptionImmuneTime { get; set; }

        public float Cooldown { get; set; }

        public IList<MeleeDamage> DamageList { get; set; }

        public IList<BaseBuff> CasterBuffList { get; set; }

        public float RemainingCooldown { get => remainingCooldown; set => remainingCooldown = value; }

        /// <summary>
        /// Names start as empty strings and both lists start empty, so preloading and the Tick
        /// loops can run on a freshly constructed instance.
        /// </summary>
        public MeleeAttack()
        {
            TrailMaterialName = "";
            SoundAttackName = "";
            DamageList = new List<MeleeDamage>();
            CasterBuffList = new List<BaseBuff>();
        }

        /// <summary>
        /// Registers the trail material, the attack sound and whatever each caster buff and damage
        /// needs, so these assets can be loaded before the attack is used.
        /// </summary>
        public virtual void GetPreloadData(PreloadData data)
        {
            data.AddMaterial(TrailMaterialName);
            data.AddSound(SoundAttackName);
            foreach (BaseBuff buff in CasterBuffList)
            {
                buff.GetPreloadData(data);
            }
            foreach (MeleeDamage damage in DamageList)
            {
                damage.GetPreloadData(data);
            }
        }

        /// <summary>
        /// Call before each use. It starts the cooldown, clears the aim target and the one-shot
        /// flags, and re-arms each damage's delay timer and its effects.
        /// </summary>
        public void Activate()
        {
            remainingCooldown = Cooldown;
            autoAimTarget = null;
            autoAimChecked = false;

            buffsActivated = false;
            movementChecked = false;

            if (DamageList != null)
            {
                foreach (MeleeDamage meeleDamage in DamageList)
                {
                    meeleDamage.Activate();
                }
            }
        }

        public void Tick(MeeleSkill meeleSkill)
        {
            // Runs once per activation. ControllerData.Zero is compared by reference, so only that
            // exact instance counts as no input and leaves the orientation unchanged.
            if (!movementChecked)
            {
                if (!ReferenceEquals(meeleSkill.Caster.MovementData, ControllerData.Zero))
                {
                    // The heading is stored as a rotation about Z, so the caster snaps to the
                    // direction the controller wants before the swing starts.
                    meeleSkill.Caster.Orientation = new Vector(0, 0, meeleSkill.Caster.MovementData.WantedAngle);
                }
                movementChecked = true;
            }

            // Scans only when AutoAimRange is positive, and then either on the 0.25-second
            // CheckEvery interval or while autoAimChecked is false.
            if (AutoAimRange > 0 && (BralaVan.Time.CheckEvery(0.25f) || !autoAimChecked))
            {
                autoAimTarget = null;
                // The bound starts at range squared and shrinks to each accepted candidate's
                // distance, so the unit kept last is the nearest. With range 5 the bound is 25; a
                // unit at distance 3 is kept and lowers it to 9, and a unit at distance 4 (16) is
                // then rejected.
                float nearestDistanceSquared = AutoAimRange * AutoAimRange;
                meeleSkill.Caster.ParentLevel.ForEachEntity2D((entity) =>
                    {
                        BaseUnit otherUnit = entity as BaseUnit;
                        // Skip caster
                        if (otherUnit != null && !ReferenceEquals(otherUnit, meeleSkill.Caster))
                        {
                            if (!otherUnit.IsDead)
                            {
                                if (meeleSkill.Caster.Team != otherUnit.Team)
                                {
                                    // Units of other teams qualify unless they are neutral and do
                                    // not receive friendly fire.
                                    if (otherUnit.RecieveFriendlyFire || otherUnit.Team != UnitTeam.Neutral)
                                    {
                                        float distanceSquared = (otherUnit.Position - meeleSkill.Caster.Position).LengthSquared;
                                        float angle = Vector.AngleBetweenVectors(otherUnit.Position, meeleSkill.Caster.Direction);
                                        // Besides being within the distance bound, the unit must
                                        // pass the slice test built from the caster's position,
                                        // its direction and AutoAimAngle.
                                        if (distanceSquared <= nearestDistanceSquared && 
                                            CollisionHelper.InsideUnlimitedSlice(
                                                meeleSkill.Caster.Position, 
                                                meeleSkill.Caster.Direction, 
                                                AutoAimAngle, 
                                                otherUnit.Position))
                                        {
                                            autoAimTarget = otherUnit;
                                            nearestDistanceSquared = distanceSquared;
                                        }
                                    }
                                }
                            }
                        }
                        return true;
                    },
                    meeleSkill.Caster.Position, AutoAimRange);
            }

            // While a target is held, each tick replaces the caster's MovementData with a
            // ControllerData whose angle points from the caster to the target.
            if (autoAimTarget != null)
            {
                Vector diffDirection = autoAimTarget.Position - meeleSkill.Caster.Position;
                meeleSkill.Caster.MovementData = new ControllerData(AngleHelper.AngleFromDirection(diffDirection), 1);
            }

            // Damages are ticked every frame; each one counts down its own Delay and hits only
            // once per activation.
            foreach (MeleeDamage meeleDamage in DamageList)
            {
                meeleDamage.Tick(meeleSkill, this);
            }

            // Caster buffs are applied once per activation. Each template is cloned, set up with
            // the skill and this attack (null because no MeleeDamage is involved) and activated on
            // the caster's unit, so Setup and Activate never run on the list's own instances.
            if (!buffsActivated)
            {
                buffsActivated = true;
                foreach (BaseBuff buff in CasterBuffList)
                {
                    BaseBuff clone = buff.Clone();
                    clone.Setup(meeleSkill, this, null);
                    clone.Activate(meeleSkill.Caster.Unit);
                }
            }
        }

        /// <summary>
        /// Melee attacks carry no identifier: the setter ignores its value, and GetIdentifier
        /// returns -1 whatever the flag.
        /// </summary>
        public void SetIdentifier(int identifier)
        {
        }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        /// <summary>
        /// Creates the Attack node through info and adds attributes and lists only in static mode.
        /// Numbers use the invariant culture, so the '.' decimal separator matches LoadFromXml on
        /// any locale.
        /// </summary>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode me = info.SaveToXml(parentNode, AttackKeyword, this);

            if (info.Mode == LoadSaveMode.StaticMode)
            {
                var format = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
                me.AddAttribute(BaseDamageKeyword, BaseDamage.ToString(format));
                me.AddAttribute(AnimationNameKeyword, AnimationName);
                me.AddAttribute(AnimationSpeedKeyword, AnimationSpeed.ToString(format));
                me.AddAttribute(DurationKeyword, Duration.ToString(format));
                me.AddAttribute(MovementSpeedKeyword, MovementSpeed.ToString(format));
                me.AddAttribute(AutoAimRangeKeyword, AutoAimRange.ToString(format));
                me.AddAttribute(AutoAimAngleKeyword, AutoAimAngle.ToString(format));
                me.AddAttribute(TrailMaterialKeyword, TrailMaterialName);
                me.AddAttribute(SoundAttackKeyword, SoundAttackName);
                me.AddAttribute(InterruptionImmuneTimeKeyword, InterruptionImmuneTime.ToString(format));
                me.AddAttribute(DashDurationKeyword, DashDuration.ToString(format));
                me.AddAttribute(MinEnemyRangeKeyword, MinEnemyRange.ToString(format));
                me.AddAttribute(CooldownKeyword, Cooldown.ToString(format));
                info.ListToXml(me, DamageListKeyword, DamageList);
                info.ListToXml(me, CasterBuffListKeyword, CasterBuffList);
            }
            return me;
        }

        /// <summary>
        /// Reads only in static mode, parsing numbers with the same invariant format that SaveToXml
        /// writes.
        /// </summary>
        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                var format = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
                BaseDamage = int.Parse(node.GetAttribute(BaseDamageKeyword), format);
                AnimationName = node.GetAttribute(AnimationNameKeyword);
                AnimationSpeed = float.Parse(node.GetAttribute(AnimationSpeedKeyword), format);
                Duration = float.Parse(node.GetAttribute(DurationKeyword), format);
                MovementSpeed = float.Parse(node.GetAttribute(MovementSpeedKeyword), format);
                AutoAimRange = float.Parse(node.GetAttribute(AutoAimRangeKeyword), format);
                AutoAimAngle = int.Parse(node.GetAttribute(AutoAimAngleKeyword), format);
                TrailMaterialName = node.GetAttribute(TrailMaterialKeyword);
                SoundAttackName = node.GetAttribute(SoundAttackKeyword);
                // Later attributes are read only when info.CheckVersion passes. Otherwise
                // InterruptionImmuneTime, MinEnemyRange, Cooldown and CasterBuffList keep their
                // current values, and DashDuration falls back to Duration.
                if (info.CheckVersion(81))
                    InterruptionImmuneTime = float.Parse(node.GetAttribute(InterruptionImmuneTimeKeyword), format);
                if (info.CheckVersion(82))
                    DashDuration = float.Parse(node.GetAttribute(DashDurationKeyword), format);
                else
                    DashDuration = Duration;
                if (info.CheckVersion(83))
                    MinEnemyRange = float.Parse(node.GetAttribute(MinEnemyRangeKeyword), format);
                if (info.CheckVersion(87))
                    Cooldown = float.Parse(node.GetAttribute(CooldownKeyword), format);
                if (info.CheckVersion(88))
                    CasterBuffList = info.ListFromXml<BaseBuff>(node, CasterBuffListKeyword);
                // DamageList is always replaced by the list read from the node.
                DamageList = info.ListFromXml<MeleeDamage>(node, DamageListKeyword);
            }
        }

        /// <summary>
        /// Copies by round trip: it saves this attack in static mode into a temporary SkillFile
        /// node, then loads a new instance from the Attack child. Runtime state such as
        /// remainingCooldown and the aim target is therefore not copied.
        /// </summary>
        public MeleeAttack Clone()
        {
            XmlNode node = new XmlNode("SkillFile", true);
            XmlInfo info = new XmlInfo(node, 162, LoadSaveMode.StaticMode);
            SaveToXml(node, info);
            info.LoadSaveFinished();

            MeleeAttack attack = new MeleeAttack();
            info = new XmlInfo(node);
            XmlNode child = node.GetChild(AttackKeyword);
            // If no Attack child was found, the new instance keeps its constructor defaults.
            if (child != null)
            {
                attack.LoadFromXml(child, info);
            }
            info.LoadSaveFinished();
            return attack;
        }
    }
}
