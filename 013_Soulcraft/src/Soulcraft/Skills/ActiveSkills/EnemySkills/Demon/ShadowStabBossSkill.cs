/*
 * A three-phase boss skill. The caster turns invisible, invincible and non-solid, and teleports to
 * the path node nearest the given point. A growing number of the level's lasers and that phase's
 * wave trigger are then switched on. The lasers and triggers are collected from the level on the
 * first activation and reused afterwards. Deactivate refuses to end a phase until its wave trigger
 * is finished. It then teleports the caster behind the player, removes both buffs and turns every
 * laser off. In multiplayer, a host forwards deactivation to clients, and a client only
 * deactivates through the direct path.
 */
using System.Collections.Generic;
using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Engine.Pathfinding;
using Soulcraft.Entities;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Trigger;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class ShadowStabBossSkill : ActiveSkill
    {
        /// <summary>
        /// The number of wave triggers looked up by name. It also bounds which phases switch a
        /// trigger on.
        /// </summary>
        private const int PhaseCount = 3;

        /// <summary>
        /// The caster's teleport destination. If the level has no player, Deactivate reuses the
        /// point chosen at activation.
        /// </summary>
        private Vector targetPosition;

        /// <summary>
        /// Every LaserEntity found in the level on the first activation.
        /// </summary>
        private IList<LaserEntity> laserList;
        /// <summary>
        /// Wave triggers indexed by phase, with slot 0 holding WaveTrigger1 and so on. A slot stays
        /// null if the level has no trigger of that name.
        /// </summary>
        private WaveTrigger[] triggers;

        /// <summary>
        /// Counts activations. Values 1 to 3 select a phase and its trigger.
        /// </summary>
        private int currentPhase;

        private InvisibleBuff invisibleBuff;
        private InvincibleBuff invincibleBuff;

        /// <summary>
        /// Set only while Deactivate runs through Deactivate(bool) with true. It switches the
        /// client and host branches there.
        /// </summary>
        private bool currentDirect;

        public ShadowStabBossSkill()
            : this(null)
        {
        }

        public ShadowStabBossSkill(BaseUnit setCaster)
            : base(TrackingType.ShadowStabBoss, "Shadow Stab", setCaster, EquipmentType.Amulet, UnitRace.None)
        {
            targetPosition = Vector.Zero;


            CastingDistanceToTarget = 3;
            HideChargeMaterial = true;

            currentPhase = 0;

            // The skill starts on a full cooldown rather than ready.
            RemainingCooldown = Cooldown;


            // On a client, currentDirect starts true, and Activate sets it back to false.
            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client)
            {
                currentDirect = true;
            }
        }

        public override bool Activate(Vector position, bool direct)
        {
            if (base.Activate(position, direct))
            {
                currentDirect = false;

                EditorEffect.Activate(EffectName, Caster.Position + Vector.UnitZ);

                // Both buffs are created with -1 and removed explicitly in Deactivate.
                invisibleBuff = new InvisibleBuff(Caster, -1);
                invisibleBuff.Activate(Caster.Unit);

                invincibleBuff = new InvincibleBuff(Caster, -1);
                invincibleBuff.Activate(Caster.Unit);

                Caster.Unit.IsSolid = false;

                Vector randomPosition2D = SCRandomHelper.GetRandomPosition2D(position, 7, 10);

                // The teleport is snapped to the nearest path node. If there is no node, the
                // caster is not moved, but the raw point is kept as the target.
                PathNode newPathNode = Caster.ParentLevel.Pathfinder.FindNearestNode(position);
                if (newPathNode != null)
                {
                    targetPosition = newPathNode.Position;
                    Caster.Unit.Teleport(targetPosition);
                }
                else
                {
                    targetPosition = position;
                }

                // The lookup runs only once, so lasers or triggers added to the level later are
                // not picked up.
                if (laserList == null)
                {
                    laserList = new List<LaserEntity>();
                    triggers = new WaveTrigger[PhaseCount];

                    Caster.ParentLevel.ForEachEntity(delegate(BaseEntity entity)
                        {
                            var laserEntity = entity as LaserEntity;
                            if (laserEntity != null)
                            {
                                // Each laser is bound to this caster before it is ever switched
                                // on.
                                laserEntity.SetCaster(Caster);
                                laserList.Add(laserEntity);
                            }

                            var wave = entity as WaveTrigger;
                            if (wave != null)
                            {
                                if (wave.Name.Equals("WaveTrigger1"))
                                {
                                    triggers[0] = wave;
                                }
                                else if (wave.Name.Equals("WaveTrigger2"))
                                {
                                    triggers[1] = wave;
                                }
                                else if (wave.Name.Equals("WaveTrigger3"))
                                {
                                    triggers[2] = wave;
                                }
                            }
                            return true;
                        });
                }

                // The first activation is phase 1, the second is phase 2, and so on, with no upper
                // limit.
                currentPhase++;

                // Lasers per phase are 4 in phase 1, 6 in phase 2, and 8 from phase 3 onward.
                var laserCount = 8;

                if (currentPhase <= 1)
                {
                    laserCount = 4;
                }
                else if (currentPhase <= 2)
                {
                    laserCount = 6;
                }

                // A working copy is made so entries can be removed as they are picked without
                // touching laserList.
                IList<LaserEntity> tempLaserList = new List<LaserEntity>();
                foreach (var laser in laserList)
                {
                    tempLaserList.Add(laser);
                }

                // The count is clamped so the loop never draws from an empty list. For example, a
                // level with 3 lasers in phase 2 switches on all 3.
                if (tempLaserList.Count < laserCount)
                {
                    laserCount = tempLaserList.Count;
                }

                for (var index = 0; index < laserCount; index++)
                {
                    // Each picked laser is removed from the copy, so no laser is chosen twice in
                    // one phase.
                    var randomIndex = RandomHelper.RandomInt(tempLaserList.Count);

                    tempLaserList[randomIndex].IsActive = true;
                    tempLaserList.RemoveAt(randomIndex);
                }

                // From phase 4 on, no trigger is switched on, and those phases only activate
                // lasers.
                if (currentPhase - 1 < PhaseCount)
                {
                    if (triggers[currentPhase - 1] != null)
                    {
                        triggers[currentPhase - 1].IsActive = true;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs Deactivate with currentDirect set for that one call, then clears the flag again.
        /// </summary>
        public void Deactivate(bool direct)
        {
            currentDirect = direct;
            Deactivate();
            currentDirect = false;
        }

        public override bool Deactivate()
        {
            // A client ignores any deactivation that does not come through the direct path.
            if ((MultiplayerSystem.Instance.Mode == MultiplayerMode.Client) && !currentDirect)
            {
                return false;
            }

            // A direct call on a client skips this wait. Everywhere else the phase only ends once
            // its trigger is finished. A missing trigger, a null array or a phase past 3 does not
            // block.
            if ((MultiplayerSystem.Instance.Mode != MultiplayerMode.Client) || (!currentDirect))
            {
                if (currentPhase - 1 < PhaseCount)
                {
                    if (triggers != null)
                    {
                        if (triggers[currentPhase - 1] != null)
                        {
                            if (!triggers[currentPhase - 1].IsFinished)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            if ((MultiplayerSystem.Instance.Mode == MultiplayerMode.Host) && !currentDirect)
            {
                // A host sends non-direct deactivations to clients as a DeactivateSkillEvent.
                // Direct ones are not sent again.
                MultiplayerSystem.Instance.EventManager.AddSendEvent(new DeactivateSkillEvent(this));
            }

            if (base.Deactivate())
            {
                if (Caster.ParentLevel != null)
                {
                    if (Caster.ParentLevel.Player != null)
                    {
                        // The caster reappears CastingDistanceToTarget units back along the
                        // player's direction. For example, a player at (10,0,0) with direction
                        // (1,0,0) gives (7,0,0).
                        targetPosition = Caster.ParentLevel.Player.Position -
                                         Caster.ParentLevel.Player.Direction*CastingDistanceToTarget;
                    }
                }

                // The target is snapped to a path node when one exists. Otherwise the raw point is
                // used.
                PathNode newPathNode = Caster.ParentLevel.Pathfinder.FindNearestNode(targetPosition);
                if (newPathNode != null)
                {
                    targetPosition = newPathNode.Position;
                }

                Caster.Unit.Teleport(targetPosition);

                Caster.Unit.IsSolid = true;

                if (invisibleBuff != null)
                {
                    invisibleBuff.Deactivate();
                    invisibleBuff = null;
                }

                if (invincibleBuff != null)
                {
                    invincibleBuff.Deactivate();
                    invincibleBuff = null;
                }

                EditorEffect.Activate(EffectName, targetPosition + Vector.UnitZ);


                // Every laser is switched off, not only those picked in this phase.
                foreach (var laser in laserList)
                {
                    laser.IsActive = false;
                }

                // The cooldown restarts only when the base deactivation succeeds.
                RemainingCooldown = Cooldown;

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
