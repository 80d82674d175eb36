/*
 * Provides the shared logic for a guardian spirit that accompanies a unit. Most positional and
 * stat queries are forwarded to the parent unit, with fixed fallbacks when there is none. Activate
 * starts an AI-controlled phase that lasts ActiveTime seconds, and each activation doubles the
 * cooldown. While AI control lasts, Tick keeps a target and ProcessAI picks a weighted random
 * skill against it once per second. Target selection works differently for single player, host and
 * client and sends events to keep peers in step. Skills are written to and read from streams only
 * in Full mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;

using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Helpers;
using BralaVan;
using Delta.Rendering;

using Soulcraft.Skills;
using Soulcraft.Entities.Units;
using Soulcraft.Entities;
using Soulcraft.Skills.ActiveSkills;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Level;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;
using Soulcraft.Helpers;
using Soulcraft.Controller;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Guardian
{
    public abstract class GuardianSpirit : ICaster, INetworkObject, INetworkData
    {
        public enum SpiritType { Undefined = 0, Fire = 1, Light = 2, Nature = 3 }

        protected string materialName;
        protected string hudMaterialName;

        /// <summary>
        /// Milliseconds between rebuilds of the cached target list used for cycling targets.
        /// </summary>
        const long TargetMinimumUpdateInterval = 5000;
        /// <summary>
        /// Starting cooldown in seconds; Revive restores it after activations have doubled it.
        /// </summary>
        const float InitialCooldown = 15.0f;

        /// <summary>
        /// Created lazily so BuffProperties never returns null when there is no parent unit.
        /// </summary>
        BuffProperties dummyBuffProperties;

        List<BaseUnit> targetList;
        /// <summary>
        /// Position within targetList; -1 means no cycling has happened since the list was last
        /// rebuilt.
        /// </summary>
        int targetListIndex;
        long lastTargetListUpdateTime;

        EditorEffect activeEffect;

        public BaseUnit TargetUnit { get; set; }                

        [Browsable(false)]
        [Category("UI")]
        [Description("Name of skill icon")]
        [DisplayName("Skill icon")]
        public virtual string MaterialName
        {
            get { return materialName; }
            protected set { materialName = value; }
        }

        [Browsable(false)]
        [Category("UI")]
        [Description("Name of hud graphics")]
        [DisplayName("Hud icon")]
        public virtual string HudMaterialName
        {
            get { return hudMaterialName; }
            protected set { hudMaterialName = value; }
        }

        [Browsable(false)]
        public string SelectionEffectName { get; protected set; }

        [Browsable(false)]
        public string GuardianActiveEffectName { get; protected set; }

        [Browsable(false)]
        public Color BorderEffectColor { get; protected set; }

        [Browsable(false)]
        public BaseUnit ParentUnit { get; protected set; }

        public SecureLong GoldPrice { get; set; }

        public SkillSystem SkillSystem { get; protected set; }

        public bool IsOwned
        {
            // Ownership is checked by runtime type, so any instance of the same guardian subclass
            // counts as owned.
            get { return Program.RootScene.AccountData.OwnedGuardianSet.Contains(GetType()); }
        }

        public bool IsEquipped
        {
            get
            {
                // Compares runtime types, so a different instance of the same subclass is also
                // reported as equipped.
                return Program.RootScene.Player.GuardianSpirit != null && 
                    Program.RootScene.Player.GuardianSpirit.GetType().Equals(this.GetType());
            }
        }

        /// <summary>
        /// Set from the spirit type: Fire gives 1, Light 2, Nature 3.
        /// </summary>
        public int Id { get; private set; }

        [Browsable(false)]
        public bool AIControlled { get; set; }
     
        [Browsable(false)]
        public bool CanActivate
        {
            get { return RemainingCooldown <= 0.0f; }
        }

        public float RemainingCooldown
        {
            // CurrentCooldown counts up toward Cooldown, so with Cooldown 30 and CurrentCooldown
            // 12 this returns 18, clamped at 0.
            get { return MathHelper.Max(0.0f, Cooldown - CurrentCooldown); }
        }

        public float Cooldown { get; private set; }
        
        public float CurrentCooldown { get; private set; }

        public float ActiveTime { get; private set; }
       
        public float CurrentActiveTime { get; private set; }
                
        public float Energy { get; private set; }

        public UnitRace Race { get; private set; }
                
        // ICaster Interface and forward to parent unit
        #region ICaster Member
        #region Readonly
        public SoulcraftLevel ParentLevel
        {
            get { if (ParentUnit != null) return ParentUnit.ParentLevel; return null; }
        }
        public BaseUnit Unit
        {
            get { return ParentUnit; }
        }
        public Vector Direction
        {
            get { if (ParentUnit != null) return ParentUnit.Direction; return Vector.Zero; }
        }
        public Vector GroundNormalBelowEntity
        {
            get { if (ParentUnit != null) return ParentUnit.GroundNormalBelowEntity; return Vector.UnitZ; }
        }
        public float MaxEnergy
        {
            get { if (ParentUnit != null) return ParentUnit.MaxEnergy; return 0.0f; }
        }
        public float MaxHealthUnbuffed
        {
            get { if (ParentUnit != null) return ParentUnit.MaxHealthUnbuffed; return 0.0f; }
        }
        public float MoveSpeed
        {
            get { if (ParentUnit != null) return ParentUnit.MoveSpeed; return 0.0f; }
        }
        public float AttackAnimationDamageDelay { get; set; }
        public BuffProperties BuffProperties
        {
            get 
            { 
                if (ParentUnit == null)
                {
                    if (dummyBuffProperties == null)
                        dummyBuffProperties = new BuffProperties();
                    return dummyBuffProperties;
                }
                return ParentUnit.BuffProperties;
            }
        }
        public bool IsDead
        {
            get { return ParentUnit != null && ParentUnit.IsDead; }
        }
        public bool IsEnemy
        {
            get { return ParentUnit != null && ParentUnit.IsEnemy; }
        }
        public UnitTeam Team
        {
            get { if (ParentUnit != null) return ParentUnit.Team; return UnitTeam.Player; }
        }
        public int Level
        {
            get { if (ParentUnit != null) return ParentUnit.Level; return 1; }
        }
        #endregion Readonly
        #region Read/Write
        /// <summary>
        /// The setters in this region forward without a null check and so need a parent unit to be
        /// set.
        /// </summary>
        public Vector Scale
        {
            get { if (ParentUnit != null) return ParentUnit.Scale; return Vector.One; }
            set { ParentUnit.Scale = value; }
        }
        public ControllerData MovementData
        {
            get { if (ParentUnit != null) return ParentUnit.MovementData; return ControllerData.Zero; }
            set { ParentUnit.MovementData = value; }
        }
        public Vector Position
        {
            get { if (ParentUnit != null) return ParentUnit.Position; return Vector.Zero; }
            set { ParentUnit.Position = value; }
        }
        public Vector Orientation
        {
            get { if (ParentUnit != null) return ParentUnit.Orientation; return Vector.Zero; }
            set { ParentUnit.Orientation = value; }
        }
        #endregion Read/Write
        #endregion

        #region INetworkObject Member
        public int NetworkId { get; set; }
        public SyncMode Sync { get; set; }
        public bool WantSync { get; set; }
        #endregion
        
        public Model Model { get; private set; }

        public GuardianSpirit(BaseUnit parentUnit, SpiritType type)
        {
            SkillSystem = new SkillSystem(this);
            ParentUnit = parentUnit;
            Race = UnitRace.Guardian;
            // Names are built from the enum text; for Fire they are "GuardianofFire",
            // "HeroBlockFire", "SelectionGuardianOfFire" and "ActiveGuardianOfFire".
            MaterialName = "Guardianof" + type.ToString();
            HudMaterialName = "HeroBlock" + type.ToString();
            SelectionEffectName = "SelectionGuardianOf" + type.ToString();
            GuardianActiveEffectName = "ActiveGuardianOf" + type.ToString();
            BorderEffectColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            Model = null;
            Id = (int)type;            
            targetList = new List<BaseUnit>();
            targetListIndex = -1;
            // Default price; subclasses may override it after this constructor runs.
            GoldPrice = 840;

            NetworkId = -1;
            Sync = SyncMode.NotSynced;

            // Cooldown is in seconds and ActiveTime is the length of one AI-controlled phase, also
            // in seconds.
            Cooldown = InitialCooldown;
            ActiveTime = 25.0f;
        }

        public void SetParentUnit(BaseUnit newParentUnit)
        {
            ParentUnit = newParentUnit;
        }

        public virtual void LoadResources()
        {
            SkillSystem.LoadResources();
        }
        
        public virtual void Unload() { }

        public virtual void GetPreloadData(PreloadData data)
        {
            SkillSystem.GetPreloadData(data);
            data.AddMaterial(MaterialName);
            data.AddMaterial(HudMaterialName);
            data.AddEffect(SelectionEffectName, 2);
            data.AddEffect(GuardianActiveEffectName, 2);
            data.AddSound("Guardian");
        }
        
        public virtual void Tick()
        {   
            if (AIControlled)
            {
                // The active phase ends once 25 seconds have built up at the default ActiveTime;
                // the visual effect is removed with it.
                CurrentActiveTime += Time.Delta;
                if (CurrentActiveTime >= ActiveTime)
                {
                    AIControlled = false;
                    if (activeEffect != null)
                    {
                        activeEffect.Deactivate();
                        activeEffect = null;
                    }
                }
            }
            if (activeEffect != null)
            {
                // Keeps the effect one unit above the parent's head bone, so a parent unit is
                // required while an effect is active.
                activeEffect.Effect.Position = ParentUnit.HeadBoneMatrix.Translation + Vector.UnitZ;
            }

            // Cooldown only recharges outside the active phase.
            if (!AIControlled && CurrentCooldown < Cooldown)
            {
                CurrentCooldown += Time.Delta; 
            }

            bool targetCleared = false;

            // In single player the target only matters during the active phase, so it is cleared
            // each tick otherwise.
            if (!AIControlled && MultiplayerSystem.Instance.Mode == MultiplayerMode.Single)            
            {
                TargetUnit = null;
                targetCleared = true;
            }

            // A host does not pick targets here; it only sets them through SelectNewTargetUnit
            // with direct set to true.
            if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Host && !targetCleared)
            {                
                // Retargets when the current target is missing, dead, invisible or more than 8.1
                // units away, taking the nearest visible enemy from a fresh list.
                if (TargetUnit == null || (TargetUnit != null && (TargetUnit.IsDead || TargetUnit.BuffProperties.Invisible ||
                    (TargetUnit.Position - Position).Length > 8.1f)))
                {
                    TargetUnit = null;

                    List<BaseUnit> targetList = GetTargetList();
                    foreach (BaseUnit pickUnit in targetList)
                    {
                        if (!pickUnit.BuffProperties.Invisible)
                        {
                            SelectNewTargetUnit(pickUnit, false);
                            break;
                        }
                    }
                }
            }

            // Targeting runs first so that the AI and the skills act on this tick's target.
            ProcessAI();
            ProcessControls(ControllerData.Zero);
            SkillSystem.CheckCharging(ControllerData.Zero);
            SkillSystem.Tick();            
        }
        
        public void Render()
        { 
        }

        public void UsePotion()
        {
            // Fills the cooldown so the guardian can be activated at once, without resetting the
            // doubled cooldown length.
            CurrentCooldown = Cooldown;
        }

        public void Revive()
        {
            // Undoes any doubling from earlier activations and leaves the guardian ready to
            // activate.
            Cooldown = InitialCooldown;
            CurrentCooldown = Cooldown;
        }

        public void Activate()
        {
            if (!CanActivate)
                return;

            CurrentCooldown = 0.0f;
            // Each use doubles the next wait: 15, then 30, then 60 seconds.
            Cooldown *= 2.0f;
            CurrentActiveTime = 0.0f;
            AIControlled = true;

            // Any earlier effect is deactivated before it is replaced, so only one active effect
            // is tracked.
            if (activeEffect != null)
            {
                activeEffect.Deactivate();
            }
            activeEffect = EditorEffect.Activate(GuardianActiveEffectName, ParentUnit.HeadBoneMatrix.Translation + Vector.UnitZ);
            Sound.Play("Guardian", 1.0f);
        }

        public virtual void PrepareStartLevel()
        {
            AIControlled = false;
            // Starts the level fully charged but keeps the current Cooldown length.
            CurrentCooldown = Cooldown;
            CurrentActiveTime = 0.0f;
            SkillSystem.Reset();
            TargetUnit = null;
            targetList = new List<BaseUnit>();
        }

        public void SelectNextTargetUnit()
        {
            SelectRelativeUnit(1, 0);
        }

        public void SelectPreviousTargetUnit()
        {
            SelectRelativeUnit(-1, 0);
        }

        void SelectRelativeUnit(int relative, int recursionLevel)
        {
            BuildTargetList();
            // recursionLevel counts invisible units skipped so far; once it reaches the list size,
            // every unit has been tried and nothing is selected.
            if (targetList.Count > recursionLevel)
            {
                if (targetListIndex < 0)
                {   
                    // After a rebuild the first step always lands on the nearest unit, whatever
                    // the direction.
                    targetListIndex = 0;                 
                }
                else
                {
                    targetListIndex += relative;
                    // C# remainder keeps the sign, so with 4 targets, index 0 and relative -1 this
                    // gives -1, which the next lines turn into 3.
                    targetListIndex %= targetList.Count;
                    if (targetListIndex < 0)
                        targetListIndex = targetList.Count + targetListIndex;
                }
                if (targetList[targetListIndex].BuffProperties.Invisible)
                {
                    // Skips an invisible unit by moving one more step in the same direction.
                    SelectRelativeUnit(relative, ++recursionLevel);
                    return;
                }
                SelectNewTargetUnit(targetList[targetListIndex], false);
            }
        }

        public List<BaseUnit> GetTargetList()
        {
            List<BaseUnit> resultList = new List<BaseUnit>();
            if (ParentLevel != null)
            {
                // Collects living units of another team, excluding neutral ones, found by the
                // level's 2D search around Position with InitialCooldown as the last argument.
                ParentLevel.ForEachEntity2D(
                    (entity) =>
                    {
                        BaseUnit unit = entity as BaseUnit;
                        if (unit != null && !unit.IsDead && unit.Team != this.Team && unit.Team != UnitTeam.Neutral)
                            resultList.Add(unit);
                        return true;
                    }, Position, InitialCooldown);
            }

            // Sorts by squared distance, nearest first, which gives the same order as true
            // distance.
            resultList.Sort(
                (unitA, unitB) =>
                {
                    float distSQA = (Position - unitA.Position).LengthSquared;
                    float distSQB = (Position - unitB.Position).LengthSquared;
                    return distSQA.CompareTo(distSQB);
            });
            
            return resultList;
        }

        void BuildTargetList()
        {
            // The list is rebuilt at most once every 5000 ms; rebuilding resets the cycling index.
            if (Time.Milliseconds - lastTargetListUpdateTime > TargetMinimumUpdateInterval)
            {
                lastTargetListUpdateTime = Time.Milliseconds;
                targetList = GetTargetList();
                targetListIndex = -1;
            }
        }

        public void SelectNewTargetUnit(BaseUnit newTarget, bool direct)
        {
            // Single player and clients always apply the target; a host applies it only when
            // direct is true.
            if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Host || direct)
            {
                TargetUnit = newTarget;
            }

            // An event is sent from a client in every case and from any mode when direct is false,
            // so a host told directly does not echo the event.
            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client || !direct)
            {
                MultiplayerSystem.Instance.EventManager.AddSendEvent(new SetGuardianTargetEvent(ParentUnit, newTarget));
            }
        }

        public bool PickEnemyFromScreen(Point screenPoint)
        {
            if (ParentLevel == null)
                return false;

            // The guardian's own unit is ignored so the ray is not stopped by it.
            List<IPickable> ignoreList = new List<IPickable>();
            ignoreList.Add(ParentUnit);

            Ray r = Screen.GetRayFromScreenPoint(screenPoint);
            IPickable pickable;
            if (ParentLevel.RayCast(r, out pickable, ignoreList))
            {
                BaseUnit unit = pickable as BaseUnit;
                // Uses the same filter as GetTargetList and also rejects invisible units; returns
                // true only when a target was selected.
                if (unit != null && !unit.IsDead && unit.Team != this.Team && unit.Team != UnitTeam.Neutral && !unit.BuffProperties.Invisible)
                {
                    SelectNewTargetUnit(unit, false);
                    return true;
                }
            }

            return false;
        }

        void ProcessAI()
        {
            // Runs at most once per second and only during the active phase against a living,
            // visible target.
            if (AIControlled && Time.CheckEvery(1.0f) && TargetUnit != null && !TargetUnit.IsDead && !TargetUnit.BuffProperties.Invisible)
            {
                float distance = Vector.Distance(Position, TargetUnit.Position);
                float distanceSq = distance * distance;

                List<ActiveSkill> availableSkillList = new List<ActiveSkill>();
                // Skills are gathered from last to first, so the weighted pick below sees them in
                // reverse array order.
                for (int i = SkillSystem.Skills.Length - 1; i >= 0; i--)
                {                    
                    ActiveSkill skill = SkillSystem.Skills[i];

                    if (skill != null && skill.CanActivate && skill.SkillAIInfo.GetProbability(distanceSq) > 0.0f)
                    {
                        availableSkillList.Add(skill);
                    }
                }

                ActiveSkill selectedSkill = null;

                if (availableSkillList.Count == 1)
                {
                    selectedSkill = availableSkillList[0];
                }
                else if (availableSkillList.Count > 1)
                {
                    // Summing up all probabilities
                    float[] probabilityList = new float[availableSkillList.Count];
                    float summedProbabilities = 0.0f;
                    int probabilityIndex = 0;
                    foreach (ActiveSkill skill in availableSkillList)
                    {
                        probabilityList[probabilityIndex] = skill.SkillAIInfo.GetProbability(distanceSq);
                        summedProbabilities += probabilityList[probabilityIndex];
                        probabilityIndex++;
                    }

                    // Select skill
                    probabilityIndex = 0;
                    float startProbability = 0.0f;
                    // Roulette selection: with probabilities 0.2 and 0.6 the sum is 0.8, and a
                    // draw of 0.5 is past 0.2 but within 0.8, so the second skill is chosen.
                    float randomNumber = RandomHelper.RandomFloat() * summedProbabilities;
                    foreach (ActiveSkill skill in availableSkillList)
                    {
                        if (randomNumber <= (startProbability + probabilityList[probabilityIndex]))
                        {
                            selectedSkill = skill;
                            break;
                        }
                        else
                        {
                            startProbability += probabilityList[probabilityIndex];
                            probabilityIndex++;
                        }
                    }                    
                }

                if (selectedSkill != null)
                {
                    SkillSystem.UseAbility(selectedSkill.Type);
                }
            }
        }
        
        void ProcessControls(ControllerData attackData)
        {

        }

        public void IncreaseEnergy(float energy)
        {
            IncreaseEnergy(energy, false);
        }

        public void IncreaseEnergy(float energy, bool showNumber)
        {
            // Clamps to MaxEnergy: with MaxEnergy 100 and Energy 90, adding 20 gives 100. With no
            // parent, MaxEnergy is 0.
            if (energy + Energy > MaxEnergy)
            {
                energy = MaxEnergy - Energy;
                Energy = MaxEnergy;
                return;
            }
            Energy += energy;
        }

        public void ReduceEnergy(float energyCosts)
        {
            // Subtracts at most the current energy, so Energy 10 with cost 15 ends at 0.
            Energy -= MathHelper.Min(Energy, energyCosts);
        }

        public void SkillFinished(ActiveSkill skill)
        {
            // Clears the running flag so the skill system can start another skill.
            SkillSystem.SkillRunning = false;
        }

        public void PlayChargeSound()
        {
        }

        public void SkillChanged(ActiveSkill skill)
        {
        }
        
        public void KeepAttackAngle()
        {
        }

        #region INetworkData Member

        public void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            // Only Full mode writes anything; other modes leave the stream untouched.
            if (mode == ReadWriteMode.Full)
            {
                IList<ActiveSkill> skillList = new List<ActiveSkill>();
                SkillSystem.ForEachSkill(
                    (skill) =>
                    {
                        skillList.Add(skill);
                        return true;
                    });
                
                ObjectHelper.ListToStream(writer, mode, skillList);
            }
        }

        public void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {   
            if (mode == ReadWriteMode.Full)
            {
                IList<ActiveSkill> skillList = ObjectHelper.ListFromStream<ActiveSkill>(reader, mode);
                foreach (ActiveSkill skill in skillList)
                {
                    // Each read skill replaces the slot indexed by its Type and is bound to this
                    // guardian as its caster.
                    SkillSystem.Skills[(int)skill.Type] = skill;
                    SkillSystem.Skills[(int)skill.Type].SetCaster(this);
                }
            }
        }

        #endregion
    }
}
