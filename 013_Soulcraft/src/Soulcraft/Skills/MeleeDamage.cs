/*
 * Represents one delayed hit within a melee attack. Activate arms a timer from Delay and also arms
 * the attached MeleeEffects. Each Tick, called from MeleeAttack.Tick, advances the effects and the
 * timer. When the timer runs out, it shakes the level, collects the enemies inside a slice placed
 * relative to the caster, and damages and buffs at most MaxEnemies of them before disarming
 * itself. Shape, damage factor, shake, sounds, effects and buffs are settings read from and
 * written to XML in static mode.
 */
using System.Collections.Generic;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Soulcraft.Level;

namespace Soulcraft.Skills
{
    public class MeleeDamage : IXmlSavable, IPreloadable<PreloadData>
    {
        public const string DamageKeyword = "Damage";
        private const string DamageFactorKeyword = "DamageFactor";
        private const string DelayKeyword = "Delay";
        private const string RotationKeyword = "Rotation";
        private const string OffsetKeyword = "Offset";
        private const string RangeKeyword = "Range";
        private const string AngleKeyword = "Angle";
        private const string KnockbackForceKeyword = "KnochbackForce";
        private const string MaxEnemiesKeyword = "MaxEnemies";
        private const string ShakeLengthKeyword = "ShakeLength";
        private const string ShakeStrengthKeyword = "ShakeStrength";
        private const string ShakeFalloffKeyword = "ShakeFalloff";
        private const string EffectHitKeyword = "EffectHit";
        private const string SoundHitKeyword = "SoundHit";
        private const string SoundKeyword = "Sound";
        private const string EffectListKeyword = "EffectList";
        private const string BuffListKeyword = "BuffList";

        /// <summary>
        /// Set by Activate and cleared once the hit fires, so each activation produces a single
        /// hit; remainingTime counts down from Delay.
        /// </summary>
        private bool activated;
        private float remainingTime;

        public float DamageFactor { get; set; }
        public float Delay { get; set; }
        public float Rotation { get; set; }
        public float Offset { get; set; }
        public float Range { get; set; }
        public float Angle { get; set; }
        public int MaxEnemies { get; set; }
        public float ShakeLength { get; set; }
        public float ShakeStrength { get; set; }
        public float ShakeFalloff { get; set; }
        public string EffectHitName { get; set; }
        public string SoundName { get; set; }
        public string SoundHitName { get; set; }
        public IList<MeleeEffect> EffectList { get; set; }
        public IList<BaseBuff> BuffList { get; set; }

        /// <summary>
        /// Sound and effect names start empty, which the Tick checks treat as nothing to play.
        /// EffectList and BuffList stay null until they are loaded from XML.
        /// </summary>
        public MeleeDamage()
        {
            EffectHitName = "";
            SoundHitName = "";
            SoundName = "";
        }

        /// <summary>
        /// Preloads the hit effect, both sounds and whatever each attached effect and buff needs; a
        /// null list is skipped.
        /// </summary>
        public virtual void GetPreloadData(PreloadData data)
        {
            data.AddEffect(EffectHitName, 1);
            data.AddSound(SoundHitName);
            data.AddSound(SoundName);
            if (EffectList != null)
            {
                foreach (MeleeEffect effect in EffectList)
                {
                    effect.GetPreloadData(data);
                }
            }
            if (BuffList != null)
            {
                foreach (BaseBuff buff in BuffList)
                {
                    buff.GetPreloadData(data);
                }
            }
        }

        /// <summary>
        /// Re-arms this damage for a new swing: each effect restarts its own delay, and the hit
        /// timer restarts from Delay.
        /// </summary>
        public void Activate()
        {
            if (EffectList != null)
            {
                foreach (MeleeEffect meeleEffect in EffectList)
                {
                    meeleEffect.Activate();
                }
            }
            activated = true;
            remainingTime = Delay;
        }

