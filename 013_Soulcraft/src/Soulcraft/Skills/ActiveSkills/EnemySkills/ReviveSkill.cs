/*
 * Revives the dead unit nearest to a target point. After a successful base activation, it plays a
 * spawn effect at that point and scans units within AoERange of it. It keeps the dead unit with
 * the smallest squared distance, whatever its team. If one is found it is revived and the hit
 * sound plays, and the method returns true either way.
 */
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Engine;
using Soulcraft.Equipment;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using BralaVan;
using Delta.Rendering.Cameras;
using Soulcraft.Skills;
using Delta.Utilities.Xml;
using Soulcraft.Helpers;
using Delta.Rendering;
using Soulcraft.Effects;
using Soulcraft.Level;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills
{
    public class ReviveSkill : ActiveSkill
    {
        public ReviveSkill()
            : this(null)
        {

        }

        public ReviveSkill(BaseUnit setCaster)
            : base(TrackingType.Revive, "Revive", setCaster, EquipmentType.Weapon, UnitRace.None)
        {
            AnimationName = "Attack";                   
        }
        
        public override bool Activate(Vector targetPosition, bool direct)
        {
            if (base.Activate(targetPosition, direct))
            {
                EditorEffect.Activate("Spawn", targetPosition + SoulcraftLevel.EffectOffsetFromGround);

                BaseUnit selectedUnit = null;
                // Comparing squared lengths avoids a square root and keeps the same order: of dead
                // units at squared distances 9 and 4, the one at 4 is chosen.
                float currentSquaredDistance = 0.0f;

                Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                {
                    BaseUnit unit = entity as BaseUnit;

                    if (unit != null && unit.IsDead)
                    {                        
                        float distance = (unit.Position - targetPosition).LengthSquared;

                        // The null test makes the first dead unit found the starting choice,
                        // whatever the initial distance of 0.
                        if (selectedUnit == null || distance < currentSquaredDistance)
                        {
                            currentSquaredDistance = distance;
                            selectedUnit = unit;
                        }
                    }

                    return true;
                }, targetPosition, AoERange);

                if (selectedUnit != null)
                {
                    selectedUnit.Revive();

                    if (SoundHitName != "")
                    {
                        Sound.Play(SoundHitName);
                    }
                }
                
                return true;
            }

            return false;
        }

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
