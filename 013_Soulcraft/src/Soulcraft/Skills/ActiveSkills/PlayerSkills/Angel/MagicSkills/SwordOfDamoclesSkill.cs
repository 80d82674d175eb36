/*
 * Strikes the one qualifying enemy closest to the target position, within AoERange. Activate scans
 * the entities around that point and keeps the smallest squared distance. It then hits that unit
 * with magical damage and a big knockback away from the position. The effect plays on the chosen
 * unit, or at the position if none was found. A physics push and a screen shake follow either way.
 */
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Level;
using BralaVan;
using Delta.PhysicsEngine;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel.MagicSkills
{
    /// <summary>
    ///  Sword of Damocles: The caster strikes the enemy nearest to the target position with the sword of damocles.
    ///  </summary>
    public class SwordOfDamoclesSkill : ActiveSkill
    {
        #region Constructors

        /// <summary>
        /// Allows the editor to perform any initialization it needs to before starting to run.
        /// </summary>
        public SwordOfDamoclesSkill()
            : this(null)
        {
        }

        public SwordOfDamoclesSkill(BaseUnit setCaster)
            : base(TrackingType.SwordOfDamocles, "Sword of Damocles", setCaster,
            EquipmentType.Amulet, UnitRace.Angel)
        {
            AnimationName = "LeftHandGesture";
        }

        #endregion Constructors

        #region Effects

        public override void ActivateEffect()
        {
            base.ActivateEffect();
        }

        #endregion Effects

        #region Activate & Deactivate

        public override bool Activate(Vector position, bool direct)
        {
            if (base.Activate(position, direct))
            {

                // These two locals are captured by the delegate below and updated as it walks the
                // entities.
                BaseUnit selectedUnit = null;
                // Squared distances are compared, so no square root is needed; the order stays the
                // same.
                float currentSquaredDistance = 0;

                Caster.ParentLevel.ForEachEntity2D(delegate (BaseEntity entity)
                {

                    // As in Rapture, dead units are left out, so the strike goes to a living one.
                    if (entity is BaseUnit unit && unit != Caster && unit.IsDead == false && unit.Team != Caster.Team &&
                    (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Player))
                    {
                        Vector tempVec = unit.Position - position;
                        float length = tempVec.LengthSquared;
                        // The first candidate is always taken. After that, only a strictly closer
                        // one replaces it, so on a tie the earlier unit wins. For example, units 3
                        // and 2 away give 9 and 4, so the second unit is kept.
                        if (selectedUnit == null || length < currentSquaredDistance)
                        {
                            currentSquaredDistance = length;
                            selectedUnit = unit;
                        }
                    }
                    return true;
                }, position, AoERange);

                if (selectedUnit != null)
                {
                    Soulcraft.Effects.EditorEffect.Activate(EffectName, selectedUnit.Position + SoulcraftLevel.EffectOffsetFromGround);
                    selectedUnit.TakeDamage(Caster, new Soulcraft.Engine.Damage(Caster.Level, Damage, this, ArmorModifiers,
                        DamageType.Magical), true);
                    // The knockback is measured from the cast position rather than from the
                    // caster.
                    SkillHelper.ApplyBigKnockback(Caster, selectedUnit, false, true, position);
                    // The hit sound is played without checking for an empty name, unlike Rapture.
                    Sound.Play(SoundHitName);
                }
                else
                {
                    // With no enemy in range, the strike still lands visually at the target
                    // position.
                    Soulcraft.Effects.EditorEffect.Activate(EffectName, position + SoulcraftLevel.EffectOffsetFromGround);
                }

                // This push uses a strength of 50, where Bouncing Blades and Line of Fire pass 20.
                if (Setup.HdPhysics)
                    Physics.ApplyExplosion(position, 50);

                // The shake runs on every successful cast, whether or not a unit was hit.
                SoulcraftLevel.AddShake(1f, MediumShake, 2f);

                return true;
            }

            return false;
        }

        #endregion Activate & Deactivate

        #region Name

        public override string GetNamePrefix()
        {
            int random = RandomHelper.RandomInt(1, 5);
            // The key is the fixed prefix plus the drawn number, for example
            // skill_swordofdamocles_prefix5.
            return Localization.Get("skill_swordofdamocles_prefix" + random);
        }

        public override string GetNameSuffix()
        {
            int random = RandomHelper.RandomInt(1, 5);
            return Localization.Get("skill_swordofdamocles_suffix" + random);
        }

        #endregion Name
    }
}
