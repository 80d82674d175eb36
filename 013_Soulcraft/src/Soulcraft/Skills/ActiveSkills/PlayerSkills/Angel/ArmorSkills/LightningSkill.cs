/*
 * Collects every living enemy in range when cast, then strikes them one at a time, one every half
 * second. Each strike plays the effect, deals magical damage, applies a small knockback and shakes
 * the camera. Activate fills targetList, and Tick drains it from the end while the base class
 * keeps the skill active. The IsActive override reports false to outside readers, so Tick checks
 * base.IsActive instead.
 */
using System.Collections.Generic;
using System.Linq;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.ArmorSkills
{
    public class LightningSkill : ActiveSkill
    {
        #region Private Fields

        /// <summary>
        /// Created fresh in each Activate; units are removed as they are struck, so an empty list
        /// means no strikes are left.
        /// </summary>
        List<BaseUnit> targetList;

        #endregion

        #region Properties

        public override bool IsActive
        {
            get
            {
                return false;
            }
            protected set
            {
                base.IsActive = value;
            }
        }

        #endregion

        #region Init

        public LightningSkill() : this(null)
        {            
        }

        public LightningSkill(BaseUnit setCaster) : base(TrackingType.Lightning, "Lightning", setCaster, EquipmentType.Armor, UnitRace.Angel)
        {
            AnimationName = "LeftHandGesture";
        }

        #endregion

        public override void Tick()
        {
            base.Tick();
            if (base.IsActive)
            {
                // Limits strikes to one per half second. With three targets, the last one found is
                // hit at the first check and the first one found at the third.
                if (BralaVan.Time.CheckEvery(0.5f))
                {
                    if (targetList.Count > 0)
                    {
                        // Taking from the end lets RemoveAt drop the entry without shifting the
                        // rest of the list.
                        BaseUnit target = targetList.Last();
                        targetList.RemoveAt(targetList.Count - 1);

                        EditorEffect.Activate(EffectName, target.Position + SoulcraftLevel.EffectOffsetFromGround);
                        target.TakeDamage(Caster, new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical));
                        SkillHelper.ApplySmallKnockback(Caster, target, false);

                        if (Setup.HdPhysics)
                        {
                            Delta.PhysicsEngine.Physics.ApplyExplosion(target.Position, 50);
                        }                        
                        SoulcraftLevel.AddShake(0.25f, 0.08f, 2);
                    }
                }
            }
        }

        #region Overrides Inherited

        public override void ActivateEffect()
        {
            base.ActivateEffect();            
        }

        public override bool Activate(Delta.Utilities.Datatypes.Vector position, bool direct)
        {
            // The cast always centres on the caster, whatever position was requested.
            if (base.Activate(Caster.Position, direct))
            {
                targetList = new List<BaseUnit>();
                Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                {
                    BaseUnit unit = entity as BaseUnit;
                    if (unit != null && unit != Caster)
                    {
                        // Life is checked when the list is built.
                        if (!unit.IsDead)
                        {
                            // Deal damage
                            if (unit.Team != Caster.Team)
                            {
                                if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                                {
                                    targetList.Add(unit);
                                }
                            }
                        }
                    }
                    return true;
                }, Caster.Position, AoERange);               
                
                return true;
            }
            return false;
        }
        #endregion

        public override string GetNamePrefix()
        {
            int roll = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_lightning_prefix" + roll);
        }

        public override string GetNameSuffix()
        {
            int roll = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_lightning_suffix" + roll);
        }
    }
}
