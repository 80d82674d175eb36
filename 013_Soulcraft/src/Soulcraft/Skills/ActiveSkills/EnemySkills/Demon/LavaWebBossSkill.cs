/*
 * Drives a boss encounter from a spitting skill. It steps through six phases tied to three pairs
 * of WaveTrigger objects found in the level, alternating between starting spider waves and lava
 * web attacks. On the first Tick the triggers are gathered by name and switched off. After that,
 * each Tick advances the phase when the current spider or creep wave finishes. When a cast is
 * flagged, even phases throw one SpawnEnemyProjectile carrying the matching spider trigger, and
 * the other phases throw a slowing lava web projectile. The phase fields are set only in the
 * constructor and are moved forward only by Tick.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Trigger;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class LavaWebBossSkill : ActiveSkill
    {
        /// <summary>
        /// Progression runs through phases 0 to 4. Once currentPhase reaches PhaseCount - 1 (5) it
        /// stops, and every cast throws lava webs.
        /// </summary>
        const int PhaseCount = 6;
        const float PhaseDelay = 4.0f;

        /// <summary>
        /// Slot i holds the trigger whose name ends in the digit i + 1. The arrays stay null until
        /// the first Tick gathers them.
        /// </summary>
        WaveTrigger[] spiderTriggers = null;
        WaveTrigger[] creepTriggers = null;
        int currentPhase = 0;
        float currentPhaseTime = 0;
        int triggerIndex = 0;
        /// <summary>
        /// Set when the spider projectile for the current even phase is thrown, so further casts in
        /// that phase throw nothing. It is cleared when the phase moves on to creeps.
        /// </summary>
        bool waitingForProjectile = false;

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LavaWebBossSkill()
            : this(null)
        {            
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setCaster">Caster</param>
        public LavaWebBossSkill(BaseUnit setCaster)
            : base(TrackingType.LavaWebBoss, "LavaWebBoss", setCaster, EquipmentType.Boots, UnitRace.None)
        {
            AnimationName = "AttackSpit";
            PlayActivateSoundOnFinishedDelay = true;
            HideChargeMaterial = true;

            LavaWebBossSkill lavaWebBossSkill = GameplayValues.GetDefaultValueObject(GetType().Name) as LavaWebBossSkill;
            currentPhaseTime = 2.0f;
            waitingForProjectile = false;
            currentPhase = 0;
            triggerIndex = 0;
        }
        #endregion Constructor

        #region Cycle
        public override void Tick()
        {
            base.Tick();

            // Triggers are gathered once, on the first Tick. The arrays stay non-null afterwards,
            // so triggers added to the level later are not picked up.
            if (spiderTriggers == null)
            {
                spiderTriggers = new WaveTrigger[3];
                creepTriggers = new WaveTrigger[3];

                Caster.ParentLevel.ForEachEntity((entity) =>
                {
                    WaveTrigger waveTrigger = entity as WaveTrigger;
                    if (waveTrigger != null)
                    {
                        if (waveTrigger.Name.StartsWith("WaveTriggerS"))
                        {
                            // Names must end in a digit from 1 to 3, so "WaveTriggerS2" fills slot
                            // 1. A non-digit last character makes int.Parse throw, and any other
                            // digit falls outside the three slots.
                            int triggerNum = int.Parse(waveTrigger.Name.Substring(waveTrigger.Name.Length - 1)) - 1;
                            spiderTriggers[triggerNum] = waveTrigger;
                            // Spider triggers start inactive and are set to spawn on the nearest
                            // path node.
                            spiderTriggers[triggerNum].IsActive = false;
                            spiderTriggers[triggerNum].SpawnOnNearestPathNode = true;
                        }
                        else
                            if (waveTrigger.Name.StartsWith("WaveTriggerC"))
                            {
                                int triggerNum = int.Parse(waveTrigger.Name.Substring(waveTrigger.Name.Length - 1)) - 1;
                                creepTriggers[triggerNum] = waveTrigger;
                                // Creep triggers also start inactive, and the phase logic below
                                // switches them on.
                                creepTriggers[triggerNum].IsActive = false;
                            }
                    }
                    return true;
                });
            }

            // The phase advances only while both triggers of the current pair exist. If one is
            // missing, the phase stays where it is.
            if (currentPhase < PhaseCount - 1 && creepTriggers[triggerIndex] != null && spiderTriggers[triggerIndex] != null)
            {
                    // Even phase: wait for the spider wave to finish, then swap to the creep wave.
                    // Trace: in phase 0, once spider 0 finishes, creep 0 is activated and the
                    // skill moves to phase 1 with index 0.
                    if (currentPhase % 2 == 0)
                    {
                        // The IsActive check keeps the swap from repeating once the creep trigger
                        // is on.
                        if (!creepTriggers[triggerIndex].IsActive && spiderTriggers[triggerIndex].IsFinished)
                        {
                            waitingForProjectile = false;
                            spiderTriggers[triggerIndex].IsActive = false;
                            creepTriggers[triggerIndex].IsActive = true;
                            currentPhase++;
                            triggerIndex = currentPhase/2;
                        }
                    }
                    else
                    {
                        // Odd phase: when the creep wave ends, move on. Phase 1 becomes 2 with
                        // triggerIndex 1, and phase 3 becomes 4 with triggerIndex 2.
                        if (creepTriggers[triggerIndex].IsFinished)
                        {
                            currentPhase++;
                            triggerIndex = currentPhase/2;
                        }
                    }
            }

            if (executeCast)
            {
                executeCast = false;

                if (Caster.ParentLevel != null)
                {
                    // Since PhaseCount - 2 is 4, an even number, this condition picks out phases
                    // 0, 2 and 4.
                    if (currentPhase < PhaseCount - 1 && (currentPhase % 2 == 0 || currentPhase == PhaseCount - 2))
                    {
                        if (!waitingForProjectile)
                        {
                            waitingForProjectile = true;

                            // Deals zero damage and carries this phase's spider trigger at slot
                            // currentPhase / 2, so phase 4 uses slot 2.
                            SpawnEnemyProjectile projectile = new SpawnEnemyProjectile(Caster, Caster.Position, Caster.Direction, ProjectileSpeed, AoERange,
                                new Damage(Caster.Level, 0, this, ArmorModifiers, DamageType.Magical), 0.5f,
                                "SpawnSpiderlingProjectile", "SpawnSpiderlingSpread", spiderTriggers[currentPhase / 2])
                            {
                                HitSoundName = SoundHitName
                            };
                            Caster.ParentLevel.Add(projectile);
                        }
                    }
                    else
                    {
                        // Odd phases, and phase 5 onward, throw a lava web using the fixed
                        // "LavaWebSpread" effect and EffectName.
                        AoeSlowdownProjectile projectile = new AoeSlowdownProjectile(Caster, Caster.Position, Caster.Direction, ProjectileSpeed, AoERange,
                            new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical), 3.0f, AoERange,
                            "LavaWebSpread", EffectName, 4.0f)
                        {
                            HitSoundName = SoundHitName
                        };
                        Caster.ParentLevel.Add(projectile);
                    }
                }
            }
        }
        #endregion Cycle

        #region GetPreloadData
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // Preloads the three fixed effect names that Tick passes to its projectiles.
            data.AddEffect("SpawnSpiderlingProjectile", 3);
            data.AddEffect("SpawnSpiderlingSpread", 3);
            data.AddEffect("LavaWebSpread", 3);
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
