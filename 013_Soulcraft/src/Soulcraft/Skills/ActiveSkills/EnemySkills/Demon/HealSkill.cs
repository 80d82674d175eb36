/*
 * Implements a healing skill. On a successful activation it plays a heal effect at the target
 * point and restores Damage health to the nearest wounded unit within AoERange of that point.
 * Units of any team qualify, the caster included, as long as their health differs from their
 * maximum. GetPreloadData registers the effect that is played.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class HealSkill : ActiveSkill
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public HealSkill()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setCaster">Caster</param>
        public HealSkill(BaseUnit setCaster)
            : base(TrackingType.Heal, "Heal", setCaster, EquipmentType.Weapon, UnitRace.None)
        {
            AnimationName = "Attack";
        }

        #endregion Constructor

        #region Activate

        public override bool Activate(Vector targetPosition, bool direct)
        {
            if (base.Activate(targetPosition, direct))
            {
                // The effect is raised above the target point by
                // SoulcraftLevel.EffectOffsetFromGround.
                EditorEffect.Activate("DarkHealImpact", targetPosition + SoulcraftLevel.EffectOffsetFromGround);

                BaseUnit selectedUnit = null;
                // Only meaningful once selectedUnit is set, because the null check below accepts
                // the first candidate regardless of distance.
                float currentSquaredDistance = 0.0f;
                Caster.ParentLevel.ForEachEntity2D((entity) =>
                {
                    BaseUnit unit = entity as BaseUnit;
                    if (unit != null && unit.Health != unit.MaxHealth)
                    {
                        // Squared distances skip the square root but keep the same order. For
                        // units at squared distances 9 and 4 from the target, the one at 4 is
                        // chosen.
                        float squaredDistance = (unit.Position - targetPosition).LengthSquared;
                        // Select Nearest
                        if (selectedUnit == null || squaredDistance < currentSquaredDistance)
                        {
                            currentSquaredDistance = squaredDistance;
                            selectedUnit = unit;
                        }
                    }
                    return true;
                }, targetPosition, AoERange);

                // The dead check runs after the search, so if the nearest wounded unit is dead,
                // nobody is healed this activation.
                if (selectedUnit != null && !selectedUnit.IsDead)
                {
                    selectedUnit.Heal(Damage);

                    // An empty SoundHitName plays no sound.
                    if (SoundHitName != "")
                    {
                        Sound.Play(SoundHitName);
                    }
                }
                return true;
            }
            return false;
        }
        #endregion Activate

        #region GetPreloadData
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            data.AddEffect("DarkHealImpact", 3);
        }
        #endregion GetPreloadData

        #region GetNamePrefix

        public override string GetNamePrefix()
        {
            return "";
        }
        #endregion GetNamePrefix

        #region GetNameSuffix

        public override string GetNameSuffix()
        {
            return "";
        }
        #endregion GetNameSuffix
    }
}
