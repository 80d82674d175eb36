/*
 * Picks one enemy near the caster's target and shows a fire effect that follows it. When the cast
 * fires, the skill deals physical damage to that enemy and applies a burning debuff. Activate runs
 * the target search and starts the effect. Tick keeps the effect on the target and, once the base
 * class sets executeCast, hits the stored target a single time. The target, effect and follow flag
 * are fields, so the choice made in Activate carries over to later ticks.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.GuardianSkills.WeaponSkills
{
    public class FireDropSkill : WeaponDamageSkill
    {
        #region Private Fields

        /// <summary>
        /// Unit chosen in Activate; when no unit qualified it stays null and Tick deals no damage.
        /// </summary>
        BaseUnit target;
        EditorEffect fireEffect;
        /// <summary>
        /// True from the moment the effect starts until the hit lands; once it is cleared, Tick
        /// stops moving the effect.
        /// </summary>
        bool updateEffect;

        #endregion

        #region Init

        public FireDropSkill() : this(null)
        {            
        }

        public FireDropSkill(ICaster setCaster) : base(TrackingType.FireDrop, "FireDrop", setCaster, EquipmentType.Weapon, UnitRace.Guardian)
        {
            AnimationName = "";
        }

        #endregion

        #region Overrides Inherited

        public override bool Activate(Vector position, bool direct)
        {
            if (base.Activate(position, direct))
            {
                // The search is centred on the caster's current target if there is one, otherwise
                // on the caster, with radius AoERange.
                Vector targetPos = (Caster.TargetUnit != null ? Caster.TargetUnit.Position : Caster.Position);
                float distance = 0;
                target = null;

                Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                {
                    BaseUnit unit = entity as BaseUnit;
                    if (unit != null && unit != Caster)
                    {
                        if (!unit.IsDead)
                        {
                            // Deal damage
                            if (unit.Team != Caster.Team)
                            {
                                if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Neutral)
                                {
                                    // Squared length keeps the same order as real distance without
                                    // a square root: with candidates at squared distances 9 and 4,
                                    // the one at 4 wins. The target == null test lets the first
                                    // candidate replace the starting distance of 0.
                                    float currDistance = (Caster.Position - unit.Position).LengthSquared;
                                    if (target == null || currDistance < distance)
                                    {
                                        distance = currDistance;
                                        target = unit;
                                    }
                                }
                            }
                        }
                    }
                    return true;
                }, targetPos, AoERange);

                if (target != null)
                {
                    if (EffectName != "")
                    {
                        fireEffect = EditorEffect.Activate(EffectName, target.Position + SoulcraftLevel.EffectOffsetFromGround);
                        updateEffect = true;
                    }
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
                if (updateEffect && fireEffect != null && target != null)
                {
                    fireEffect.Effect.Position = target.Position + SoulcraftLevel.EffectOffsetFromGround;
                }

                // executeCast is set outside this class. Clearing it here together with
                // updateEffect makes the hit happen once per cast and leaves the effect where the
                // target stood.
                if (executeCast)
                {
                    updateEffect = false;
                    executeCast = false;
                    if (target != null)
                    {
                        target.TakeDamage(Caster, new Damage(
                               Caster.Level, Damage, this, ArmorModifiers, DamageType.Physical));
                        BurningBuff buff = new BurningBuff(Caster, 3, MediumShake, "BurningDebuff", this);
                        buff.Setup(Caster.BuffProperties.WeaponDamage);
                        buff.Activate(target);

                        if (SoundHitName != "")
                        {
                            Sound.Play(SoundHitName);
                        }
                    }
                }
            }
        }
        #endregion
        #region Serialization

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            // Registers the BurningDebuff effect named by the buff created in Tick so it can be
            // loaded ahead of use.
            data.AddEffect("BurningDebuff", 3);
        }
        #endregion
        public override string GetNamePrefix()
        {
            return "";
        }

        public override string GetNameSuffix()
        {
            return "";
        }
    }
}