        public void Tick(MeeleSkill meeleSkill, MeleeAttack meeleAttack)
        {
            // After the hit has fired, nothing happens until Activate is called again.
            if (activated)
            {
                // Effects are ticked only while this damage is still pending. An effect therefore
                // shows only if its own delay runs out no later than the tick in which this damage
                // fires.
                if (EffectList != null)
                {
                    foreach (MeleeEffect meeleEffect in EffectList)
                    {
                        meeleEffect.Tick(meeleSkill, this);
                    }
                }

                if (meeleSkill.Caster == null)
                    return;

                // Example: with Delay 0.25 and a frame delta of 0.1, the timer reads 0.15, then
                // 0.05, then -0.05, so the hit fires on the third tick. Delay 0 fires on the first
                // tick.
                remainingTime -= BralaVan.Time.Delta;
                if (remainingTime <= 0)
                {
                    // The shake is added whenever the hit fires, even if no unit is struck.
                    SoulcraftLevel.AddShake(ShakeLength, ShakeStrength, ShakeFalloff);

                    // The slice direction is the caster's facing turned by Rotation. Its center
                    // lies Offset units along that direction from the caster, so Offset 0 centers
                    // it on the caster.
                    float angle = AngleHelper.AngleFromDirection(meeleSkill.Caster.Direction) + Rotation;
                    Vector damageDirection = AngleHelper.DirectionFromAngle(angle);
                    Vector damageCenter = meeleSkill.Caster.Position + damageDirection * Offset;

                    List<BaseUnit> hittedUnitlist = new List<BaseUnit>();
                    bool hittedUnit = false;

                    List<UnitDistance> unitsInCone = new List<UnitDistance>();
                    // Units are gathered within Range of the slice center and must pass the slice
                    // test with Angle. The distance stored for each is measured from the caster,
                    // not from the slice center.
                    meeleSkill.Caster.ParentLevel.ForEachEntity2D((entity) =>
                        {
                            BaseUnit unit = entity as BaseUnit;
                            // Skip caster
                            if (unit != null)
                            {
                                if (!unit.IsDead && !ReferenceEquals(unit, meeleSkill.Caster))
                                {
                                    if (unit.Team != meeleSkill.Caster.Team)
                                    {
                                        // Neutral units count only if they receive friendly fire.
                                        if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                                        {
                                            if (CollisionHelper.InsideUnlimitedSlice(damageCenter, damageDirection, Angle, unit.Position))
                                            {
                                                float distanceSquared = (unit.Position - meeleSkill.Caster.Position).LengthSquared;
                                                unitsInCone.Add(new UnitDistance(unit, distanceSquared));
                                            }
                                        }
                                    }
                                }
                            }
                            return true;
                        }, 
                        damageCenter, Range);

                    // Sorting is needed only when there are more candidates than MaxEnemies. The
                    // first entry is passed as the IComparer, and the order it produces decides
                    // which units are hit.
                    if (unitsInCone.Count > 0)
                    {
                        if (unitsInCone.Count > MaxEnemies)
                        {
                            unitsInCone.Sort(unitsInCone[0]);
                        }
                    }

                    // Hits at most MaxEnemies units and stops early when fewer were found. A
                    // MaxEnemies of zero or less hits nobody, but the shake and SoundName still
                    // play.
                    for (int i = 0; i < MaxEnemies; i++)
                    {
                        if (i >= unitsInCone.Count)
                            break;

                        BaseUnit unit = unitsInCone[i].Unit;

                        // Activate buffs
                        foreach (BaseBuff buff in BuffList)
                        {
                            BaseBuff clone = buff.Clone();
                            clone.Setup(meeleSkill, meeleAttack, this);
                            clone.Activate(unit);
                        }

                        // Activate effects
                        if (!string.IsNullOrEmpty(EffectHitName))
                        {
                            // The hit effect is spawned one unit above the target along Z.
                            EditorEffect.Activate(EffectHitName, unit.Position + Vector.UnitZ);
                        }

                        // The damage amount is the skill's Damage scaled by DamageFactor; for
                        // example, 40 with a factor of 1.5 gives 60. It is dealt as physical
                        // damage at the caster's level, with the skill's armor modifiers.
                        unit.TakeDamage(meeleSkill.Caster, new Damage(meeleSkill.Caster.Level, meeleSkill.Damage * DamageFactor, meeleSkill, meeleSkill.ArmorModifiers, DamageType.Physical), true);
                        hittedUnit = true;
                    }
                    
                    // The hit sound plays once per swing if any unit was struck, not once per
                    // unit. SoundName plays whether or not anything was hit.
                    if (hittedUnit)
                    {
                        if (!string.IsNullOrEmpty(SoundHitName))
                        {
                            Sound.Play(SoundHitName);
                        }
                    }

                    if (!string.IsNullOrEmpty(SoundName))
                    {
                        Sound.Play(SoundName);
                    }

                    // Disarming here makes the hit and its sounds happen only once per activation.
                    activated = false;
                }
            }
        }

