/*
 * Spins the caster for the skill's duration, granting a move speed buff and periodically damaging
 * and knocking back living hostile units within AoERange. IncreasePercentage, the buff amount, is
 * first copied from the gameplay default object for this type and can be saved to or loaded from
 * XML in static mode. Activate starts the buff and an optional active sound. Tick keeps the ground
 * effect under the caster and runs the damage pulses. Deactivate stops the sound and ends the
 * effect.
 */
using System.ComponentModel;
using System.Globalization;
using BralaVan;
using Delta.PhysicsEngine;
using Delta.UserInterface.I18n;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MovementSkills
{
    public class WhirlwindAttackSkill : ActiveSkill
    {
        /// <summary>
        /// XML attribute name shared by SaveToXml and LoadFromXml, so both use the same key.
        /// </summary>
        private const string IncreasePercentageProperty = "IncreasePercentage";

        [Browsable(true)]
        [Category("Utility")]
        [Description("The amount of increase the buff gives.")]
        public float IncreasePercentage { get; set; }

        EditorEffect effect;

        /// <summary>
        /// Handle returned in Activate, kept so Deactivate can stop this sound; reset to null
        /// afterwards.
        /// </summary>
        private Delta.Multimedia.Sound activeSound = null;

        public WhirlwindAttackSkill() : this(null)
        {
        }

        public WhirlwindAttackSkill(BaseUnit setCaster) : base(TrackingType.WhirlwindAttack, "Whirlwind", setCaster, EquipmentType.Boots, UnitRace.Angel)
        {
            AnimationName = "ThreeSixtySlash";

            // Looks up the default instance registered under this class name; if none is found,
            // IncreasePercentage keeps the float default of 0.
            WhirlwindAttackSkill defaultSkill = GameplayValues.GetDefaultValueObject(GetType().Name) as WhirlwindAttackSkill;
            if (defaultSkill != null)
            {
                IncreasePercentage = defaultSkill.IncreasePercentage;
            }
        }

        public override void ActivateEffect()
        {
            base.ActivateEffect();
            effect = EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);
        }

        public override bool Activate(Vector position, bool direct)
        {
            // The requested position is ignored; the skill is centred on the caster.
            if (base.Activate(Caster.Position, direct))
            {
                var buff = new MoveSpeedIncreaseBuff(Caster, Duration, IncreasePercentage, "");
                buff.Activate(Caster.Unit);
                // The active sound plays only when a sound name is set.
                if (SoundActiveName != "")
                {
                    activeSound = Sound.Play(SoundActiveName, 1.0f, true);
                }
                return true;
            }
            return false;
        }

        public override void Tick()
        {
            base.Tick();
            if (IsActive)
            {
                if (effect != null)
                {
                    effect.Effect.Position = Caster.Position + SoulcraftLevel.EffectOffsetFromGround;
                }

                // The pulse interval is Duration * LightShake, and each pulse deals Damage times
                // that interval: with Duration 3 and LightShake 0.1 a pulse fires every 0.3 s for
                // Damage * 0.3.
                if (Time.CheckEvery(Duration * LightShake))
                {
                    if (Setup.HdPhysics)
                    {
                        // The physics impulse is applied only when HD physics is enabled.
                        Physics.ApplyExplosion(Caster.Position, 20.0f);
                    }

                    bool playHitSound = false;
                    Caster.ParentLevel.ForEachEntity2D(delegate (BaseEntity entity)
                    {
                        BaseUnit unit = entity as BaseUnit;
                        // Dead units are skipped here; neutral units are hit only when they accept
                        // friendly fire.
                        if (unit != null && unit != Caster && unit.IsDead == false && unit.Team != Caster.Team)
                        {
                            if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                            {
                                // A new Damage object is built for each unit hit.
                                unit.TakeDamage(Caster, new Damage(Caster.Level, Damage * Duration * LightShake, this, ArmorModifiers, DamageType.Magical), true);
                                SkillHelper.ApplySmallKnockback(Caster, unit, true, true, Caster.Position);
                                playHitSound = true;
                            }
                        }
                        return true;
                    }, Caster.Position, AoERange);
                    if (playHitSound)
                    {
                        Sound.Play(SoundHitName);
                        // Screen shake and the hit sound happen at most once per pulse, and only
                        // if something was hit.
                        SoulcraftLevel.AddShake(1, LightShake, 2);
                    }
                }
            }
        }

        public override bool Deactivate()
        {
            if (base.Deactivate())
            {
                if (activeSound != null)
                {
                    Sound.Stop(activeSound);
                    activeSound = null;
                }

                if (effect != null)
                {
                    effect.Deactivate();
                }
                return true;
            }
            return false;
        }

        public override string GetNamePrefix()
        {
            int value = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_whirlwindattack_prefix" + value);
        }

        public override string GetNameSuffix()
        {
            int value = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_whirlwindattack_suffix" + value);
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);
            // Written only in static mode, using invariant culture so the decimal separator does
            // not depend on the machine's locale.
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                node.AddAttribute(IncreasePercentageProperty, IncreasePercentage.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }

            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                // Mirrors SaveToXml: read only in static mode and parsed with invariant culture.
                IncreasePercentage = float.Parse(node.GetAttribute(IncreasePercentageProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            }
        }
    }
}
