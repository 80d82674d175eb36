/*
 * Defines a demon healer with a heal skill and a charge sound. It chooses whom to heal by scanning
 * entities and keeping the damaged, living, same-team unit of the highest class priority. The
 * ranks are Boss 9, Tank 8, Resurrector 7, other BaseHealer 6, Rogue 5, Mage 4, Maniac 3, Ranger
 * 2, CannonFodder 1 and anything else 0. On a tie, the unit met later in the scan wins. The scan
 * covers the whole level with unlimited range, or otherwise a 2D radius from the selected skill.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities;
using Soulcraft.Engine;
using Soulcraft.Engine.FSM;
using Soulcraft.Skills;
using Soulcraft.Skills.ActiveSkills.EnemySkills.Demon;
using Delta.Rendering.Models.Animations;
using Delta.Utilities.Helpers;
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Equipment;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Skills.ActiveSkills;


namespace Soulcraft.Entities.Units.Enemies.HealerEnemies
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class Resurrector : BaseHealer
    {
        #region Constructor
        public Resurrector()
            : this(Vector.Zero, Vector.Zero)
        {
        }

        public Resurrector(Vector setPosition)
            : this(setPosition, Vector.Zero)
        {
        }

        public Resurrector(Vector setPosition, Vector setOrientation)
            : base("Resurrector", setPosition, setOrientation)
        {
            Race = UnitRace.Demon;
            SkillSystem.AddSkill(new HealSkill(this));
                       
            spawnSoundName = "enmy_efx_demon_scream_resurrector";
            dieSoundName = "enmy_efx_human_die_nurse";
            // Sound name kept for the healer's charge or channel.
            chargeSoundName = "wpn_emit_resurrection_channeling";
        }
        #endregion

        /// <summary>
        /// Returns null when there is no parent level, no selected skill, or no unit that passes
        /// the filters.
        /// </summary>
        public override BaseUnit GetHealingTarget(bool unlimitedRange)
        {
            // The level is needed for the scan and the selected skill for its radius.
            if (ParentLevel != null && SkillSystem.SelectedSkill != null)
            {
                BaseUnit targetUnit = null;
                // Starts at -1 so that even a priority 0 unit beats the starting value.
                int targetUnitPriority = -1;

                Soulcraft.Engine.Segmented2DList<BaseEntity>.ItemDelegate itemCallback =
                    delegate(BaseEntity entity)
                    {
                        // Entities that are not units are skipped.
                        BaseUnit unit = entity as BaseUnit;
                        if (unit != null)
                        {
                            if (Team != unit.Team)
                            {
                                // Every path through the callback returns true, including this one
                                // for units of another team.
                                return true; // only heal same team
                            }

                            // Skips this unit itself, any unit whose Health differs from nothing
                            // (full health) and dead units; only a Health that differs from
                            // MaxHealth counts as damaged.
                            if (unit != this && unit.Health != unit.MaxHealth && !unit.IsDead)
                            {
                                // The Boss branch has no priority check, so every qualifying Boss
                                // replaces the current pick. Lucifer ranks 9, while GladiatorBoss
                                // derives from Tank and ranks 8.
                                if (unit is Boss)
                                {
                                    targetUnit = unit;
                                    targetUnitPriority = 9;
                                }
                                else
                                    if (unit is Tank && targetUnitPriority <= 8)
                                    {
                                        targetUnit = unit;
                                        targetUnitPriority = 8;
                                    }
                                    else
                                        if (unit is Resurrector && targetUnitPriority <= 7)
                                        {
                                            targetUnit = unit;
                                            targetUnitPriority = 7;
                                        }
                                        else
                                            if (unit is BaseHealer && targetUnitPriority <= 6)
                                            {
                                                targetUnit = unit;
                                                targetUnitPriority = 6;
                                            }
                                            else
                                                if (unit is Rogue && targetUnitPriority <= 5)
                                                {
                                                    targetUnit = unit;
                                                    targetUnitPriority = 5;
                                                }
                                                else
                                                    if (unit is Mage && targetUnitPriority <= 4)
                                                    {
                                                        targetUnit = unit;
                                                        targetUnitPriority = 4;
                                                    }
                                                    else
                                                        if (unit is Maniac && targetUnitPriority <= 3)
                                                        {
                                                            targetUnit = unit;
                                                            targetUnitPriority = 3;
                                                        }
                                                        else
                                                            if (unit is Ranger && targetUnitPriority <= 2)
                                                            {
                                                                targetUnit = unit;
                                                                targetUnitPriority = 2;
                                                            }
                                                            else
                                                                if (unit is CannonFodder && targetUnitPriority <= 1)
                                                                {
                                                                    targetUnit = unit;
                                                                    targetUnitPriority = 1;
                                                                }
                                                                else
                                                                    if (targetUnitPriority <= 0)
                                                                    {
                                                                        targetUnit = unit;
                                                                        targetUnitPriority = 0;
                                                                    }
                            }
                        }
                        return true;
                    };


                // With unlimited range every entity in the level is visited; otherwise only those
                // within the radius.
                if (unlimitedRange)
                {
                    ParentLevel.ForEachEntity(itemCallback);
                }
                else
                {
                    // Example: AoERange 3 and CastingRange 10 give a 13-unit radius around
                    // Position.
                    ParentLevel.ForEachEntity2D(itemCallback, Position, SkillSystem.SelectedSkill.AoERange + SkillSystem.SelectedSkill.CastingRange);
                }

                // Null when no unit passed the filters during the scan.
                return targetUnit;
            }

            return null;
        }
    }
}
