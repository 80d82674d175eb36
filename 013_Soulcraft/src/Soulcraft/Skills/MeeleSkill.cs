/*
 * Melee skill that plays a combo: a list of MeleeAttack steps, where the current step supplies the
 * animation, sound, duration, dash, movement speed and interruption window. Activate plays the
 * current step, skipping steps that are cooling down or whose nearest aimable enemy is too close.
 * Tick moves the index on by one after each step ends and returns to the first step after 0.25 s
 * of idleness. Finishing the last step starts the whole skill's cooldown. The step list is copied
 * from the per-type gameplay default at construction and is saved to and loaded from XML only in
 * static mode.
 */
using BralaVan;
using Soulcraft.Controller;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Delta.Rendering;
using Soulcraft.Quests;
using Soulcraft.Quests.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soulcraft.Skills
{
    public class MeeleSkill : ActiveSkill
    {
        #region Members

        /// <summary>
        /// Index into AttackList of the step that plays next or is playing; it goes back to 0 after
        /// the last step or after 0.25 s of idleness.
        /// </summary>
        private int currentAttackIndex;
        /// <summary>
        /// Set while a step is active, so the first inactive Tick moves the index on exactly once.
        /// </summary>
        private bool remToIncreaseAttackIndex;
        private static string AttackListProperty = "AttackList";

        // field to determine if at least 0.25 seconds left since the skill was active in order to reset the index
        private float skillInactiveTime;

        #endregion
        #region Properties

        /// <summary>
        /// Ignores BaseDamage: melee damage is the caster's WeaponDamage buff value alone.
        /// </summary>
        public override float Damage { get { return Caster.BuffProperties.WeaponDamage; } }

        public IList<MeleeAttack> AttackList { get; set; }

        /// <summary>
        /// Animation, sound, duration, dash and movement values all come from the current step, so
        /// they change as the combo advances; the setters still write the base values, which these
        /// getters do not read.
        /// </summary>
        public override string AnimationName
        {
            get
            {
                if (AttackList == null)
                    return "";

                return AttackList[currentAttackIndex].AnimationName; 
            }
            protected set
            {
                base.AnimationName = value;            
            }
        }

        public override float AnimationSpeed
        {
            get
            {
                if (AttackList == null)
                    return 0;

                return AttackList[currentAttackIndex].AnimationSpeed; 
            }
            set
            {
                base.AnimationSpeed = value;            
            }
        }

        public override float AnimationDuration
        {
            get 
            {
                if (AttackList == null)
                    return 0;

                return AttackList[currentAttackIndex].Duration; 
            }
            set
            {
                
                base.AnimationDuration = value;            
            }
        }

        public override float Duration
        {
            get
            {
                // Unlike the neighbouring getters, this one also returns zero for an empty list.
                if (AttackList == null || AttackList.Count == 0)
                    return 0;

                return (AttackList[currentAttackIndex].Duration); 
            }
            set
            {
                base.Duration = value;            
            }
        }

        public override float DashDuration
        {
            get 
            {
                if (AttackList == null)
                    return 0;

                return AttackList[currentAttackIndex].DashDuration; 
            }
            set
            {                
                base.DashDuration = value;            
            }
        }

        public override float MovementSpeed
        {
            get 
            {
                if (AttackList == null)
                    return 0;

                return AttackList[currentAttackIndex].MovementSpeed; 
            }
            set
            {
                base.MovementSpeed = value;            
            }
        }

        public override string SoundActivateName
        {
            get 
            {
                if (AttackList == null)
                    return "";

                return AttackList[currentAttackIndex].SoundAttackName; 
            }
            protected set
            {
                base.SoundActivateName = value;            
            }
        }

        public override bool AllowMovement
        {
            get
            {
                // The exact comparison works because skillInactiveTime only reaches 0.25 by being
                // set to that value. Movement is therefore allowed only while the skill is
                // inactive and the combo has lapsed, finished or been interrupted.
                return ((skillInactiveTime == 0.25f) && !IsActive);
            }
        }

        public override bool InterruptActive
        {
            get
            {
                // Both interrupt flags first respect the base flag; with no step list they pass it
                // through unchanged.
                bool interrupt = base.InterruptActive;
                if (!interrupt)
                    return false;
                
                if (AttackList == null)
                    return true;

                // Example: Duration 0.6 and RemainingDuration 0.4 mean 0.2 s have passed; with
                // InterruptionImmuneTime 0.3 the step cannot be interrupted yet.
                return (!IsActive || ((Duration - RemainingDuration) >= AttackList[currentAttackIndex].InterruptionImmuneTime));   
            }
            set
            {
                base.InterruptActive = value;
            }
        }

        public override bool InterruptMovement
        {
            get
            {
                bool interrupt = base.InterruptMovement;
                if (!interrupt)
                    return false;

                if (AttackList == null)
                    return true;

                return (!IsActive || ((Duration - RemainingDuration) >= AttackList[currentAttackIndex].InterruptionImmuneTime));     
            }
            set
            {
                base.InterruptMovement = value;
            }
        }

        public override InterruptChargeType InterruptCharge
        {
            get
            {
                InterruptChargeType charge = base.InterruptCharge;

                if (charge == InterruptChargeType.None)
                    return InterruptChargeType.None;
                
                if (AttackList == null)
                    return charge;

                // While a step runs, this returns Reset once the step's immune time has passed and
                // None before that; when the skill is idle, the base setting applies.
                if (IsActive)
                {
                    if ((Duration - RemainingDuration) >= AttackList[currentAttackIndex].InterruptionImmuneTime)
                        return InterruptChargeType.Reset;                
                        return InterruptChargeType.None;
                }

                return charge;
            }
            set
            {
                base.InterruptCharge = value;
            }
        }

        public override bool CanActivate
        {
            get
            {
                return base.CanActivate && !Caster.BuffProperties.InterruptedCharge;
            }
        }

        /// <summary>
        /// True for melee skills whose hit comes from a thrown weapon.
        /// </summary>
        public bool IsThrowingAttack { get; protected set; }

        /// <summary>
        /// True when the current step is the combo's last; Activate uses the same test for the
        /// tutorial event.
        /// </summary>
        public bool IsLastAttackIndex
        {
            get
            {
                return (currentAttackIndex == (AttackList.Count - 1));
            }
        }

        public int CurrentAttackIndex
        {
            get { return currentAttackIndex; }
        }

        #endregion

        #region Constructors

        public MeeleSkill()
            : this(BaseSkill.TrackingType.Meele, "MeeleSkill", null, UnitRace.None)
        {            
        }

        public MeeleSkill(BaseSkill.TrackingType trackingType, String name, BaseUnit setCaster, UnitRace playerType)
            : base(trackingType, name, setCaster, EquipmentType.Weapon, playerType)
        {
            AnimationName = "SwordAttack";
            SlashEffectMeshName = "";
            SoundHitName = "wpn_hit_steel_flesh_1";
            AttackList = new List<MeleeAttack>();
            // The gameplay default object is looked up by the runtime class name, so each subclass
            // gets its own step list; every default step is added as a Clone().
            var defaultValue = GameplayValues.GetDefaultValueObject(GetType().Name) as MeeleSkill;
            if (defaultValue != null && defaultValue.AttackList != null)
                foreach (var attack in defaultValue.AttackList)
                    AttackList.Add(attack.Clone());
        }

        #endregion

        #region Abstract / Virtual Methods

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            // Every step registers its own assets as well.
            foreach (var attack in AttackList)
                attack.GetPreloadData(data);
        }

        public override bool Deactivate()
        {
            // An interruption ends the combo. With skillInactiveTime at 0.25 and no pending
            // advance, the next inactive Tick resets the index to 0, and AllowMovement can become
            // true.
            if(Caster != null && Caster.BuffProperties.InterruptedActive)
            {
                skillInactiveTime = 0.25f;
                remToIncreaseAttackIndex = false;
            }
            return base.Deactivate();
        }

        public override bool Activate(Delta.Utilities.Datatypes.Vector position, bool direct)
        {
            BaseUnit autoAimTarget = null;
            float nearestDistanceSquared = 0;

            // Auto-aim scan: nearestDistanceSquared starts at the range squared (a range of 3
            // gives 9). It shrinks to each closer living enemy inside the aim slice, so the scan
            // ends with the nearest such enemy.
            if (AttackList[currentAttackIndex].AutoAimRange > 0)
            {
                autoAimTarget = null;
                nearestDistanceSquared = AttackList[currentAttackIndex].AutoAimRange;
                nearestDistanceSquared *= nearestDistanceSquared;
                if (Caster.ParentLevel != null)
                {
                    Caster.ParentLevel.ForEachEntity2D((entity) =>
                        {
                            BaseUnit unit = entity as BaseUnit;

                            if (unit != null && unit != Caster && !unit.IsDead && Caster.Team != unit.Team)
                            {
                                if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Player)
                                {

                                    float distanceSquared = (unit.Position - Caster.Position).LengthSquared;

                                    float angle = Delta.Utilities.Datatypes.Vector.AngleBetweenVectors(unit.Position, Caster.Direction);
                                    if (distanceSquared <= nearestDistanceSquared)
                                    {
                                        if (Helpers.CollisionHelper.InsideUnlimitedSlice(Caster.Position, Caster.Direction, AttackList[currentAttackIndex].AutoAimAngle, unit.Position))
                                        {
                                            autoAimTarget = unit;
                                            nearestDistanceSquared = distanceSquared;
                                        }
                                    }
                                }
                            }

                            return true;
                        }, Caster.Position, AttackList[currentAttackIndex].AutoAimRange);
                }
            }

            // A target closer than the step's MinEnemyRange makes the skill move to the next step
            // and retry; IncreaseAttackIndex wraps to 0 after the last step and starts the skill
            // cooldown.
            if (autoAimTarget != null && Delta.Utilities.Datatypes.Vector.Distance(Caster.Position, autoAimTarget.Position) < AttackList[currentAttackIndex].MinEnemyRange)
            {
                IncreaseAttackIndex();                
                return Activate(position, direct);
            }

            // A step that is still cooling down is skipped in the same way.
            if (AttackList[currentAttackIndex].RemainingCooldown > 0)
            {
                IncreaseAttackIndex();
                return Activate(position, direct);
            }

            var result = base.Activate(position, direct);
            if (result)
            {
                // Guards against an index left past the end before it is used.
                if (currentAttackIndex >= AttackList.Count)
                {
                    currentAttackIndex = 0;
                }
                MeleeAttack current = AttackList[currentAttackIndex];
                // Marks the step so Tick moves the combo on once it ends, and restarts the idle
                // timer.
                remToIncreaseAttackIndex = true;
                skillInactiveTime = 0;

                if (current == null)
                    return false;

                current.Activate();
                // Only when the level's player is in a tutorial level does reaching the last step
                // post a UseAttackCombo quest event.
                if(currentAttackIndex == AttackList.Count - 1 && this.Caster.ParentLevel != null && this.Caster.ParentLevel.Player == this.Caster && this.Caster.ParentLevel.IsTutorial)
                {
                    this.Caster.ParentLevel.Player.QuestManager.AddQuestEvent(new ActionEvent(ActionType.UseAttackCombo));
                }
            }

            return result;
        }

        public override void Tick()
        {            
            base.Tick();

            if (AttackList != null)
            {
                // Every step cools down on its own, whether or not it is the current one.
                foreach (var attack in AttackList)
                {
                    if (attack.RemainingCooldown > 0)
                        attack.RemainingCooldown -= BralaVan.Time.Delta;
                }

                if (IsActive)
                {
                    if (currentAttackIndex >= AttackList.Count)
                    {
                        currentAttackIndex = 0;
                    }
                    MeleeAttack current = AttackList[currentAttackIndex];
                    remToIncreaseAttackIndex = true;
                    skillInactiveTime = 0;

                    if (current == null)
                        return;

                    current.Tick(this);
                }
                else
                {
                    // Runs on the first inactive tick after a step and moves to the next step, so
                    // the following activation continues the combo.
                    if (remToIncreaseAttackIndex)
                    {
                        remToIncreaseAttackIndex = false;
                        IncreaseAttackIndex();                        
                    }
                    skillInactiveTime += BralaVan.Time.Delta;

                    // Example with Time.Delta 0.1: after step 0 ends the index becomes 1. If the
                    // player attacks again within the next two ticks, step 1 plays. Otherwise the
                    // third idle tick reaches 0.3, which is clamped to 0.25 and drops the combo
                    // back to step 0.
                    if (skillInactiveTime >= 0.25f)
                    {
                        skillInactiveTime = 0.25f;
                        if (currentAttackIndex != 0)
                            currentAttackIndex = 0;
                    }
                }
            }
        }

        public void IncreaseAttackIndex()
        {
            currentAttackIndex++;
            // Moving past the last step completes the combo: the skill cooldown starts, the index
            // returns to 0, and the idle timer is set to its clamp value so AllowMovement holds
            // while the skill stays idle.
            if (currentAttackIndex >= AttackList.Count)
            {
                SetRemainingCooldown();
                currentAttackIndex = 0;                
                skillInactiveTime = 0.25f;
            }            
        }
        #endregion

        /// <summary>
        /// Starts the skill cooldown once the last attack of the combo is done.
        /// </summary>
        public virtual void SetRemainingCooldown()
        {
            // Uses the skill-level Cooldown, which is separate from each step's own
            // RemainingCooldown.
            RemainingCooldown = Cooldown;
        }

        #region Xml
        public override Delta.Utilities.Xml.XmlNode SaveToXml(Delta.Utilities.Xml.XmlNode parentNode, Delta.Utilities.Xml.XmlInfo info)
        {
            var result = base.SaveToXml(parentNode, info);

            // Steps are written only in static mode, the same mode in which LoadFromXml reads them
            // back.
            if (info.Mode == Delta.Utilities.Xml.LoadSaveMode.StaticMode && AttackList != null)
            {
                info.ListToXml<MeleeAttack>(result, AttackListProperty, AttackList);
            }
            return result;
        }

        public override void LoadFromXml(Delta.Utilities.Xml.XmlNode node, Delta.Utilities.Xml.XmlInfo info)
        {
            base.LoadFromXml(node, info);

            if (info.Mode == Delta.Utilities.Xml.LoadSaveMode.StaticMode)
            {
                // Replaces the list built in the constructor.
                AttackList = info.ListFromXml<MeleeAttack>(node, AttackListProperty);
            }
        }

        #endregion

        /// <summary>
        /// Melee skills add no random name parts.
        /// </summary>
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
