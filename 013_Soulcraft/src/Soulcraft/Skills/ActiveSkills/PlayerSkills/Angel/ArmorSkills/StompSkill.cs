/*
 * Performs a ground stomp that stuns, damages, knocks back and knocks up enemies around the caster
 * once the casting delay has passed. Activate marks the skill active and copies CastingDelay into
 * AttackAnimationDamageDelay. ActivateEffect plays the visuals, zoom, shake and optional physics
 * push. Tick counts that copy down and runs the hit while the copy is still positive and the base
 * class's RemainingCastingDelay has reached zero. StunDuration and ReducingPercentage come from
 * gameplay defaults and static-mode XML.
 */
using System.ComponentModel;
using System.Globalization;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.ArmorSkills
{
    public class StompSkill : ActiveSkill
    {
        #region Constants

        private const string ReducingPercentageProperty = "ReducingPercentage";
        private const string StunDurationProperty = "StunDuration";

        #endregion

        #region Properties

        /// <summary>
        /// Countdown copied from CastingDelay on each Activate; Tick does nothing while it is zero
        /// or below.
        /// </summary>
        public float AttackAnimationDamageDelay { get; private set; }

        [CategoryAttribute("Utility"), DescriptionAttribute("The amount of slow the buff gives.")]
        [Browsable(true)]
        public float ReducingPercentage { get; set; }

        [CategoryAttribute("Utility"), DescriptionAttribute("The duration of enemies stunned.")]
        [Browsable(true)]
        public float StunDuration { get; set; }

        #endregion

        #region Init

        public StompSkill() : this(null)
        {            
        }

        public StompSkill(BaseUnit setCaster) : base(TrackingType.Stomp, "Stomp", setCaster, EquipmentType.Armor, UnitRace.Angel)
        {            
            AnimationName = "HitGroundMotion";

            StompSkill defaultSkill = GameplayValues.GetDefaultValueObject(GetType().Name) as StompSkill;
            if (defaultSkill != null)
            {
                ReducingPercentage = defaultSkill.ReducingPercentage;
                StunDuration = defaultSkill.StunDuration;
            }
        }
        #endregion

        #region Overrides Inherited

        public override bool Activate(Vector targetPosition, bool direct)
        {
            if (base.Activate(Caster.Position, direct))
            {
                AttackAnimationDamageDelay = CastingDelay;
                IsActive = true;
                return true;
            }
            return false;
        }

        public override void ActivateEffect()
        {
            base.ActivateEffect();

            // 50 / 1000 = 0.05, passed to AddZoom together with Duration, 5 and 0.95.
            float r = 50.0f / 1000;
            SoulcraftLevel.AddZoom(Duration, 5, r, 0.95f);
            SoulcraftLevel.AddShake(0.5f, 0.5f, 2);
            EditorEffect.Activate(EffectName, Caster.Position + SoulcraftLevel.EffectOffsetFromGround);
            if (Setup.HdPhysics)
            {
                Delta.PhysicsEngine.Physics.ApplyExplosion(Caster.Position, 100);
            }            
        }

        public override void Tick()
        {
            base.Tick();

            if (AttackAnimationDamageDelay > 0)
            {
                // Reduced by frame time each tick; once it reaches zero or below, the hit code no
                // longer runs.
                AttackAnimationDamageDelay -= BralaVan.Time.Delta;
                // The hit runs on ticks where the base casting delay is over while this counter is
                // still positive.
                if (RemainingCastingDelay <= 0)
                {
                    Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                    {
                        BaseUnit unit = entity as BaseUnit;
                        // Only units other than the caster that have health above zero and can be
                        // stunned are affected.
                        if (unit != null && unit != Caster && unit.Health > 0 && unit.Stunable)
                        {
                            // Deal damage
                            if (unit.Team != Caster.Team)
                            {
                                if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                                {
                                    // Stun time shrinks with tenacity: StunDuration 2 and Tenacity
                                    // 0.25 give 2 * 0.75 = 1.5, and a Tenacity of 1 gives 0.
                                    StunningBuff buff = new StunningBuff(Caster, StunDuration * (1.0f - unit.Tenacity), "Stun");
                                    buff.Activate(unit);
                                    // The stun is applied first, then the damage, then both
                                    // knockbacks and the knockup.
                                    unit.TakeDamage(Caster, new Damage(Caster.Level, Damage, this,  ArmorModifiers, DamageType.Magical));
                                    SkillHelper.ApplyBigKnockback(Caster, unit, false);
                                    SkillHelper.ApplySmallKnockback(Caster, unit, true, false, Caster.Position, false);
                                    SkillHelper.ApplySmallKnockup(Caster, unit);
                                }
                            }
                        }
                        return true;
                    }, Caster.Position, AoERange);
                }
            }
        }

        #endregion

        public override string GetNamePrefix()
        {
            int roll = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_warstomp_prefix" + roll);
        }

        public override string GetNameSuffix()
        {
            int roll = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_warstomp_suffix" + roll);
        }

        #region Serialization

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            // Preloads the skill's own effect and the Stun effect named by the buff in Tick.
            data.AddEffect(EffectName, 1);
            data.AddEffect("Stun", 1);
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            XmlNode node = base.SaveToXml(parentNode, info);
            // Both values are saved and loaded only in static mode, using the invariant culture so
            // decimals use a dot.
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                node.AddAttribute(ReducingPercentageProperty, ReducingPercentage.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(StunDurationProperty, StunDuration.ToString(CultureInfo.InvariantCulture.NumberFormat));
            }
            return node;
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                ReducingPercentage = float.Parse(node.GetAttribute(ReducingPercentageProperty, false), 
                    CultureInfo.InvariantCulture.NumberFormat);
                StunDuration = float.Parse(node.GetAttribute(StunDurationProperty, false), CultureInfo.InvariantCulture.NumberFormat);
            }
        }

        #endregion
    }
}