        /// <summary>
        /// No identifier is used: the setter ignores its value, and -1 is returned.
        /// </summary>
        public void SetIdentifier(int identifier)
        {
        }

        public int GetIdentifier(bool tellIfIdentifierNeeded)
        {
            return -1;
        }

        /// <summary>
        /// Writes the Damage node. Attributes and the effect and buff lists are added only in
        /// static mode, with numbers in the invariant culture.
        /// </summary>
        public XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode me = info.SaveToXml(parentNode, DamageKeyword, this);

            if (info.Mode == LoadSaveMode.StaticMode)
            {
                var format = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
                me.AddAttribute(DamageFactorKeyword, DamageFactor.ToString(format));
                me.AddAttribute(DelayKeyword, Delay.ToString(format));
                me.AddAttribute(RotationKeyword, Rotation.ToString(format));
                me.AddAttribute(OffsetKeyword, Offset.ToString(format));
                me.AddAttribute(RangeKeyword, Range.ToString(format));
                me.AddAttribute(AngleKeyword, Angle.ToString(format));
                me.AddAttribute(MaxEnemiesKeyword, MaxEnemies.ToString(format));
                me.AddAttribute(ShakeLengthKeyword, ShakeLength.ToString(format));
                me.AddAttribute(ShakeStrengthKeyword, ShakeStrength.ToString(format));
                me.AddAttribute(ShakeFalloffKeyword, ShakeFalloff.ToString(format));
                me.AddAttribute(EffectHitKeyword, EffectHitName.ToString());
                me.AddAttribute(SoundHitKeyword, SoundHitName.ToString());
                me.AddAttribute(SoundKeyword, SoundName.ToString());
                info.ListToXml(me, EffectListKeyword, EffectList);
                info.ListToXml(me, BuffListKeyword, BuffList);
            }
            return me;
        }

        public void LoadFromXml(XmlNode node, XmlInfo info)
        {
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                var format = System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
                DamageFactor = float.Parse(node.GetAttribute(DamageFactorKeyword), format);
                Delay = float.Parse(node.GetAttribute(DelayKeyword), format);
                Rotation = float.Parse(node.GetAttribute(RotationKeyword), format);
                Offset = float.Parse(node.GetAttribute(OffsetKeyword), format);
                Range = float.Parse(node.GetAttribute(RangeKeyword), format);
                Angle = float.Parse(node.GetAttribute(AngleKeyword), format);
                MaxEnemies = int.Parse(node.GetAttribute(MaxEnemiesKeyword), format);
                ShakeLength = float.Parse(node.GetAttribute(ShakeLengthKeyword), format);
                ShakeStrength = float.Parse(node.GetAttribute(ShakeStrengthKeyword), format);
                ShakeFalloff = float.Parse(node.GetAttribute(ShakeFalloffKeyword), format);
                EffectHitName = node.GetAttribute(EffectHitKeyword);
                SoundHitName = node.GetAttribute(SoundHitKeyword);
                // SoundName is read only when the version check passes; otherwise it keeps its
                // current value, which is empty on a new instance.
                if (info.CheckVersion(90))
                    SoundName = node.GetAttribute(SoundKeyword);
                // Both lists are replaced by what the node holds.
                EffectList = info.ListFromXml<MeleeEffect>(node, EffectListKeyword);
                BuffList = info.ListFromXml<BaseBuff>(node, BuffListKeyword);
            }
        }
    }
}
