/*
 * Defines the abstract base for units in the game world: it holds a unit's stats, buffs, items,
 * aggro and AI state, and advances them once per Tick. Tick runs in this order each frame: the
 * controller hook for subclasses, the skill charge effects, the buff pass (which resets
 * BuffProperties and lets each active buff add its modifiers again), aggro decay and target
 * choice, and then either the death timeline or the state machine, controls, movement and
 * animation. Damage goes through TakeDamage, which combines attacker and defender multipliers with
 * buff hooks before it subtracts health and calls OnDeath. On a host or in single player, OnDeath
 * hands out experience, souls, chests and essence drops. Stats come from the per-type gameplay
 * defaults in the constructor, from XML in StaticMode and InstanceMode, and from network streams
 * whose write and read order must match. Within this class, ActiveBuffs only gains or loses
 * entries in the buff pass; AddBuff and RemoveBuff queue changes for that pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Android.Runtime;
using WelveVio.Physics;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Delta.Rendering.Enums;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Models.Animations;
using Delta.ContentSystem.Xml;
using Delta.Rendering.Basics.Drawing;
using BralaVan;
using Soulcraft.Controller;
using Soulcraft.Skills;
using Soulcraft.AttributeModifiers;
using Soulcraft.Level;
using Soulcraft.Equipment;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Engine.Achievements;
using Soulcraft.Engine.FSM;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Entities.Trigger;
using Soulcraft.Entities.Units.Skins;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Entities.Units.Pets;
using Soulcraft.Guardian;
using Soulcraft.Entities.Environment;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;
using Soulcraft.Quests.Events;
using Soulcraft.AI.States.Enemies.PlayerBoss;
using SecInt = Delta.Utilities.Datatypes.AntiHack.SecureInt;
using SecLong = Delta.Utilities.Datatypes.AntiHack.SecureLong;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Entities.Units
{
    /// <summary>
    /// A unit attached to a model.
    /// </summary>
    [Preserve(AllMembers = true)]
    public abstract class BaseUnit : PhysicEntity, ICaster, INetworkObject, INetworkData
    {
        #region Fields

        /// <summary>
        /// Name of the root XML element that Save and SaveDefaultValues write.
        /// </summary>
        public const string BaseUnitFileKeyword = "BaseUnitFile";

        /// <summary>
        /// XML attribute names shared by LoadFromXml and SaveToXml. A value only round-trips if
        /// both sides use the same constant, so renaming one changes the file format. BaseMaxDamage
        /// is only read for files older than version 86, where it stands in for BaseDamage.
        /// </summary>
        const string BaseLevelProperty       = "BaseLevel";
        const string BaseHealthProperty      = "BaseHealth";
        const string BaseEnergyProperty      = "BaseEnergy";
        const string AttackRangeProperty     = "AttackRange";
        const string BaseMoveSpeedProperty   = "BaseMoveSpeed";
        const string AttackMoveSpeedFactorProperty = "AttackMoveSpeedFactor";
        const string BaseMinDamageProperty   = "BaseMinDamage";
        const string BaseMaxDamageProperty   = "BaseMaxDamage";
        const string BaseDamageProperty      = "BaseDamage";
        const string BaseAttackSpeedProperty = "BaseAttackSpeed";
        const string AttackAnimationDamageDelayProperty = "AttackAnimationDamageDelay";
        const string GainedSoulsProperty          = "GainedSouls";
        const string HeadBoneNameProperty         = "HeadBoneName";
        public const string DefaultScaleProperty  = "DefaultScale";
        const string BaseKillXPProperty           = "BaseKillXP";
        const string HitRadiusProperty            = "HitRadius";
        const string AllowKnockbackProperty       = "AllowKnockback";
        const string RecieveFriendlyFireProperty  = "RecieveFriendlyFire";
        const string TeamProperty                 = "Team";
        const string StatMultiplierProperty       = "StatMultiplier";
        const string AutoResurrectProperty        = "AutoResurrect";
        const string BaseTurnSpeedProperty        = "BaseTurnSpeed";
        const string TenacityProperty             = "Tenacity";
        const string InterruptMovementProperty    = "InterruptMovement";

        /// <summary>
        /// Attribute that stores currentGuardianSpiritType in InstanceMode files from version 133
        /// on.
        /// </summary>
        const string CurrentGuardianProperty = "CurrentGuardian";

        /// <summary>
        /// Attribute that stores animationMetaNames as CSV in StaticMode files from version 159 on.
        /// </summary>
        const string AnimationMetaListProperty = "Animations";

        /// <summary>
        /// The constructor uses these fallback stats first. Any type that has a default object in
        /// GameplayValues then overwrites them with that object's values.
        /// </summary>
        const float  DefaultHealth       = 50.0f;
        const float  DefaultEnergy       = 200.0f;
        const float  DefaultAttackRange  = 2.5f;
        const float  DefaultAttackSpeed  = 1.0f;
        const float  DefaultMoveSpeed    = 2.5f;
        const float  DefaultDamage       = 5.0f;
        /// <summary>
        /// Starting value for both KillXP and BaseKillXP. UpdateValuesByLevel later replaces KillXP
        /// with a level-scaled value.
        /// </summary>
        public const long DefaultKillXP  = 10;

        /// <summary>
        /// 1/8 * 3 = 0.375. TakeDamage multiplies damage by this when dealer and receiver share a
        /// Team, so a 40-point hit between team mates becomes 15 before the other reductions.
        /// </summary>
        public const float FriendlyFireFactor = 1.0f / 8.0f * 3.0f;

        public const int MaxLevelScale   = 3;
        public const float ScalePerLevel = 0.15f;

        public const float AggroDecayPerSecond = 1.0f;
        const float KeepAttackAngleTime = 2.0f;
        public const float IdleWaitTime = 0.1f;

        /// <summary>
        /// When true, Render draws the weapon item at weaponDrawMatrix, which Tick builds from the
        /// hand bone.
        /// </summary>
        public bool ShowWeapon;

        /// <summary>
        /// maxHealth, maxEnergy, tenacity and moveSpeed hold only the unbuffed base values. The
        /// public getters add or multiply the current BuffProperties on every read.
        /// </summary>
        float maxHealth;
        float maxEnergy;
        float tenacity;
        float moveSpeed;
        /// <summary>
        /// Backing field for DeathAction. The setter gives the action this unit's level and, unless
        /// loading, places it next to the unit.
        /// </summary>
        TriggerAction deathAction;
        GuardianSpirit guardianSpirit;
        /// <summary>
        /// AI state machine. It stays null unless a subclass assigns it; AIState then reports None,
        /// and Tick skips fsm.Tick.
        /// </summary>
        protected StateMachine fsm;
        /// <summary>
        /// Floating text for damage, healing, energy and status letters. LoadResources creates it,
        /// so the calls that check it for null simply show nothing before that.
        /// </summary>
        protected IngameTextManager healthNumbers;
        protected string hitEffectName;
        protected string killEffectName;
        protected Material3DColored shadowMaterial;
        /// <summary>
        /// Seconds since death. Tick only advances it while the level is not frozen, and it drives
        /// auto revive after 3 s, sinking after 4.5 s (10 s for bosses) and removal after 12 s.
        /// </summary>
        float deadTime;
        /// <summary>
        /// Buffs queued by AddBuff. UpdateBuffsAndAbilities moves them into ActiveBuffs before it
        /// iterates, so ActiveBuffs is not modified while a foreach runs over it, which would
        /// throw.
        /// </summary>
        protected List<AttributeModifier> addBuffsList;
        protected ActiveSkill passiveSkill;
        protected string chargeSoundName;
        protected string spawnSoundName;
        protected string dieSoundName;
        protected string healingSoundName;
        /// <summary>
        /// Set only while LoadFromXml assigns DeathAction, so the DeathAction setter keeps the
        /// loaded position instead of moving the action next to the unit.
        /// </summary>
        bool currentlyLoading;
        /// <summary>
        /// One entry per opposing unit that has built up aggro. tempAggroList is per-tick scratch
        /// that ProcessAggro fills with the entries tied for the highest aggro.
        /// </summary>
        List<UnitAggro> aggroList;
        List<UnitAggro> tempAggroList;
        /// <summary>
        /// Guards the CanCollide subscription in LoadResources so repeated loads attach the handler
        /// once. Unload clears it after unsubscribing.
        /// </summary>
        bool resourcesLoaded;
        /// <summary>
        /// Seconds since the last movement input. The Idle animation only starts once this reaches
        /// 0.1 s, so short gaps between inputs keep the walk or run animation.
        /// </summary>
        float idleTime;
        /// <summary>
        /// Lifesteal healing collected through HealForUpdate. Tick pays it out in one Heal once it
        /// exceeds 5 percent of MaxHealth.
        /// </summary>
        float healthForUpdate;
        /// <summary>
        /// Hand bone index used to place the weapon. At -1 Tick skips the weapon matrix. The
        /// constructor and EquippedSkin reset it to -1.
        /// </summary>
        protected int handBoneId;
        /// <summary>
        /// positionOffset, translation, scaling and rotation are scratch values that the weapon
        /// matrix step in Tick overwrites each frame.
        /// </summary>
        Vector positionOffset;
        Vector translation;
        Vector scaling;
        Matrix rotation;
        /// <summary>
        /// World matrix of the held weapon. Tick computes it and Render draws with it; Render only
        /// shifts it by Height temporarily and restores it afterwards.
        /// </summary>
        protected Matrix weaponDrawMatrix;
        protected bool slashVisible;
        /// <summary>
        /// Spirit type kept apart from the spirit object. Saving and loading go through this value,
        /// and the GuardianSpirit getter builds the matching spirit from it on first access.
        /// </summary>
        GuardianSpirit.SpiritType currentGuardianSpiritType;
        /// <summary>
        /// Color used for damage numbers and blinking when the player's combo or rage mode is
        /// active.
        /// </summary>
        Color comboDamageColor;

        [Browsable(false)]
        [Category("Unit")]
        [Description("Maximal health of this unit.")]
        public float MaxHealth
        {
            get
            {
                // The getter returns base plus buff bonus, but the setter only replaces the base.
                // With base 100 and a +20 buff it reads 120; assigning 150 then reads 170.
                return maxHealth + BuffProperties.MaximumHealth; 
            }
            set
            {
                maxHealth = value;
            }
        }
        /// <summary>
        /// Unbuffed maximum health. TakeDamage uses it as the divisor when it turns absorbed magic
        /// damage into energy for the dealer.
        /// </summary>
        public float MaxHealthUnbuffed
        {
            get
            {
                return maxHealth;
            }
        }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Max. energy of this unit.")]
        public float MaxEnergy
        {
            get
            {
                // Buffed like MaxHealth: the getter adds BuffProperties.MaximumEnergy, and the
                // setter only changes the base.
                return maxEnergy + BuffProperties.MaximumEnergy;
            }
            set
            {
                maxEnergy = value;
            }
        }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Movement speed. Given in meters per second")]
        public float MoveSpeed
        {
            get
            {
                // Enemies get a level-based factor and other units a flat 1.0. An enemy at level 1
                // gets 0.5, level 6 gets 0.75, and level 11 or higher gets the capped 1.0. Level 0
                // yields min(-1,10) = -1, giving 0.45.
                float additionalSpeed = this.IsEnemy ? 0.5f + 0.5f * (MathHelper.Min(Level - 1, 10) / 10f) : 1.0f;
                // Multiplies the raw speed by the buff speed bonus, the slow reduction and the
                // stun multiplier, so a buff or stun changes the speed without touching moveSpeed.
                return moveSpeed * BuffProperties.GetMovementSpeedMultiplier() * BuffProperties.GetMovementSpeedReductionMultiplier() * BuffProperties.GetStunnedMultiplier() * additionalSpeed;
            }
            set
            {
                moveSpeed = value;
            }
        }

        [Browsable(false)]
        public float RawMoveSpeed
        {
            get
            {
                // Raw base speed without the enemy factor or buff multipliers. The setter writes
                // the same field as the MoveSpeed setter.
                return moveSpeed;
            }
            set
            {
                moveSpeed = value;
            }
        }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Turn speed. Given in degree per second.")]
        public float TurnSpeed
        {
            get
            {
                // Charging and casting each give a factor, and their product slows turning while a
                // skill is in progress.
                float combatTurnSpeedReducement = SkillSystem.GetChargeMoveSpeedFactor() * SkillSystem.GetCastingTurnSpeedFactor();
                // Degrees per second, never below 90. With the constructor's BaseTurnSpeed of 2.5
                // and both skill factors at 1, this gives 225.
                return MathHelper.Max(90.0f, 90.0f * BaseTurnSpeed * combatTurnSpeedReducement);
            }
        }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Speed between attacks. Cool down.")]
        public float AttackSpeed
        {
            get;
            set;
        }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Attack range.")]
        public float AttackRange
        {
            get;
            set;
        }

        [Browsable(true)]
        [Category("Unit")]
        [Description("Tencity of the unit.")]
        public float Tenacity
        {
            get
            {
                // Buff tenacity is added on read; the setter only changes the base value.
                return tenacity + BuffProperties.Tenacity;
            }
            set
            {
                tenacity = value;
            }
        }

        [Browsable(true)]
        [Category("Unit")]
        [Description("Unit movement can be interrupted by interruption buff.")]
        public bool InterruptMovement
        {
            get;
            set;
        }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Base movement speed.")]
        public float BaseMoveSpeed
        {
            get;
            set;
        }       

        [Browsable(false)]
        [Category("Unit")]
        [Description("Attack move speed factor.")]
        public float AttackMoveSpeedFactor
        {
            get;
            set;
        }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Base turn speed.")]
        public float BaseTurnSpeed
        {
            get;
            set;
        }

        public SkillSystem SkillSystem
        {
            get;
            protected set;
        }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Delay of the attack animation to deal damage. The delay  has to be lower than the attack speed of this unit.")]
        public float AttackAnimationDamageDelay
        {
            get;
            set;
        }

        [Browsable(false)]
        public float Damage
        {
            get;
            set;
        }

        [Browsable(false)]
        public bool ReflectingDamage
        {
            get;
            set;
        }

        [Browsable(false)]
        public bool IsSolid
        {
            get;
            set;
        }

        [Browsable(false)]
        public ControllerData AttackData
        {
            get;
            set;
        }

        [Browsable(false)]
        public ControllerData MovementData
        {
            get;
            set;
        }

        [Browsable(false)]
        public string ShadowMaterialName
        {
            get;
            set;
        }

        [Browsable(false)]
        public bool Aggressive
        {
            get;
            set;
        }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Gained soul count, that spawns if the unit die.")]
        public int GainedSouls
        {
            get;
            set;
        }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Name of the head bone, to attach the health bar.")]
        public string HeadBoneName
        {
            get;
            set;
        }

        [Browsable(false)]
        public int HeadBoneId
        {
            get;
            protected set;
        }

        [Browsable(false)]
        public Matrix HeadBoneMatrix
        {
            get;
            protected set;
        }

        public BuffProperties BuffProperties
        {
            get;
            set;
        }

        public bool Stunable
        {
            get;
            set;
        }

        [Browsable(false)]
        public string AttackEffectName
        {
            get;
            protected set;
        }

        [Browsable(false)]
        public string AttackSoundName
        {
            get;
            protected set;
        }

        [Browsable(false)]
        public string HitSoundName
        {
            get;
            protected set;
        }

        [Browsable(false)]
        public string[] BloodSoundNames
        {
            get;
            protected set;
        }

        [Browsable(false)]
        public SecLong KillXP
        {
            get;
            set;
        }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Basic value for the experience this unit gives on kill.")]
        public SecLong BaseKillXP
        {
            get;
            set;
        }

        [Browsable(true)]
        [Category("Trigger")]
        [Description("Action which will be executed when trigger is activated")]
        public TriggerAction DeathAction
        {
            get
            {
                return deathAction;
            }
            set
            {
                // Assigning null clears the action without any other change.
                deathAction = value;
                if (deathAction != null)
                {
                    // Gives the action the same parent level as the unit. If the unit is not in a
                    // level yet, this copies whatever ParentLevel is at assignment time.
                    deathAction.ParentLevel = ParentLevel;
                    // Place the action next to the unit unless it is being loaded
                    if (!currentlyLoading)
                        deathAction.Position = this.Position + Vector.UnitX + Vector.UnitY;
                }
            }
        }

        [Browsable(false)]
        public List<AttributeModifier> ActiveBuffs
        {
            get;
            protected set;
        }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Hit radius of the unit.")]
        public float HitRadius
        {
            get;
            set;
        }

        [Browsable(false)]
        public bool AllowKnockback
        {
            get;
            set;
        }

        [Browsable(false)]
        public bool RecieveFriendlyFire
        {
            get;
            set;
        }

        [Browsable(false)]
        public bool IgnoreBuffs
        {
            get;
            set;
        }

        [Browsable(false)]
        public BaseUnit TargetUnit
        {
            get;
            set;
        }

        [Browsable(false)]
        public bool ImmuneToAggro
        {
            get;
            set;
        }

        public bool IsEnemy
        {
            get;
            private set;
        }

        public UnitAIStates AIState
        {
            // The state machine's integer state cast to UnitAIStates, or None when no state
            // machine exists.
            get { return fsm != null ? (UnitAIStates)fsm.State : UnitAIStates.None; }
        }

        public bool InfinitePotions
        {
            get;
            set;
        }

        public int ItemLevel
        {
            get
            {
                // Integer average over all equipment slots, with empty slots counted as 0. For
                // four slots holding levels 5, 3, empty and 5, this is 13 / 4 = 3, while
                // GetAverageItemLevel returns 3.25.
                if (Items != null)
                {
                    int sumItemLevel = 0;
                    for (int i = 0; i < Items.Length; i++)
                        if (Items[i] != null)
                            sumItemLevel += Items[i].Level;
                    return sumItemLevel / Items.Length;
                }
                return 0;
            }
        }

        public BaseUnit Unit
        {
            // Returns the unit itself, so code holding an ICaster can reach its BaseUnit, as
            // TakeDamage does through dealer.Unit.
            get { return this; }
        }

        [Browsable(false)]
        public ActiveSkill NextSkill
        {
            get;
            set;
        }

        /// <summary>
        /// The enemy that the last AutoEnemySelection chose, if any.
        /// </summary>
        [Browsable(false)]
        public BaseUnit AutoAimTarget
        {
            get;
            set;
        }

        public GuardianSpirit GuardianSpirit
        {
            get 
            {
                // Creates the spirit object on first access from the stored type. Fire, Light and
                // Nature have classes here; any other defined type still returns null.
                if (currentGuardianSpiritType != GuardianSpirit.SpiritType.Undefined && guardianSpirit == null)
                    switch (currentGuardianSpiritType)
                    {
                        case GuardianSpirit.SpiritType.Fire: guardianSpirit = new FireGuardian(this); break;
                        case GuardianSpirit.SpiritType.Light: guardianSpirit = new LightGuardian(this); break;
                        case GuardianSpirit.SpiritType.Nature: guardianSpirit = new NatureGuardian(this); break;
                    }

                return guardianSpirit; 
            }
            set 
            {
                // The stored type follows the assigned spirit's Id, so saving writes the spirit
                // that was set, and null resets the type to Undefined.
                guardianSpirit = value;

                if (value == null)
                    currentGuardianSpiritType = GuardianSpirit.SpiritType.Undefined;
                else
                    currentGuardianSpiritType = (GuardianSpirit.SpiritType)guardianSpirit.Id;
            }
        }

        [Browsable(true)]
        [Category("Unit")]
        [Description("Level of this unit. The base level can set in the editor,but it will be automatically increase by the enemy unit on the base of the player.")]
        public SecInt BaseLevel
        {
            get;
            set;
        }

        [Browsable(false)]
        public int Level
        {
            get;
            protected set;
        }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Health of this unit.")]
        public float Health
        {
            get;
            set;
        }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Basic value for the health of this unit.")]
        public float BaseHealth { get; set; }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Energy of this unit.")]
        public float Energy { get; set; }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Basic value for the energy of this unit.")]
        public float BaseEnergy { get; set; }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Base value for damage of this unit.")]
        public float BaseDamage { get; set; }

        [Browsable(false)]
        [Category("Unit")]
        [Description("Base value for attack speed of this unit.")]
        public float BaseAttackSpeed { get; set; }

        [Browsable(false)]
        public bool IsDead { get { return Health <= 0; } }

        /// <summary>
        /// The hero AI values (evasion, charging, acceleration) used by the player boss states.
        /// </summary>
        [Browsable(false)]
        public AIHeroProperties AIProperties
        {
            get { return aiProperties; }
            set { aiProperties = value; }
        }
        /// <summary>
        /// Created per unit, so changing one unit's hero AI values does not affect others unless
        /// the same object is assigned to both.
        /// </summary>
        AIHeroProperties aiProperties = new AIHeroProperties();

        /// <summary>
        /// The skill combo currently running, null if none.
        /// </summary>
        [Browsable(false)]
        public ActiveSkillCombo ActiveCombo { get; set; }

        /// <summary>
        /// True while the unit runs away from its target.
        /// </summary>
        [Browsable(false)]
        public bool IsEvading { get; set; }

        /// <summary>
        /// Seconds left before an evasion ends even if its path is not walked to the end.
        /// </summary>
        [Browsable(false)]
        public float RemainingEvadeTime { get; set; }

        /// <summary>
        /// How far the current evasion leads away from the unit's position.
        /// </summary>
        [Browsable(false)]
        public float EvasionDistance { get; private set; }

        #endregion

        #region Constructors

        public BaseUnit()
            : this("BaseUnit", Vector.Zero, Vector.Zero)
        {
        }

        public BaseUnit(string setName, Vector setPosition)
            : this(setName, setPosition, Vector.Zero)
        {
        }

        public BaseUnit(string setName, Vector setPosition, Vector setOrientation)
            : base(setName, setPosition, setOrientation)
        {
            // SkillSystem, ActiveBuffs and BuffProperties are created before any stat is set,
            // because the buffed setters and getters below read BuffProperties.
            SkillSystem = new SkillSystem(this);
            ActiveBuffs = new List<AttributeModifier>();
            BuffProperties = new BuffProperties();
            // True for BaseEnemy and all of its subclasses. MoveSpeed, UpdateBuffsAndAbilities and
            // UpdateValuesByLevel branch on it.
            IsEnemy = typeof(BaseEnemy).IsAssignableFrom(GetType());
            Sync = SyncMode.Partial;

            // The game build gets a fixed 2 x 2 x 4 picking box raised by 2 on Z. The editor keeps
            // the base class size.
            if (!BaseEntity.InsideEditor)
            {
                pickingBoxSize = new Vector(2f, 2f, 4f);
                pickingBoxOffset = new Vector(0f, 0f, 2f);
            }

            lastMoveAngle = 0;
            StatMultiplier = 1.0f;
            // Both start at 0. CalculateLevel later raises Level to at least 1 inside a level.
            BaseLevel = Level = 0;

            // Chained assignment writes the same literal into each property; it does not re-read
            // the buffed MaxHealth getter, so Health starts at exactly DefaultHealth.
            Health = MaxHealth = BaseHealth = DefaultHealth;
            Energy = MaxEnergy = BaseEnergy = DefaultEnergy;
            KillXP = BaseKillXP = DefaultKillXP;
            AttackRange = DefaultAttackRange;
            MoveSpeed = BaseMoveSpeed = DefaultMoveSpeed;
            // Turn speed starts at the move speed value, 2.5, which makes TurnSpeed 225 degrees
            // per second until defaults or XML change it.
            BaseTurnSpeed = BaseMoveSpeed;
            AttackSpeed = BaseAttackSpeed = DefaultAttackSpeed;
            Damage = BaseDamage = DefaultDamage;
            IsSolid = true;
            AttackAnimationDamageDelay = 0;
            AttackMoveSpeedFactor = 1.5f;
            Aggressive = false;
            GainedSouls = 1;
            HeadBoneName = "";
            AttackEffectName = "";
            HeadBoneId = -1;
            HeadBoneMatrix = Matrix.Identity;
            HitRadius = 0.6f;
            AllowKnockback = true;
            RecieveFriendlyFire = true;
            // New units start on team Enemy1 until instance data, network data or game logic
            // assign another team.
            Team = UnitTeam.Enemy1;
            ImmuneToAggro = false;
            ArmorType = UnitArmor.Default;
            Stunable = true;
            Tenacity = 0;
            InterruptMovement = true;
            handBoneId = -1;
            DefaultScale = Vector.One;

            addBuffsList = new List<AttributeModifier>();
            removeBuffsList = new List<AttributeModifier>();
            aggroList = new List<UnitAggro>();
            tempAggroList = new List<UnitAggro>();
            fsm = null;

            MovementData = ControllerData.Zero;
            AttackData = ControllerData.Zero;

            ShadowMaterialName = "DropShadow";
            hitEffectName = "BloodHit";
            killEffectName = "BloodSplatter";

            StunnedSoundName = "";
            StunnedEndSoundName = "";
            chargeSoundName = "";
            spawnSoundName = "";
            dieSoundName = "";
            AttackSoundName = "";
            HitSoundName = "";
            healingSoundName = "";
            BloodSoundNames = null;

            // Take over the gameplay values defined for this unit type
            BaseUnit defaultValues = GameplayValues.GetDefaultValueObject(GetType().Name) as BaseUnit;
            // The per-type default object from GameplayValues overrides the literal defaults field
            // by field. Team, level, StatMultiplier, sounds and effect names are not taken from
            // it.
            if (defaultValues != null)
            {
                Health = MaxHealth = BaseHealth = defaultValues.BaseHealth;
                Energy = MaxEnergy = BaseEnergy = defaultValues.BaseEnergy;
                Damage = BaseDamage = defaultValues.BaseDamage;
                AttackSpeed = BaseAttackSpeed = defaultValues.BaseAttackSpeed;
                AttackRange = defaultValues.AttackRange;
                MoveSpeed = BaseMoveSpeed = defaultValues.BaseMoveSpeed;
                BaseTurnSpeed = defaultValues.BaseTurnSpeed;
                Tenacity = defaultValues.Tenacity;
                InterruptMovement = defaultValues.InterruptMovement;
                AttackAnimationDamageDelay = defaultValues.AttackAnimationDamageDelay;
                AttackMoveSpeedFactor = defaultValues.AttackMoveSpeedFactor;
                GainedSouls = defaultValues.GainedSouls;
                HeadBoneName = defaultValues.HeadBoneName;
                // Scale and DefaultScale both take the type's default scale, so the unit spawns at
                // it.
                Scale = DefaultScale = defaultValues.DefaultScale;
                KillXP = BaseKillXP = defaultValues.BaseKillXP;
                HitRadius = defaultValues.HitRadius;
                AllowKnockback = defaultValues.AllowKnockback;
                RecieveFriendlyFire = defaultValues.RecieveFriendlyFire;
                // The array reference is shared with the default object, not copied, so changing
                // its elements affects both.
                animationMetaNames = defaultValues.animationMetaNames;
            }

            // No spirit is chosen yet; the GuardianSpirit getter returns null until a type is
            // loaded or a spirit is set.
            currentGuardianSpiritType = GuardianSpirit.SpiritType.Undefined;
            // Purple at half alpha for combo hits.
            comboDamageColor = new Color(0.53f, 0.14f, 0.79f, 0.5f);
        }

        #endregion

        #region General

        protected override void UpdateModel(bool forceLoad)
        {
            // After the base class swaps the model, the animation meta list has to be loaded again
            // or the new model would lack the unit's animations.
            base.UpdateModel(forceLoad);

            if (Model != null)
                Model.LoadAnimations(animationMetaNames);
        }

        /// <summary>
        /// Plays the sound of the charging attack.
        /// </summary>
        public void PlayChargeSound()
        {
            // Uses the empty string as "no sound". The volume depends on the distance between the
            // player and this unit, so ParentLevel and its Player must exist.
            if (!chargeSoundName.Equals(""))
                Sound.Play(chargeSoundName, Sound.GetVolume(ParentLevel.Player.Position, this.Position));
        }

        /// <summary>
        /// Prepares the start of level.
        /// </summary>
        public virtual void PrepareStartLevel()
        {
            // Resets per-level runtime state: the death timer, both buff queues, active buffs,
            // skills and aggro. Stats and items stay.
            deadTime = 0;
            addBuffsList.Clear();
            removeBuffsList.Clear();
            ActiveBuffs.Clear();
            SkillSystem.Reset();
            tempAggroList.Clear();
            aggroList.Clear();

            // Reading GuardianSpirit here may create the spirit from the stored type before it is
            // prepared.
            if (GuardianSpirit != null)
                GuardianSpirit.PrepareStartLevel();

            //add item activations
            for (int i = 0; i < Items.Length; i++)
            {
                // Empty equipment slots are skipped. Items must not be null here, because its
                // Length is read without a check.
                Item curItem = Items[i];
                if (curItem != null)
                {
                    foreach (BaseBuff baseBuff in curItem.BuffList)
                    {
                        // Each item buff takes this unit as caster and the item's level as its
                        // level before it activates, so its strength follows the item level.
                        baseBuff.SetCaster(this);

                        //set the item level
                        baseBuff.SetLevel(curItem.Level);
                        baseBuff.Activate(this);
                    }
                }
            }
            // Runs one buff pass now, so anything queued in addBuffsList by the activations is
            // applied before the first Tick.
            UpdateBuffsAndAbilities();
        }

        /// <summary>
        /// Returns the average level of all active items
        /// </summary>
        public float GetAverageItemLevel()
        {
            // Float average over all slots, with empty slots counted as 0. Three filled slots of
            // level 6 in four slots give 18 / 4 = 4.5.
            int sum = 0;
            for (int i = 0; i < Items.Length; i++)
                if (Items[i] != null)
                    sum += Items[i].Level;
            return (float)sum / (float)Items.Length;
        }

        /// <summary>
        /// Ticks the unit.
        /// </summary>
        public override void Tick()
        {
            // The base tick runs first, then this unit is marked for network sync every frame.
            base.Tick();
            WantSync = true;

            // Update controller data if necessary (NPCs for example)
            this.UpdateControllerData();

            // Update the effect group visibility based on the rendering state of the skills.
            SkillSystem.CheckChargeEffectRenderingNeeded();

            // Update buffs like slow, poison, burn etc.
            UpdateBuffsAndAbilities();

            // Decays aggro and may switch TargetUnit before the state machine reads it later in
            // this tick.
            ProcessAggro();

            // ForceUp lifts the unit by that many units per second. Height is clamped at 0, so a
            // negative force cannot push it below the ground.
            this.Height += BuffProperties.ForceUp * Time.Delta;

            // No death on force up
            if (this.Height < 0)
                this.Height = 0;

            // Knockback is added to the position once per tick without Time.Delta, so the distance
            // covered per second depends on the frame rate.
            if (BuffProperties.Knockback != Vector.Zero)
            {
                this.Position += BuffProperties.Knockback;
            }

            // The draw matrix has to be current before the bone matrices below are read from it.
            CalculateDrawMatrix();

            // The head bone matrix places the damage numbers, status letters and heal effects.
            if (HeadBoneId != -1)
                HeadBoneMatrix = Model.GetBoneMatrix(HeadBoneId, ref DrawMatrix);

            // Needs a weapon with a model, an active animation group and a known hand bone.
            // Otherwise weaponDrawMatrix keeps its last value.
            if (Items != null && WeaponItem != null && WeaponItem.Model != null && Model.ActiveAnimationGroup != null && handBoneId != -1)
            {
                Matrix handMatrix = Model.GetBoneMatrix(handBoneId, ref DrawMatrix);

                // Mesh offset of the weapon; it is set as the local translation and removed again
                // after the rotation.
                positionOffset = WeaponItem.Model.Mesh.PositionOffset;

                translation = Vector.Zero;
                scaling = Vector.Zero;
                rotation = Matrix.Identity;

                // Splits the hand bone matrix so only its rotation and translation are reused. The
                // bone's scaling is replaced by the entity Scale below.
                MatrixHelper.Decompose(ref handMatrix, ref translation, ref scaling, ref rotation);

                weaponDrawMatrix = Matrix.Identity;

                weaponDrawMatrix.Translation = positionOffset;

                Matrix
                    localMatrix = Matrix.Identity,
                    scaleMatrix = Matrix.CreateScale(Scale);

                // Rotates the weapon's offset translation by the hand's rotation.
                Matrix.Multiply(ref weaponDrawMatrix, ref rotation, ref localMatrix);

                // The last multiplication is still this entity's scale!
                Matrix.Multiply(ref localMatrix, ref scaleMatrix, ref localMatrix);

                weaponDrawMatrix = localMatrix;

                // Moves the weapon to the hand position and subtracts the original offset, so only
                // the rotated offset remains relative to the hand.
                weaponDrawMatrix.Translation += translation - positionOffset;
            }

            // From here on the dead and living branches are exclusive; dead units run no AI,
            // controls, regeneration or lifesteal.
            if (IsDead)
            {
                // Buffs flagged to end on death are deactivated again on every tick while the unit
                // stays dead.
                foreach (AttributeModifier buff in ActiveBuffs)
                {
                    if (buff.DeactivateWhenDead)
                        buff.Deactivate();
                }

                // The death timer pauses while the level is frozen, so the revive, sink and
                // removal times only count unfrozen time.
                if (ParentLevel != null && !ParentLevel.IsFreezed)
                    deadTime += Time.Delta;

                // Units with AutoResurrect come back 3 seconds after death, before any sinking
                // starts.
                if (deadTime > 3 && AutoResurrect)
                    Revive();

                // Normal non-player units sink after 4.5 s and bosses after 10 s, dropping one
                // unit per second with ground snapping turned off. Player units never sink in this
                // step.
                if ((!IsBossUnit && !(this is BasePlayer) && deadTime > 4.5f) || (IsBossUnit && deadTime > 10))
                {
                    CastToGround = false;
                    Position = Position - new Vector(0, 0, Time.Delta);
                }
                // After 12 s any dead unit, the player included, is removed from its level.
                if ((deadTime > 12) && ParentLevel != null)
                    ParentLevel.Remove(this);
            }
            else
            {
                // The spirit only ticks while its owner is alive.
                if (GuardianSpirit != null)
                    GuardianSpirit.Tick();

                // Update state of ai
                if (fsm != null && IsActive)
                    fsm.Tick();

                // Remove movement and attack data when the level is freezed.
                if (ParentLevel != null && ParentLevel.IsFreezed)
                {
                    // A frozen level drops all input and any skill move override for this tick, so
                    // nothing moves even if the AI set controls.
                    AttackData = ControllerData.Zero;
                    MovementData = ControllerData.Zero;
                    SkillSystem.ResetMoveOverride();
                }

                // Deactivate movement when interrupted
                if (BuffProperties.InterruptedMovement)
                {
                    // Interrupted movement clears movement only; attack input still reaches
                    // ProcessControls.
                    MovementData = ControllerData.Zero;
                    SkillSystem.ResetMoveOverride();
                }

                // Stop all movement and deactivate attack skills - no casting, no moving, no attacking, no skills
                if (BuffProperties.Stunned)
                {
                    // Stun clears both inputs, deactivates skills and drops the move override
                    // before controls are processed.
                    MovementData = ControllerData.Zero;
                    AttackData = ControllerData.Zero;
                    SkillSystem.Deactivate();
                    SkillSystem.ResetMoveOverride();
                }

                // Process movement / attack controls.
                ProcessControls(MovementData, AttackData);

                // Process charging of skill
                SkillSystem.CheckCharging(AttackData);

                // Energy regeneration once per second.
                if (Time.CheckEvery(1))
                    IncreaseEnergy(BuffProperties.EnergyRegeneration);

                // Heal from lifesteal (each tick is 5 percent)
                if (healthForUpdate > MaxHealth * 0.05f)
                {
                    // Lifesteal pays out as one heal with an effect once more than 5 percent of
                    // MaxHealth has accumulated. With MaxHealth 400, the first payout needs more
                    // than 20 points.
                    SpawnDamageEffect(LifeStealHealEffectName, HeadBoneMatrix.Translation);
                    Heal(healthForUpdate, true);
                    healthForUpdate = 0;
                }
            }
        }

        /// <summary>
        /// Called before the controls will be processed. Will be overridden by enemies and allows NPCs to set the controller data in every tick.
        /// </summary>
        protected virtual void UpdateControllerData() { }

        /// <summary>
        /// Gets the animation name for the current unit state (e.g. walking)
        /// </summary>
        /// <param name="walkDirection">Heading of the movement</param>
        /// <param name="speed">Speed of the movement (characters in maximum speed != 1, but enemies are maybe slower)</param>
        /// <param name="animationSpeedFactor">The factor that speed up / down the animation</param>
        protected virtual string GetAnimationName(WalkDirection walkDirection, float speed, bool includeDirection, out float animationSpeedFactor)
        {
            // Speeds under 0.6, or a unit with running disabled, use Walk at double animation
            // speed; all others use Run at normal speed. The direction arguments are ignored here
            // and exist for overrides.
            if (speed < 0.6f || DisableRunAnimation)
            {
                animationSpeedFactor = 2f;
                return "Walk";
            }
            else
            {
                animationSpeedFactor = 1f;
                return "Run";
            }
        }

        /// <summary>
        /// Forwards with includeDirection false.
        /// </summary>
        protected virtual string GetAnimationName(WalkDirection walkDirection, float speed, out float animationSpeedFactor)
        {
            //include it represent sthe behaviour of old version, where we do not distinguish besides the rotation of the model
            return GetAnimationName(walkDirection, speed, false, out animationSpeedFactor);
        }

        protected virtual bool IsMovementAnimation(string animationName)
        {
            // ProcessControls and IsWalking only treat these two names as movement animations;
            // overrides must extend this when they return other names.
            return animationName == "Walk" || animationName == "Run";
        }

        private WalkDirection GetWalkDirectionFromAngle(float angle)
        {
            // Splits the angle into four sectors with a 0.01 margin. Beyond ±135.01 gives
            // Backward, -135.01 to -45.01 gives Left, up to 45.01 gives Forward, and the rest
            // gives Right. For example, 100 degrees gives Right and -60 gives Left.
            if (angle <= -(360.0f / 8.0f * 3.0f) - 0.01f || angle >= (360.0f / 8.0f * 3.0f) + 0.01f)
                return WalkDirection.Backward;
            else if (angle <= -(360.0f / 8.0f) - 0.01f)
                return WalkDirection.Left;
            else if (angle <= (360.0f / 8.0f) + 0.01f)
                return WalkDirection.Forward;
            else
                return WalkDirection.Right;
        }

        /// <summary>
        /// Attack input forced by OverrideAttackData; it replaces the real attack input in
        /// ProcessControls while attackDataOverrideTime is above 0.
        /// </summary>
        Soulcraft.Controller.ControllerData attackDataOverride;
        float attackDataOverrideTime = 0;

        /// <summary>
        /// For the next overrideTime seconds ProcessControls uses attackData in place of the
        /// controller attack input, counting the time down by Time.Delta each tick.
        /// </summary>
        public void OverrideAttackData(Soulcraft.Controller.ControllerData attackData, float overrideTime)
        {
            attackDataOverride = attackData;
            attackDataOverrideTime = overrideTime;
        }

        /// <summary>
        /// Processes the movement and attack controls.
        /// </summary>
        /// <param name="movementData">Movement controller data.</param>
        /// <param name="attackData">Attack controller data.</param>
        protected virtual void ProcessControls(ControllerData movementData, ControllerData attackData)
        {
            // Indicates that the orientation will be updated by the movement data!
            bool updateOrientation = true;

            // Attack controller will be replaced by the override data and the override attack will be started.
            if (attackDataOverrideTime > 0)
            {
                // While the override runs, updateOrientation is false; UpdateOrientation receives
                // it as holdLastAttackAngle, so the overriding attack does not start holding the
                // attack angle.
                attackDataOverrideTime -= Time.Delta;
                attackData = attackDataOverride;
                updateOrientation = false;
            }

            // Process charging of attack skills
            SkillSystem.Charge(attackData);

            // Calculates the speed of the movement depending on charging.
            float moveSpeedFactor = movementData.SpeedFactor * SkillSystem.GetChargeMoveSpeedFactor() * SkillSystem.GetCastingMoveSpeedFactor();

            // Last attack direction will be kept for a short interval, so we get exact the
            // direction of the attack when standing still
            if (useLastAttackAngle)
            {
                // The held attack angle is dropped once lastAttackAngleTime reaches 2 seconds.
                // KeepAttackAngle sets the timer directly to this limit.
                if (lastAttackAngleTime >= 2.0f)
                    useLastAttackAngle = false;

                lastAttackAngleTime += Time.Delta;
            }


            // Activate movement override when the caster is casted on destination, in combination with
            // the caster skill state override mode the movement will be overridden.
            bool checkMoveSpeedOverride = SkillSystem.ActiveSkill == null || SkillSystem.ActiveSkill.AnimationName == "" || SkillSystem.ActiveSkill.MovementSpeed == 0 ||
                !SkillSystem.SkillRunning;

            // This condition set defines that the walk/stand animation will be set by default.
            bool activateDefaultAnimation = SkillSystem.ActiveSkill == null || SkillSystem.ActiveSkill.AnimationName == "" || !SkillSystem.SkillRunning;

            // Move the unit by the override speed of the running skill
            if (!checkMoveSpeedOverride && SkillSystem.MoveOverrideTime > 0)
            {
                // While a running skill moves the unit by its override speed, movement input only
                // turns the unit; non-zero wanted angles update lastMoveAngle first.
                if (movementData != ControllerData.Zero)
                {
                    if (movementData.WantedAngle != 0)
                        lastMoveAngle = UpdateOrientation(movementData, ControllerData.Zero, updateOrientation);
                    Orientation = new Vector(0, 0, lastMoveAngle);
                }

                // The skill's own speed moves the unit along its current direction, independent of
                // MoveSpeed and buffs.
                Position = Position + Direction * SkillSystem.MoveOverrideSpeed * Time.Delta;

                // Updating the movement time (decreasing it with time.delta)
                SkillSystem.UpdateMoveOverrideTime();
            }

            // Dash forward, for example rogue stealth
            if (BuffProperties.DashForward != 0)
            {
                // DashForward is added here as a flat per-tick step and is added again, per
                // second, in the regular movement below.
                Position = Position + Direction * BuffProperties.DashForward;
            }

            // Check if we allow movement
            if (SkillSystem.ActiveSkill != null && !SkillSystem.ActiveSkill.AllowMovement ||
                BuffProperties.Stunned || BuffProperties.InterruptedMovement)
            {
                // Clears the stored movement input too, so the blocked input is not replayed next
                // tick. The idle timer and animations are not updated in this case.
                this.MovementData = ControllerData.Zero;
                return;
            }

            // Orientation only changes when there is movement or attack input; with neither, the
            // unit keeps its facing and falls back to Idle.
            if (movementData != ControllerData.Zero || attackData != ControllerData.Zero)
            {
                // Stays 0 when a skill move override handles orientation, so deltaAngle below is
                // then measured from 0.
                float usedAngle = 0;

                // Update orientation only when there is no movement speed override.
                if (checkMoveSpeedOverride)
                    usedAngle = UpdateOrientation(movementData, attackData, updateOrientation);

                // When the unit is attacking update the last move angle - needed for animations
                if (attackData != ControllerData.Zero)
                    lastMoveAngle = attackData.WantedAngle;

                // Movement input resets the idle timer, picks the walk or run animation, and moves
                // the unit unless a skill overrides its speed.
                if (movementData != ControllerData.Zero)
                {
                    idleTime = 0;
                    float animationSpeedFactor = 1.0f;
                    // Speed here is the input speed factor times the skill factors, not meters per
                    // second, so the 0.6 Walk threshold compares that factor.
                    string animationName = GetAnimationName(WalkDirection.Forward, moveSpeedFactor, out animationSpeedFactor);

                    // Update the animation model controller
                    // If path finding the character may currently walk backward in every animation
                    // If the unit has or wants to attack ignore the update orientation!
                    float deltaAngle = AngleHelper.DeltaBetweenAngles(usedAngle, movementData.WantedAngle);

                    // While attacking or holding the attack angle, the body faces the attack but
                    // walks toward the movement input, so the walk direction animation comes from
                    // the angle between them.
                    if (attackData != ControllerData.Zero || useLastAttackAngle)
                    {
                        // No new animation is picked while a blend is in progress, so blends are
                        // not cut short.
                        if (movementData != ControllerData.Zero && !Model.Animation.IsBlending)
                            animationName = GetAnimationName(GetWalkDirectionFromAngle(deltaAngle), moveSpeedFactor, out animationSpeedFactor);
                    }

                    // Models with divided animations also get the direction-specific lower-body
                    // animation.
                    if (Model.DividedAnimation && checkMoveSpeedOverride && activateDefaultAnimation && !Model.Animation.IsBlending)
                        Model.PlayAnimationIfNotActive(GetAnimationName(GetWalkDirectionFromAngle(deltaAngle), moveSpeedFactor, true, out animationSpeedFactor));

                    // The animation speed is only set when PlayAnimationIfNotActive returns true
                    // and no skill controls the animation; aggressive units play it faster by
                    // AttackMoveSpeedFactor.
                    if ((Model.ActiveAnimationGroup != null && Model.PlayAnimationIfNotActive(animationName)) && checkMoveSpeedOverride && activateDefaultAnimation)
                        Model.SetAnimationSpeed(moveSpeedFactor * (Aggressive ? AttackMoveSpeedFactor : 1.0f) * animationSpeedFactor);

                    // Calculate the movement speed with attack reduce ( = boss speed)
                    float moveSpeed = moveSpeedFactor * MoveSpeed;
                    // Aggressive units move faster by AttackMoveSpeedFactor. With the
                    // constructor's 1.5 and MoveSpeed 2.5 at full input, that is 3.75 per second.
                    if (Aggressive)
                        moveSpeed *= AttackMoveSpeedFactor;

                    //move only when skill allows
                    if (checkMoveSpeedOverride)
                    {
                        // this we about not move while skill shoot:
                        Vector movedirection = this.Direction;
                        // While attacking, the unit moves toward the movement input rather than
                        // along the direction it faces, so it can strafe.
                        if (attackData != ControllerData.Zero || (useLastAttackAngle))
                            movedirection = AngleHelper.DirectionFromAngle(movementData.WantedAngle);

                        // DashForward is added to the speed here as well as to the position
                        // earlier in this method.
                        this.Position = Position + movedirection * (moveSpeed + BuffProperties.DashForward) * Time.Delta;
                    }
                } else
                {
                    // Attack input without movement ends any held attack angle; Idle waits the
                    // same 0.1 s.
                    useLastAttackAngle = false;

                    if (idleTime >= 0.1f && activateDefaultAnimation)
                        Model.PlayAnimationIfNotActive("Idle");
                }
            } else
            {
                //Not even orientation to attack index is changed
                useLastAttackAngle = false;
                // Neither input: the held angle ends and Idle starts once the idle timer reaches
                // 0.1 s and no skill animation is running.
                if (idleTime >= 0.1f && activateDefaultAnimation)
                    Model.PlayAnimationIfNotActive("Idle");
            }

            // Counts up every tick and is only reset by movement input above, so it measures time
            // without movement.
            idleTime += Time.Delta;
        }

        private bool IsWalking()
        {
            // Divided models keep their movement animation in group slot 2; other models use slot
            // 0.
            if (Model.DividedAnimation)
                return Model.ActiveAnimationGroup[2].isActive && IsMovementAnimation(Model.ActiveAnimationGroup[2].Name);
            return Model.ActiveAnimationGroup[0].isActive && IsMovementAnimation(Model.ActiveAnimationGroup[0].Name);
        }

        /// <summary>
        /// Updates the orientation of the unit.
        /// </summary>
        /// <param name="movementData">The movement.</param>
        /// <param name="attackData">The attack.</param>
        /// <param name="holdLastAttackAngle">Returns the the attack angle should be kept. (Otherwise it returns the wanted angle depending on the attack data)..</param>
        /// <returns>The orientation and thus later on the direction </returns>
        private float UpdateOrientation(ControllerData movementData, ControllerData attackData,
            bool holdLastAttackAngle)
        {
            // update rotation if walking but not attacking and active skill allows rotation
            // otherwise rotation should be locked

            // Find out the angle that the model should be orientated but depending
            // on the attack or movement goal!
            float wantedAngle = movementData.WantedAngle;
            // Attack input takes priority over movement for the facing, and it restarts the hold
            // timer with the new attack angle.
            if (attackData != ControllerData.Zero)
            {
                wantedAngle = attackData.WantedAngle;
                useLastAttackAngle = holdLastAttackAngle;
                lastAttackAngleTime = 0;
                lastAttackAngle = attackData.WantedAngle;
            }
            else if (useLastAttackAngle)
                wantedAngle = lastAttackAngle;

            // A skill that locks caster rotation makes this return the wanted angle without
            // turning the model.
            if (SkillSystem.ActiveSkill != null && SkillSystem.ActiveSkill.IsActive && SkillSystem.ActiveSkill.LockCasterRotationWhileActive)
                return wantedAngle;

            //check rotation
            float deltaAngle = AngleHelper.DeltaBetweenAngles(Orientation.Z, wantedAngle);

            // Limit the rotation by the turn speed (degrees per second)
            if (MathHelper.Abs(deltaAngle) >= TurnSpeed * Time.Delta)
                wantedAngle = this.Orientation.Z + MathHelper.Sign(deltaAngle) * TurnSpeed * Time.Delta;

            // The turn is capped at TurnSpeed * Delta per tick. At 225 degrees per second and a
            // 0.02 s frame, a 90-degree request turns 4.5 degrees this tick and the rest over
            // later ticks.
            this.Orientation = new Vector(0, 0, wantedAngle);
            return wantedAngle;
        }

        /// <summary>
        /// Starts an evasion: the unit runs far enough to leave the evade range around its target,
        /// within the hero's minimum and maximum evasion distance, for as long as that takes at its
        /// move speed.
        /// </summary>
        /// <param name="distance">The distance to the target.</param>
        public void SetEvading(float distance)
        {
            // The distance to run is what is needed to leave EvadeMaxRange, clamped to the hero's
            // minimum and maximum evasion distance. For example, a range of 8 at distance 3 with
            // limits 2 and 6 gives 5.
            IsEvading = true;
            EvasionDistance = MathHelper.Clamp(AIProperties.EvadeMaxRange - distance,
                AIProperties.MinEvasionDistance, AIProperties.MaxEvasionDistance);
            // The time limit is the distance divided by the current buffed MoveSpeed: 5 at 2.5
            // gives 2 seconds. A slowed unit gets proportionally longer.
            RemainingEvadeTime = EvasionDistance / MoveSpeed;
        }

        /// <summary>
        /// Hides the weapon slash of the active skill.
        /// </summary>
        public void ResetWeaponSlash()
        {
            // Render only draws the active skill's slash model while slashVisible is true.
            slashVisible = false;
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Draws this instance.
        /// </summary>
        public override void Render()
        {
            // Invisible or hidden units draw nothing at all, including shadow, numbers, weapon and
            // spirit.
            if (BuffProperties.Invisible || BuffProperties.HideModel)
                return;

            base.Render();
            // Stops here if the base render left the entity invisible.
            if (!IsVisible) return;

            if (shadowMaterial != null)
            {
                // The shadow fades and grows with height. At Height 1.5 the alpha is 1 - 0.3 = 0.7
                // and the size is 2.55 + 1 = 3.55. From Height 5 on, the alpha is 0 or negative.
                shadowMaterial.BlendColor = new Color(shadowMaterial.BlendColor, 1 - Height / 5);
                shadowMaterial.Draw(Position + SoulcraftLevel.EffectOffsetFromGround,
                    new Size(2.55f + Height / 1.5f, 2.55f + Height / 1.5f), 0, groundNormalBelowEntity);
            }

            // Damage, heal and status numbers are drawn after the shadow and before the charge
            // effect.
            if (healthNumbers != null)
                healthNumbers.Render();

            SkillSystem.RenderChargeEffect(this.AttackData);

            // The death action and a line to it are only drawn with debug rendering on.
            if (DeathAction != null)
                if (Setup.RenderDebug)
                {
                    Line.Draw(Position, DeathAction.Position, Color.White);
                    DeathAction.Render();
                }

            if (IsVisible && ShowWeapon && Items != null && WeaponItem != null && WeaponItem.Model != null)
            {
                // The weapon matrix from Tick has no height, so Height is added for drawing and
                // taken off again, leaving the field unchanged for the next frame.
                weaponDrawMatrix.Translation.Z += this.Height;
                WeaponItem.Model.Draw(ref weaponDrawMatrix);
                if (SkillSystem.ActiveSkill != null && SkillSystem.ActiveSkill.SlashModel != null && slashVisible)
                    SkillSystem.ActiveSkill.SlashModel.Draw(ref weaponDrawMatrix);
                weaponDrawMatrix.Translation.Z -= this.Height;
            }
            
            // The guardian spirit is drawn last, after the weapon.
            if (GuardianSpirit != null)
                GuardianSpirit.Render();
        }
        #endregion

        #region Physics

        public override bool ForEachPickable(PickableDelegate pickableDelegate)
        {
            // Stops and returns false as soon as the base enumeration stops; otherwise the death
            // action's pickables are offered too, so it can be picked with its unit.
            if (!base.ForEachPickable(pickableDelegate))
                return false;

            if (DeathAction != null)
                return DeathAction.ForEachPickable(pickableDelegate);

            return true;
        }

        /// <summary>
        /// Called when the rigid body wants to collide with another body.
        /// </summary>
        /// <param name="otherBody">The other physic body, which may collide with this unit.</param>
        protected virtual bool OnCanCollide(Body<PhysicEntity> otherBody)
        {
            // Two units only collide when both are solid, so dead units pass through. Non-player
            // units ignore invisible walls, which only block the player, and all other bodies
            // collide.
            BaseUnit otherUnit = otherBody.Data as BaseUnit;
            if (otherUnit != null)
                return IsSolid && otherUnit.IsSolid;
            else
                if (otherBody.Data is InvisibleWallEntity && !(this is BasePlayer))
                return false;

            return true;
        }
        #endregion

        #region Buffs / Abilities / Damage

        /// <summary>
        /// Updates the buffs abilities based on the current model properties.
        /// </summary>
        protected void UpdateBuffsAndAbilities()
        {
            // Accumulators are reset every tick, so each buff must re-apply its modifiers in its
            // Tick; a buff that stops ticking stops counting.
            BuffProperties.ResetAccumulators(this.Level, IsEnemy);

            // Set the weapon and magic damage of the enemy
            if (IsEnemy)
            {
                // Enemies use their level-scaled Damage for both weapon and magic damage.
                BuffProperties.WeaponDamage = Damage;
                BuffProperties.MagicDamage = Damage;
            }

            // Queued additions are applied before queued removals, so a buff added and removed in
            // the same tick ends up removed.
            ActiveBuffs.AddRange(addBuffsList);

            foreach (AttributeModifier buff in removeBuffsList)
                ActiveBuffs.Remove(buff);

            addBuffsList.Clear();
            removeBuffsList.Clear();
            // Buffs tick only after the list is settled, then the skills tick and read the fresh
            // BuffProperties.
            foreach (AttributeModifier buff in ActiveBuffs)
                buff.Tick();

            // Tick all skills
            SkillSystem.Tick();
        }

        protected virtual void ShowDamage(float damage, bool crit)
        {
            // Zero damage shows nothing.
            if (damage == 0)
                return;

            if (healthNumbers != null)
            {
                // Combo coloring reads the player's first skill as a melee skill, so ParentLevel
                // and its Player must exist. The combo branch is taken when combo is active, its
                // count changed and the last melee index hit, or whenever rage mode is above 0.
                MeeleSkill meeleSkill = ParentLevel.Player.SkillSystem.Skills[0] as MeeleSkill;
                if (ParentLevel.Player.ComboSystem.IsComboActive
                    && ParentLevel.Player.ComboSystem.HasComboCountChanged
                    && meeleSkill.IsLastAttackIndex || ParentLevel.Player.ComboSystem.RageMode > 0)
                {
                    healthNumbers.AddStatus(HeadBoneMatrix.Translation, ValueHelper.GetValue(MathHelper.Round(damage), 2),
                        comboDamageColor, crit ? 1.0f : 0.75f);
                }
                else
                {
                    healthNumbers.AddStatus(HeadBoneMatrix.Translation, ValueHelper.GetValue(MathHelper.Round(damage), 2),
                    crit ? Color.Yellow : Color.White, crit ? 1.0f : 0.75f);
                }
            }
        }

        public void KillUnit(BaseUnit killer, Damage damage)
        {
            // Only a living unit can be killed, so a second call after death does nothing.
            if(Health > 0)
                OnDeath(killer, damage);
        }

        public virtual void OnDeath(BaseUnit killer, Damage damage)
        {
            // A client does not apply the death itself and holds the unit at 1 health. A host also
            // queues an OnDeathEvent for the other players before it applies the death locally.
            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client)
                Health = 1;
            else
            {
                if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host)
                    MultiplayerSystem.Instance.EventManager.AddSendEvent(new OnDeathEvent(this)); 

                OnDeathDirect(killer, damage);
            }
        }

        public virtual void OnDeathDirect(BaseUnit killer, Damage damage)
        {
            // Health is set straight to 0, which makes IsDead true even if the unit was killed
            // with health left.
            Health = 0;

            foreach (AttributeModifier buff in ActiveBuffs)
            {
                if (buff.DeactivateWhenDead)
                    buff.Deactivate();
            }

            // Skills stop, the Die animation blends in, and the unit turns inactive and non-solid,
            // so the AI stops and other units walk through the body.
            SkillSystem.Deactivate();

            Model.BlendAnimation("Die", true);
            IsActive = false;
            IsSolid = false;
            AttackData = ControllerData.Zero;
            MovementData = ControllerData.Zero;

            // The kill effect starts half a unit above the position.
            if (killEffectName != "")
                EditorEffect.Activate(killEffectName, Position + Vector.UnitZ * 0.5f);

            if (dieSoundName != "" && ParentLevel != null)
                Sound.Play(dieSoundName, Sound.GetVolume(ParentLevel.Player.Position, this.Position));

            // Kill counters, achievements, experience and drops only apply when a unit other than
            // the player dies.
            if (ParentLevel != null && this != ParentLevel.Player)
            {
                ParentLevel.Player.LevelKilledEnemies++;
                ParentLevel.Player.KilledEnemies++;
                // give xp
                AchievementManager.CheckEnemyKillAchievements(this, killer);
                // Experience is read for the player's level and clamped at 0; souls and their
                // lifetime are only spawned when it is positive.
                long xp = GetExperience(ParentLevel.Player.Level);
                xp = Math.Max(0, xp);
                if (xp > 0)
                {
                    ParentLevel.Player.TakeExperience(xp);

                    // charge skill bar, spawn soul (goes to skill bar instantaneously)
                    long souls = xp / 2;
                    // Soul count is half the experience, so 25 xp gives 12 souls. The lifetime
                    // base is BaseKillXP / 15 * 20; for BaseKillXP 10 that is about 13.3 before
                    // level scaling.
                    var lifeTime = UnitHelper.GetValueForLevel(((long)BaseKillXP / 15f) * 20f, Level);

                    ParentLevel.Add(new SoulEntity(this, souls, lifeTime));
                }

                // Number of essence pickups to spawn.
                SecLong goldDrop = 0;

                if (IsBossUnit)
                {
                    // Bosses always drop one random chest and no essence.
                    DropIngameReward(ChestType.Random, Vector.Zero);
                }
                else
                {
                    // Units with StatMultiplier above 1.3 have a 20 percent chest chance and draw
                    // the essence count from weights 70 and 30; others use 90 and 10.
                    if (StatMultiplier > 1.3f)
                    {
                        if (RandomHelper.RandomFloat() <= 0.2f)
                            DropIngameReward(ChestType.Random, Vector.Zero);

                        List<int> probabilities = new List<int>();
                        probabilities.Add(70);
                        probabilities.Add(30);
                        goldDrop += RandomHelper.GetRandomValueWithFactors(probabilities);
                    }
                    else
                    {
                        List<int> probabilities = new List<int>();
                        probabilities.Add(90);
                        probabilities.Add(10);
                        goldDrop += RandomHelper.GetRandomValueWithFactors(probabilities);
                    }

                    //spawn gold
                    for (int i = 0; i < goldDrop; i++)
                    {
                        // goldDrop is positive whenever this loop runs, so this check always
                        // passes.
                        if (goldDrop > 0)
                        {
                            List<int> probabilities = new List<int>();
                            probabilities.AddRange(new int[] { 80, 250, 220, 250, 200 });
                            // A type is drawn from five weights and shifted by one before the cast
                            // to EssenceType.
                            EssenceType dropType = (EssenceType)(RandomHelper.GetRandomValueWithFactors(probabilities) + 1);

                            // Each pickup spawns one unit above the body, scattered in a 2-unit
                            // square.
                            Vector position = Position + Vector.UnitZ + Vector.GetRandomSquareVector(2f);

                            // A client does not spawn essence here. A host spawns it and also
                            // sends the spawn event to the other players.
                            if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Client)
                                ParentLevel.Add(new EssenceEntity(this, position, dropType));

                            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host)
                                MultiplayerSystem.Instance.EventManager.AddSendEvent(new SpawnEssenceEvent(this, position, dropType));
                        }
                    }
                }
            }

            // The death action runs after the rewards, in this unit's level.
            if (DeathAction != null)
                DeathAction.PrepareExecute(ParentLevel);

            // Quest kill events record the killing skill and time for every non-player death,
            // including a unit that died without the player involved.
            if (!(this is BasePlayer) && ParentLevel != null && ParentLevel.Player != null)
                ParentLevel.Player.QuestManager.AddQuestEvent(new KillEvent(this, damage.Skill, Time.Milliseconds));
        }

        /// <summary>
        /// Drops the reward of the type to the position + offset using the particle effects
        /// </summary>
        /// <param name="rewardType">Type of reward to drop</param>
        /// <param name="offset">Drop position offset</param>
        public void DropIngameReward(ChestType rewardType, Vector offset)
        {
            // Reads the player for every reward type, so the level needs a Player.
            BasePlayer player = ParentLevel.Player;

            if (rewardType == ChestType.Random)
            {
                // Random chests pick one of five weighted slots. With no modifiers the weights are
                // 7, 8, 0, 45 and 40, out of 100. Item drop bonuses raise potion and item chances
                // and lower xp and soul; gold bonuses raise gold and lower xp.
                float itemModifierPercent = ParentLevel.Player.BuffProperties.DropRewardModifier;
                float goldModifierPercent = ParentLevel.Player.BuffProperties.BonusGoldPercent;
                int drop = Soulcraft.Helpers.RandomHelper.GetProbabilityIndex(
                    7.0f + itemModifierPercent,
                    8.0f + goldModifierPercent,
                    0.0f + itemModifierPercent,
                    45.0f - itemModifierPercent -goldModifierPercent,
                    40.0f - itemModifierPercent);

                switch (drop)
                {
                    case 0: // 7.0f
                        // If your player has no free spot/needs equipment, drop something else.
                        rewardType = ChestType.Potion;
                        // A potion roll turns into souls when the player already holds the maximum
                        // potion count.
                        if (player.Potions >= BasePlayer.MaxPotionCount)
                            rewardType = ChestType.Soul;
                        break;

                    case 1: // 8.0f
                        rewardType = ChestType.Gold;
                        break;

                    case 2: // 0.0f
                        rewardType = ChestType.Item;
                        break;

                    case 3: // 45.0f
                        rewardType = ChestType.XP;
                        break;

                    case 4: // 40.0f
                        rewardType = ChestType.Soul;
                        break;

                    default:
                        Log.Warning("Wrong random result. Should not happen!");
                        break;
                };
            }

            // Scale rewards up with enemy level
            long soulAmount = 5 * this.Level;
            // Rewards scale with this unit's level: 5 per level, tripled on a roll below 0.1 and
            // doubled below 0.3. At level 4 this gives 20, 40 or 60.
            float xpFactor = RandomHelper.RandomFloat(0.0f, 1.0f);
            if (xpFactor < 0.1f)
                soulAmount *= 3;
            else if (xpFactor < 0.3f)
                soulAmount *= 2;

            switch (rewardType)
            {
                case ChestType.Potion:
                    {
                        EditorEffect.Activate("CratePotion", Position + SoulcraftLevel.EffectOffsetFromGround + offset);
                        player.Potions+=1;
                    }
                    break;

                case ChestType.Gold:
                    {
                        EditorEffect.Activate("CrateGold", Position + SoulcraftLevel.EffectOffsetFromGround + offset);
                        // Integer math: the random base times the scaler for this level, divided
                        // by 100. The level must be a valid index into GoldDropScaler.
                        SecLong goldValue = (SecLong)((RandomHelper.RandomInt(7) + 2) * (long)DroppingHelper.GoldDropScaler[Level] / 100);
                        ParentLevel.Player.TakeLevelGold(goldValue);
                    }
                    break;

                case ChestType.Soul:
                    {
                        EditorEffect.Activate("CrateSoul", Position + SoulcraftLevel.EffectOffsetFromGround + offset);
                        // Soul chests give half the soul amount, with a lifetime scaled by the
                        // player's level rather than this unit's.
                        long souls = soulAmount / 2;
                        var lifeTime = UnitHelper.GetValueForLevel(20f, player.Level);
                        ParentLevel.Add(new SoulEntity(this, souls, lifeTime));
                    }
                    break;

                case ChestType.XP:
                    {
                        EditorEffect.Activate("CrateXP", Position + SoulcraftLevel.EffectOffsetFromGround + offset);
                        // XP chests give the full soul amount, at least 1 even for a level-0 unit.
                        long xpGive = Math.Max(1, soulAmount);
                        player.TakeExperience(xpGive);
                    }
                    break;

                case ChestType.Item:
                    {
                        EditorEffect.Activate("CrateItem", Position + SoulcraftLevel.EffectOffsetFromGround + offset);
                        // The item level is the lower of the level's difficulty and the player's
                        // level, made for the player's race.
                        var droppedItem = ItemHelper.CreateItem(Math.Min(ParentLevel.DifficultyLevel, player.Level), player.Level, player.Race, true);
                        player.TakeItem(droppedItem);
                    }
                    break;

                default:
                    Log.Warning("Un-implemented: " + rewardType);
                    break;
            }
        }

        private void PlayGetHitAnimation(ICaster dealer)
        {
            if (dealer != null && dealer.Model != null)
            {
                // Default animation when the hit direction matches no sector.
                string animationName = "GetHit";

                // determine sector
                float deltaAngle = AngleHelper.DeltaBetweenAngles(
                    AngleHelper.AngleFromDirection(dealer.Direction),
                    AngleHelper.AngleFromDirection(Direction));

                // -45 to 45 is back
                if (deltaAngle >= -(360.0f / 8.0f) && deltaAngle <= (360.0f / 8.0f))
                    animationName = "GetHitBack";

                // 45 to 135 is left
                if (deltaAngle >= (360.0f / 8.0f) && deltaAngle <= (360.0f / 8.0f * 3.0f))
                    animationName = "GetHitLeft";

                // -135 to -45 is right
                if (deltaAngle >= -(360.0f / 8.0f * 3.0f) && deltaAngle <= -(360.0f / 8.0f))
                    animationName = "GetHitRight";

                // play corresponding animation (because 4 animations are a lot of work)
                if (Model.AnimationGroups.Get(animationName) != null)
                {
                    // A directional hit animation plays if the model has it; otherwise the generic
                    // GetHit is used, and models without either play nothing.
                    Model.BlendAnimation(animationName, true);
                    Model.SetAnimationSpeed(1);
                }
                else if (Model.AnimationGroups.Get("GetHit") != null)
                {
                    Model.BlendAnimation("GetHit", true);
                    Model.SetAnimationSpeed(1);
                }
            }
            else if (Model.AnimationGroups.Get("GetHit") != null)
            {
                Model.BlendAnimation("GetHit", true);
                Model.SetAnimationSpeed(1);
            }
        }

        /// <summary>
        /// Takes the damage.
        /// </summary>
        /// <param name="damage">The damage.</param>
        /// <param name="showGetHit">if set to <c>true</c> animation 'GetHit' will be played. </param>
        public virtual void TakeDamage(ICaster dealer, Damage damage, bool showGetHit = true)
        {
            // The dealer may be a non-unit caster or null; dealerUnit is null then, and
            // reflection, thorns, aggro and lifesteal are skipped.
            BaseUnit dealerUnit = dealer == null ? null : dealer.Unit;

            // Invincible and already dead units ignore damage completely, before any proc or
            // effect.
            if (BuffProperties.Invincible)
                return;

            if (IsDead)
                return;

            #region GetHit Animation
            // The hit reaction only plays when the unit is not moving on its own (or its movement
            // is interrupted) and no skill is running, so attacks and walking are not cut off.
            // Zero-strength damage never plays it.
            if ((BuffProperties.InterruptedMovement || (MovementData == ControllerData.Zero &&
                (SkillSystem.ActiveSkill == null || !SkillSystem.ActiveSkill.IsActive && !SkillSystem.ActiveSkill.AllowMovement))) &&
                showGetHit && damage.Strength > 0)
            {
                PlayGetHitAnimation(dealer);
            }
            #endregion

            #region Stun / Interruption
            // Stun and slow procs roll on every hit with a dealer, even one that is later blocked
            // or reduced to nothing.
            if(dealer != null && RandomHelper.RandomFloat() < dealer.BuffProperties.GetStunChanceMultiplier())
            {
                var stun = new StunningBuff(dealer, 1, "Stun");
                stun.Activate(this);
                healthNumbers.AddStatus(HeadBoneMatrix.Translation, "S", Color.White);
            }

            //Holy light slow debuff for 2 seconds
            if(dealer != null && RandomHelper.RandomFloat() < dealer.BuffProperties.GetSlowChanceMultiplier())
            {
                // The slow lasts 2 and uses 50 as its strength.
                var slow = new MoveSpeedReductionBuff(dealer, 2, 50, "HolyLightDebuff");
                slow.Activate(this);
                healthNumbers.AddStatus(HeadBoneMatrix.Translation, "L", Color.White);
            }
            #endregion

            #region Damage Influences

            // 1.0 against other teams, FriendlyFireFactor against the same team.
            float damageInfluenceFactor = 1.0f;

            // If the damage source is from the same team give less damage (factor)
            if (dealer != null && dealer.Team == this.Team)
                damageInfluenceFactor = FriendlyFireFactor;

            //Calculate allowed bonus damage
            float bonusDamageMultiplier = dealer != null ? dealer.BuffProperties.GetDamageMultiplier() : 1.0f;

            //Calculate resist ( damage reduction )
            float enemyResist = 1.0f - BuffProperties.DamageReduction;

            //Calculate critical hit based on critChanceMult
            float critMultiplier = 1.0f;

            // A crit roll below the dealer's chance multiplies the damage. Damage numbers and
            // blinking later treat any multiplier above 1 as a crit.
            if (dealer != null && RandomHelper.RandomFloat() < dealer.BuffProperties.GetCriticalChanceMultiplier())
            {
                critMultiplier = dealer.BuffProperties.GetCriticalDamageMultiplier();
            }

            //Calculate armor influence multiplayer
            float armorInfluenceMultiplier = damage.DamageType == DamageType.Physical ? this.BuffProperties.GetArmorMultiplier(damage.Level) : this.BuffProperties.GetMagicResistanceMultiplier(damage.Level);

            // Physical damage uses armor and other types use magic resistance, both at the
            // damage's level. ArmorModifiers may scale the result by this unit's ArmorType.
            float armorModifier = damage.ArmorModifiers == null ? 1.0f : damage.ArmorModifiers.GetModifier(this.ArmorType);

            // Damage strength including the bonus and critical multipliers of the attacker
            float baseDamage = damage.Strength * bonusDamageMultiplier * critMultiplier;

            #endregion

            #region Barbwire (+ Ratrap)
            //Get the barbwire buff.
            if (dealerUnit != null && damage.DamageType == DamageType.Physical && !damage.IsReflected)
            {
                //Calculate the barbwire damage
                float reflectDamage = baseDamage * this.BuffProperties.BarbwireDamage;
                // Thorns only answer physical damage that is not itself reflected, and the
                // reflected damage is marked reflected, so two thorned units cannot bounce hits
                // back and forth. Values of 1 or less are dropped.
                if (reflectDamage > 1)
                {
                    // The reflected hit goes through the dealer's full TakeDamage with this unit
                    // as dealer.
                    dealerUnit.TakeDamage(this, new Damage(damage.Level, reflectDamage, damage.Skill, damage.ArmorModifiers, damage.DamageType, true));
                    SpawnDamageEffect("BuffThorns", dealerUnit.HeadBoneMatrix.Translation);
                }
            }
            #endregion

            #region Magic Shield Absorption
            if (dealer != null && damage.DamageType == DamageType.Magical)
            {
                float energyDamage = baseDamage * this.BuffProperties.EnergyAbsorption;
                if (energyDamage > 1)
                {
                    // The absorbed part becomes energy for the dealer, scaled from health to
                    // energy. For example, 10 absorbed against a dealer with 100 unbuffed health
                    // and 200 max energy gives 20.
                    dealer.IncreaseEnergy(energyDamage / dealer.MaxHealthUnbuffed * dealer.MaxEnergy, true);
                }
                // The absorbed share leaves the damage even when it is too small to grant energy.
                baseDamage -= energyDamage;
            }
            #endregion

            #region Calculate final damage based on values generated above

            // Direct damage keeps its strength. All other types go through resist, armor, team and
            // armor type modifiers, for example 100 * 1.2 bonus * 1.5 crit = 180, times 0.9 resist
            // = 162, times 0.8 armor = 129.6.
            if (damage.DamageType != DamageType.Direct) // DOT BUFFS have fixed damage so we dont wanna change it
            {
                baseDamage *= enemyResist;
                baseDamage = baseDamage * armorInfluenceMultiplier * damageInfluenceFactor * armorModifier;
            }

            // The caller's Damage object gets the reduced strength written back.
            damage.Strength = baseDamage;

            #endregion

            #region Block (still on the unit)
            // A block only stops physical damage, after the procs and reflections above have
            // already happened.
            if (damage.DamageType == DamageType.Physical && RandomHelper.RandomFloat() < this.BuffProperties.GetBlockChanceMultiplier())
            {
                healthNumbers.AddStatus(HeadBoneMatrix.Translation, "B", Color.White);
                return;
            }
            #endregion

            #region Take damage now that we have our new damge
            // Each active buff can replace the damage in turn, for example to absorb it; the next
            // buff sees the previous result.
            foreach (AttributeModifier buff in ActiveBuffs)
                damage = buff.TakeDamage(dealer, damage);
            #endregion

            #region Check for death and take damage
            // Damage below 1 is dropped with no number, blink or health change.
            if (!IsDead && damage.Strength >= 1)
            {
                #region Fire damage
                //if we hit the enemy with a fire attack, burn the enemy
                if (dealer != null && dealer.BuffProperties.EnergyBurn > 0)
                {
                    // Energy is burned in proportion to the final damage.
                    float energyBurnt = damage.Strength * dealer.BuffProperties.EnergyBurn;
                    this.ReduceEnergy(energyBurnt);
                }
                #endregion

                #region Reflect damage
                // A reflecting unit sends the whole hit back and takes nothing. The dealer's own
                // ReflectingDamage check keeps two reflecting units from passing it back and
                // forth.
                if (dealerUnit != null && ReflectingDamage && !dealerUnit.ReflectingDamage)
                {
                    dealerUnit.TakeDamage(this, damage);
                    return;
                }
                #endregion

                #region Player only stats and visuals
                // ParentLevel and its Player must exist here, because the combo check reads the
                // player's first skill.
                ShowDamage(damage.Strength, critMultiplier > 1.0f);
                MeeleSkill meeleSkill = ParentLevel.Player.SkillSystem.Skills[0] as MeeleSkill;
                if ((ParentLevel.Player.ComboSystem.IsComboActive
                    && ParentLevel.Player.ComboSystem.HasComboCountChanged
                    && meeleSkill.IsLastAttackIndex || ParentLevel.Player.ComboSystem.RageMode > 0)
                    && !(this is BasePlayer) && dealer is BasePlayer)
                {
                    // Combo or rage hits by the player on non-players blink in the combo color;
                    // crits blink yellow and other hits use the default blink.
                    Blink(new PreciseColor(comboDamageColor), 0.3f);
                }
                else
                {
                    if (critMultiplier > 1.0f && !(this is BasePlayer))
                        Blink(PreciseColor.Yellow, 0.1f);
                    else
                        Blink();
                }

                //when the effect is set, create it ...
                if (hitEffectName != "")
                    EditorEffect.Activate(hitEffectName, Position + Vector.UnitZ * 1);

                if (BloodSoundNames != null)
                {
                    // A random blood sound plays; empty names in the array mean silence.
                    int randomEffectNumber = RandomHelper.RandomInt(0, BloodSoundNames.Length);
                    if (BloodSoundNames[randomEffectNumber] != "")
                        Sound.Play(BloodSoundNames[randomEffectNumber]);
                }

                if (damage.Skill != null && dealerUnit != null)
                {
                    // Hits from skills add 3 aggro, which lasts 3 seconds of decay at 1 per second
                    // in ProcessAggro.
                    AddAggro(dealerUnit, 3);
                }
                #endregion

                // Health can go below 0. IsDead only checks for health of 0 or less.
                Health -= damage.Strength;

                // Lifesteal is credited to the dealer's pending pool, and Tick heals it once it
                // exceeds 5 percent of the dealer's MaxHealth.
                if (dealerUnit != null)
                    dealerUnit.HealForUpdate(damage.Strength * dealer.BuffProperties.LifeSteal);

                // OnDeath runs at most once per death, because dead units return at the top of
                // this method.
                if (IsDead)
                    OnDeath(dealerUnit, damage);

                // The player's dealt-damage total counts damage taken by any unit but the player,
                // whoever dealt it.
                if (this != ParentLevel.Player)
                    ParentLevel.Player.DealedDamage += (long)damage.Strength;
            }
            #endregion
        }

        /// <summary>
        /// Time of the last damage effect, in the Time.Milliseconds timebase.
        /// </summary>
        long lastSpawnedDamageEffectTime = 0;

        private void SpawnDamageEffect(string effectName, Vector position)
        {
            // Spawn the damage effect at most once per millisecond to prevent overdoing it
            if (Time.Milliseconds - lastSpawnedDamageEffectTime > 1)
            {
                // Lifesteal heals and thorns share this limiter, so two effects spawned in the
                // same tick show only the first.
                EditorEffect.Activate(effectName, position);
                lastSpawnedDamageEffectTime = Time.Milliseconds;
            }
        }

        /// <summary>
        /// Called to revive the unit.
        /// </summary>
        public virtual void Revive()
        {
            // Heal caps at MaxHealth, so a body left with negative health ends up at MaxHealth and
            // shows the full amount healed as a number.
            Heal(MaxHealth);
            deadTime = 0;
            this.IsActive = true;
            IsSolid = true;
            CastToGround = true;
            // The state machine restarts from Idle, and the Idle animation blends over the Die
            // pose.
            if(fsm != null)
                fsm.State = (int)UnitAIStates.Idle;
            if (Model != null)
                Model.BlendAnimation("Idle", true);

            // Auto-resurrecting units do not report revives to quests.
            if (!(this is BasePlayer) && !AutoResurrect && ParentLevel != null && ParentLevel.Player != null)
                ParentLevel.Player.QuestManager.AddQuestEvent(new ReviveEvent(this, Time.Milliseconds));
        }

        /// <summary>
        /// Heal with healthnumbers
        /// </summary>
        public void HealForUpdate(float health)
        {
            // Only collected here; Tick pays out with a number and effect once the pool exceeds 5
            // percent of MaxHealth.
            healthForUpdate += health;
        }

        public void Heal(float health)
        {
            Heal(health, true);
        }

        /// <summary>
        /// Heal this instance.
        /// </summary>
        /// <param name="health">The amount of health no heal.</param>
        public void Heal(float health, bool showNumber)
        {
            // Healing is capped at MaxHealth, and the shown number is the amount actually gained:
            // at 90 of 100, a heal of 30 shows +10.
            if (health + Health > MaxHealth)
            {
                health = MaxHealth - Health;
                Health = MaxHealth;
            }
            else
                Health += health;

            // Nothing shows when nothing was gained, for example when already at full health.
            if (showNumber && health > 0)
                if (healthNumbers != null)
                    healthNumbers.AddStatus(
                        HeadBoneMatrix.Translation,
                        "+" + ValueHelper.GetValue(MathHelper.Round(health), 2), Color.Green, 1);
        }

        /// <summary>
        /// Decreases the energy.
        /// </summary>
        /// <param name="energyCosts">The energy costs.</param>
        public void ReduceEnergy(float energyCosts)
        {
            // Never takes more than the current energy: a cost of 50 at 30 energy leaves 0.
            Energy -= MathHelper.Min(Energy, energyCosts);
        }

        /// <summary>
        /// Increase energy.
        /// </summary>
        /// <param name="energy">The amount of energy to increase.</param>
        public void IncreaseEnergy(float energy)
        {
            IncreaseEnergy(energy, false);
        }

        /// <summary>
        /// Increases the energy.
        /// </summary>
        /// <param name="energy">The energy.</param>
        public void IncreaseEnergy(float energy, bool showNumber)
        {
            // The spirit gets the same amount first, before it is capped to this unit's maximum.
            if (GuardianSpirit != null)
                GuardianSpirit.IncreaseEnergy(energy, showNumber);

            // Capped like Heal: at 180 of 200, adding 50 raises energy by 20 and shows +20.
            if (energy + Energy > MaxEnergy)
            {
                energy = MaxEnergy - Energy;
                Energy = MaxEnergy;
            }
            else
                Energy += energy;

            if (showNumber && energy > 0)
                if(healthNumbers != null)
                    healthNumbers.AddStatus(
                        HeadBoneMatrix.Translation, 
                        "+" + ValueHelper.GetValue(MathHelper.Round(energy), 2), Color.Blue, 1);
        }

        /// <summary>
        /// Adds the item.
        /// </summary>
        /// <param name="newItem">The new item.</param>
        public void AddItem(Item newItem)
        {
            if (newItem != null)
            {
                // The item's Type indexes its slot and replaces any existing item there. The
                // replaced item's buffs are not deactivated here.
                Items[(int)newItem.Type] = newItem;

                AchievementManager.CheckItemUpdatedAchievements();

                foreach (BaseBuff baseBuff in newItem.BuffList)
                {
                    baseBuff.SetCaster(this);
                    baseBuff.Activate(this);
                }
            }
            else
                Log.Warning("Trying to set null item?");
        }

        /// <summary>
        /// Tries to add an item. Returns true on success.
        /// </summary>
        /// <param name="item">Item which should be added</param>
        public virtual bool TryAddItem(Item item)
        {
            // Only fills an empty slot; returns false for null or occupied slots without changing
            // anything.
            if (item != null && Items[(int)item.Type] == null)
            {
                Items[(int)item.Type] = item;

                foreach (BaseBuff baseBuff in item.BuffList)
                {
                    baseBuff.SetCaster(this);
                    baseBuff.Activate(this);
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the item.
        /// </summary>
        /// <param name="itemType">Type of the item type.</param>
        public void RemoveItem(EquipmentType itemType)
        {
            // Clears the slot only; the item's activated buffs are not removed here.
            Items[(int)itemType] = null;
        }

        /// <summary>
        /// State for holding the attack angle after an attack. ProcessControls counts
        /// lastAttackAngleTime up and ends the hold at 2 seconds.
        /// </summary>
        float lastAttackAngle = 0;
        float lastAttackAngleTime = 0;
        float lastMoveAngle = 0;
        bool useLastAttackAngle = false;


        /// <summary>
        /// Indicates that this units attack angle should be kept if the next tick
        /// the attack angle is 0.
        /// </summary>
        public void KeepAttackAngle()
        {
            // Sets the hold timer straight to the 2-second limit that ProcessControls compares
            // against.
            lastAttackAngleTime = 2;
        }

        public virtual long GetExperience(int otherUnitLevel)
        {
            // Kill experience scaled by StatMultiplier and truncated: 40 at 1.5 gives 60. The
            // other unit's level is ignored here, for overrides to use.
            return (long)((long)KillXP * StatMultiplier);
        }

        /// <summary>
        /// Calculates the level.
        /// </summary>
        public void CalculateLevel()
        {
            // The unit's level is its own base level plus the level's unit base level, never below
            // 1. Outside a level it is 1.
            if (ParentLevel != null)
                // Base level at least 1, enemies may be 0, so we fix them to at least 1 (they should be scripted, but for the safety they get their base level increased (which is way more than 1 level)
                this.Level = MathHelper.Max(1, BaseLevel.GetValue() + ParentLevel.UnitBaseLevel);
            else
                this.Level = 1;
        }

        /// <summary>
        /// Loads the resources.
        /// </summary>
        public override void LoadResources()
        {
            base.LoadResources();

            // Objects that were not created yet are created here, so repeated loads keep existing
            // text managers and shadow materials.
            if (healthNumbers == null)
                healthNumbers = new IngameTextManager();

            if (shadowMaterial == null && !ShadowMaterialName.Equals(""))
                shadowMaterial = new Material3DColored(ShadowMaterialName) { billboardMode = BillboardMode.CreateInXYPlaneNoAxis };

            // The collision filter is attached only once, until Unload resets the flag.
            if (physicObject != null && !resourcesLoaded)
            {
                resourcesLoaded = true;
                physicObject.Body.CanCollide += OnCanCollide;
            }

            // Animations are loaded before the head bone lookup and the Idle start, which need the
            // model set up.
            Model.LoadAnimations(animationMetaNames);

            if (HeadBoneName != "")
                HeadBoneId = Model.GetBoneId(HeadBoneName, true);

            // Idle starts only when slot 0 is empty or runs something else, so a reload does not
            // restart it.
            if (Model.ActiveAnimationGroup[0] == null || Model.ActiveAnimationGroup[0].Name != "Idle")
                Model.PlayAnimation("Idle");

            SkillSystem.LoadResources();

            if (Items != null)
                for (int i = 0; i < Items.Length; i++)
                    if (Items[i] != null)
                        Items[i].LoadResources();

            if (GuardianSpirit != null)
                GuardianSpirit.LoadResources();
        }

        /// <summary>
        /// Buffs queued by RemoveBuff, removed from ActiveBuffs on the next buff pass.
        /// </summary>
        protected List<AttributeModifier> removeBuffsList;

        public virtual void SkillChanged(ActiveSkill skill)
        {
            // Switching skills drops the held attack angle, so the next skill aims from the
            // current input.
            useLastAttackAngle = false;
        }

        /// <summary>
        /// Unloads this instance.
        /// </summary>
        public override void Unload()
        {
            //rely on resourcesloaded!
            if(physicObject != null)
            {
                // Unsubscribes and clears the flag, so the next LoadResources subscribes exactly
                // once again.
                physicObject.Body.CanCollide -= OnCanCollide;
                resourcesLoaded = false;
            }

            base.Unload();

            // Skills and every active buff are deactivated after the base unload, whether or not
            // they end on death.
            SkillSystem.Deactivate();
            foreach (AttributeModifier buff in ActiveBuffs)
                buff.Deactivate();

            if (GuardianSpirit != null)
                GuardianSpirit.Unload();
        }

        #endregion

        #region Save
        public void Save(string filename)
        {
            // Writes the unit's static data (base stats) under the root keyword with format
            // version 162, the same layout LoadDefaultValues reads back.
            XmlNode mainNode = new XmlNode(BaseUnitFileKeyword, true);
            XmlInfo info = new XmlInfo(mainNode, 162, LoadSaveMode.StaticMode);
            this.SaveToXml(mainNode, info);
            info.LoadSaveFinished();
            mainNode.Save(filename, false, true);
        }

        public virtual void LoadDefaultValues(bool fromContent)
        {
            // Reads the type's defaults either through the content system or from
            // Content/Units/<type name>.xml below the base directory. A missing file or entity
            // node leaves the values unchanged.
            XmlNode node = null;

            if (fromContent)
            {
                XmlContent content = new XmlContent(GetType().Name);
                node = content.XmlData;
            }
            else
            {
                string path = DirectoryHelper.GetBaseDirectory() + "/Content/Units/" + GetType().Name + ".xml";
                node = XmlNode.LoadFile(path);
            }

            if (node != null)
            {
                XmlInfo info = new XmlInfo(node);
                XmlNode entityNode = node.GetChild(EntityKeyword, false);
                if (entityNode != null)
                {
                    this.LoadFromXml(entityNode, info);
                    info.LoadSaveFinished();
                }
            }
        }

        public virtual void SaveDefaultValues(string filename)
        {
            // Same output as Save, with LoadSaveFinished called after the file is written instead
            // of before.
            XmlNode mainNode = new XmlNode(BaseUnitFileKeyword, true);
            XmlInfo info = new XmlInfo(mainNode, 162, LoadSaveMode.StaticMode);
            SaveToXml(mainNode, info);
            mainNode.Save(filename, false, true);
            info.LoadSaveFinished();
        }

        public override void LoadFromXml(XmlNode node, XmlInfo info)
        {
            base.LoadFromXml(node, info);
            // InstanceMode holds per-placement data. Each attribute is only read when the file's
            // version is at least the gate, so older files keep the constructor defaults for newer
            // fields.
            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                this.BaseLevel = int.Parse(node.GetAttribute(BaseLevelProperty));

                if (info.CheckVersion(15))
                {
                    var triggerActionNode = node.GetChild("TriggerAction", false);
                    if (triggerActionNode != null)
                    {
                        // The flag keeps the DeathAction setter from moving the loaded action next
                        // to the unit.
                        currentlyLoading = true;
                        DeathAction = info.LoadFromXml<TriggerAction>(triggerActionNode);
                        currentlyLoading = false;
                    }
                }
                if (info.CheckVersion(42))
                {
                    Team = EnumHelper.ToEnum<UnitTeam>(node.GetAttribute(TeamProperty));
                }
                if (info.CheckVersion(44))
                {
                    // Invariant culture is used so a '.' decimal separator parses on any device
                    // locale.
                    StatMultiplier = float.Parse(node.GetAttribute(StatMultiplierProperty), CultureInfo.InvariantCulture.NumberFormat);
                }
                if (info.CheckVersion(73))
                {
                    string autoResStr = node.GetAttribute(AutoResurrectProperty);
                    AutoResurrect = bool.Parse(autoResStr);
                }

                // GuardianSpirit
                if (info.CheckVersion(133))
                {
                    // Only the spirit type is loaded; the spirit object is created later by the
                    // GuardianSpirit getter.
                    currentGuardianSpiritType = (GuardianSpirit.SpiritType)Enum.Parse(typeof(GuardianSpirit.SpiritType),
                        node.GetAttribute(CurrentGuardianProperty));
                }
            }
            else if (info.Mode == LoadSaveMode.StaticMode)
            {
                // StaticMode holds per-type stats. BaseHealth and BaseEnergy are set, but Health
                // and MaxHealth only follow them after UpdateValuesByLevel.
                this.BaseHealth = float.Parse(node.GetAttribute(BaseHealthProperty), CultureInfo.InvariantCulture.NumberFormat);
                this.BaseEnergy = float.Parse(node.GetAttribute(BaseEnergyProperty), CultureInfo.InvariantCulture.NumberFormat);

                // Files from version 86 on store BaseDamage; older ones store BaseMaxDamage, which
                // is read into BaseDamage.
                if (info.CheckVersion(86))
                    this.BaseDamage = float.Parse(node.GetAttribute(BaseDamageProperty), CultureInfo.InvariantCulture.NumberFormat);
                else
                    this.BaseDamage = float.Parse(node.GetAttribute(BaseMaxDamageProperty), CultureInfo.InvariantCulture.NumberFormat);

                this.BaseAttackSpeed = float.Parse(node.GetAttribute(BaseAttackSpeedProperty), CultureInfo.InvariantCulture.NumberFormat);
                this.AttackRange = float.Parse(node.GetAttribute(AttackRangeProperty), CultureInfo.InvariantCulture.NumberFormat);
                this.BaseMoveSpeed = float.Parse(node.GetAttribute(BaseMoveSpeedProperty), CultureInfo.InvariantCulture.NumberFormat);
                this.AttackAnimationDamageDelay = float.Parse(node.GetAttribute(AttackAnimationDamageDelayProperty), CultureInfo.InvariantCulture.NumberFormat);
                this.AttackMoveSpeedFactor = float.Parse(node.GetAttribute(AttackMoveSpeedFactorProperty), CultureInfo.InvariantCulture.NumberFormat);
                GainedSouls = int.Parse(node.GetAttribute(GainedSoulsProperty), CultureInfo.InvariantCulture.NumberFormat);
                HeadBoneName = node.GetAttribute(HeadBoneNameProperty);

                // Versions from 7 on set both Scale and DefaultScale.
                if (info.CheckVersion(7))
                    Scale = DefaultScale = Vector.FromString(node.GetAttribute(DefaultScaleProperty));

                if (info.CheckVersion(11))
                    BaseKillXP = long.Parse(node.GetAttribute(BaseKillXPProperty), CultureInfo.InvariantCulture.NumberFormat);
                if (info.CheckVersion(17))
                    this.HitRadius = float.Parse(node.GetAttribute(HitRadiusProperty), CultureInfo.InvariantCulture.NumberFormat);

                if (info.CheckVersion(38))
                    AllowKnockback = bool.Parse(node.GetAttribute(AllowKnockbackProperty));

                if (info.CheckVersion(40))
                    RecieveFriendlyFire = bool.Parse(node.GetAttribute(RecieveFriendlyFireProperty));

                if (info.CheckVersion(80))
                {
                    BaseTurnSpeed = float.Parse(node.GetAttribute(BaseTurnSpeedProperty), CultureInfo.InvariantCulture.NumberFormat);
                    Tenacity = float.Parse(node.GetAttribute(TenacityProperty), CultureInfo.InvariantCulture.NumberFormat);
                    InterruptMovement = bool.Parse(node.GetAttribute(InterruptMovementProperty));
                }

                // From version 159, the animation meta list comes from CSV, and it replaces the
                // list from the gameplay defaults.
                if (info.CheckVersion(159))
                {
                    animationMetaNames = StringHelper.FromCSV(node.GetAttribute(AnimationMetaListProperty));
                }
            }
        }

        public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
        {
            // Mirrors LoadFromXml for each mode but writes every attribute without version gates,
            // always at the current layout.
            XmlNode result = base.SaveToXml(parentNode, info);

            if (info.Mode == LoadSaveMode.InstanceMode)
            {
                // Bools and enums use ToString, which the bool.Parse and enum parsing in
                // LoadFromXml read back.
                result.AddAttribute(AutoResurrectProperty, AutoResurrect.ToString());
                result.AddAttribute(BaseLevelProperty, BaseLevel.ToString());
                result.AddAttribute(TeamProperty, Team.ToString());
                result.AddAttribute(StatMultiplierProperty, StatMultiplier.ToString(CultureInfo.InvariantCulture.NumberFormat));
                if (DeathAction != null)
                    DeathAction.SaveToXml(result, info);

                // Guardian Spirit
                result.AddAttribute(CurrentGuardianProperty, this.currentGuardianSpiritType.ToString());
            }
            else if (info.Mode == LoadSaveMode.StaticMode)
            {
                // Floats are written with invariant culture so LoadFromXml parses them the same
                // way on any locale.
                result.AddAttribute(BaseHealthProperty, BaseHealth.ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(BaseEnergyProperty, BaseEnergy.ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(BaseDamageProperty, BaseDamage.ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(BaseAttackSpeedProperty, BaseAttackSpeed.ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(AttackRangeProperty, AttackRange.ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(BaseMoveSpeedProperty, BaseMoveSpeed.ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(AttackAnimationDamageDelayProperty, AttackAnimationDamageDelay.ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(AttackMoveSpeedFactorProperty, AttackMoveSpeedFactor.ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(GainedSoulsProperty, GainedSouls.ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(HeadBoneNameProperty, HeadBoneName);
                result.AddAttribute(DefaultScaleProperty, DefaultScale.ToString());
                result.AddAttribute(BaseKillXPProperty, ((long)BaseKillXP).ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(HitRadiusProperty, HitRadius.ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(AllowKnockbackProperty, AllowKnockback.ToString());
                result.AddAttribute(RecieveFriendlyFireProperty, RecieveFriendlyFire.ToString());
                result.AddAttribute(BaseTurnSpeedProperty, BaseTurnSpeed.ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(TenacityProperty, Tenacity.ToString(CultureInfo.InvariantCulture.NumberFormat));
                result.AddAttribute(InterruptMovementProperty, InterruptMovement.ToString());

                // The meta names are joined as CSV, the inverse of StringHelper.FromCSV in
                // LoadFromXml.
                result.AddAttribute(AnimationMetaListProperty, StringHelper.ToCSV(animationMetaNames));
            }

            return result;
        }
        #endregion

        #region Overrides

        protected override void OnCompleteAnimation(AnimationData finishedAnimation)
        {
            // Check whether the completed animation was played by the caster
            AnimationGroup animationGroup = Model.AnimationGroups.Get(finishedAnimation.Name);
            // Only animations the model knows are handled. Any such completion marks the running
            // skill as finished, SequentialAuto groups blend in again, Stopping groups are left as
            // they are, and other non-Sequential groups are deactivated.
            if (animationGroup != null)
            {
                SkillSystem.SkillRunning = false;

                // If not, animation played by caster, stop that animation on the caster
                if (animationGroup.PlayType != AnimationPlayType.Sequential)
                {
                    // is necessary because we cant control attack and movement animations when using sequential mode
                    if (animationGroup.PlayType == AnimationPlayType.SequentialAuto)
                        Model.BlendAnimation(animationGroup.Name, true);
                    else if (animationGroup.PlayType != AnimationPlayType.Stopping)
                        animationGroup.isActive = false;
                }
            }
        }

        public virtual void SkillAnimationFinished(ActiveSkill skill)
        {
            // The skill counts as finished even when the animation is not stopped below.
            SkillSystem.SkillRunning = false;

            // If not, animation played by caster, stop that animation on the caster
            if (Model != null && Model.ActiveAnimationGroup != null && skill.AnimationName.Length > 0)
            {
                // The animation is only stopped for a living unit in an unfinished level that is
                // not charging; a charging unit keeps its pose.
                if (!IsDead && ParentLevel != null && !ParentLevel.LevelWon && !SkillSystem.IsCharging)
                {
                    AnimationGroup animationGroup = Model.AnimationGroups.Get(skill.AnimationName);

                    if (this is BasePlayer)
                        (this as BasePlayer).HideSlash();

                    // A model without the skill's animation (as blank art is) has none to stop.
                    if (animationGroup != null)
                        animationGroup.isActive = false;
                }
            }
        }

        public virtual void SkillFinished(ActiveSkill skill)
        {
        }

        /// <summary>
        /// Adds the buff to this unit.
        /// </summary>
        /// <param name="buff">The buff to be added</param>
        public void AddBuff(AttributeModifier buff)
        {
            // try to only add buff if ignore buffs
            if (!IgnoreBuffs)
                addBuffsList.Add(buff);
        }

        /// <summary>
        /// Removes the buff from this unit.
        /// </summary>
        /// <param name="buff">The buff which should be removed.</param>
        public void RemoveBuff(AttributeModifier buff)
        {
            // Queued for the next buff pass; the buff stays active until then. Unlike AddBuff,
            // this ignores IgnoreBuffs, so queued removals still go through.
            removeBuffsList.Add(buff);
        }

        /// <summary>
        /// Retrieves all data entries that need preloading for this object to prevent loading overhead on runtime!
        /// </summary>
        public override void GetPreloadData(PreloadData data)
        {
            // Collects effects, materials, sounds and animations up front so they are not loaded
            // during play. Empty sound names are passed on as they are.
            base.GetPreloadData(data);

            if (hitEffectName != "")
                data.AddEffect(hitEffectName, 1);
            if (killEffectName != "")
                data.AddEffect(killEffectName, 1);

            data.AddMaterial(ShadowMaterialName);
            SkillSystem.GetPreloadData(data);
            if(AttackEffectName != "")
                data.AddEffect(AttackEffectName, 1);
            if (GuardianSpirit != null)
                GuardianSpirit.GetPreloadData(data);
            data.AddSound(StunnedSoundName);
            data.AddSound(StunnedEndSoundName);
            data.AddSound(chargeSoundName);
            data.AddSound(spawnSoundName);
            data.AddSound(dieSoundName);
            data.AddSound(AttackSoundName);
            data.AddSound(HitSoundName);
            data.AddSound(healingSoundName);

            if(BloodSoundNames != null)
                for (int i = 0; i < BloodSoundNames.Length; i++)
                    data.AddSound(BloodSoundNames[i]);

            data.AddAnimations(animationMetaNames);

            //add common effects
            data.AddEffect("CratePotion", 3);
            // Crate effects are preloaded for every unit, 3 each, since any unit's death may drop
            // a chest.
            data.AddEffect("CrateSoul", 3);
            data.AddEffect("CrateXP", 3);
            data.AddEffect("CrateGold", 3);
            data.AddEffect("CrateGoldExtra", 3);
            data.AddEffect("CrateItem", 3);
            data.AddEffect("LifeStealHealEffectName", 3);
        }
        #endregion

        public virtual void UpdateValuesByLevel()
        {
            // Enemy and player damage scale with level; StatMultiplier adds one third of its
            // bonus, so 2.0 gives x1.33. KillXP becomes BaseKillXP * (2^(0.12 * Level) + 0.2 *
            // Level): at level 10, about 4.3 times, so 10 gives 42.
            Damage = UnitHelper.GetValueForLevel(BaseDamage, Level, IsEnemy, true) * (1.0f + (StatMultiplier - 1.0f) * 0.33f);

            // Non-player units get level-scaled health times StatMultiplier and are fully healed.
            // Player health is left alone here.
            if (!(this is BasePlayer))//base player is scaled individually to fit KillPlayerDamage()
            {
                MaxHealth = UnitHelper.GetValueForLevel(BaseHealth, Level, IsEnemy, false) * StatMultiplier;
                Health = MaxHealth;
            }

            // Energy scales like health for all units and is refilled; the spirit is refilled too.
            MaxEnergy = UnitHelper.GetValueForLevel(BaseEnergy, Level, IsEnemy, false) * StatMultiplier;
            Energy = MaxEnergy;

            if(GuardianSpirit != null)
                GuardianSpirit.IncreaseEnergy(GuardianSpirit.MaxEnergy);

            //scale xp down for spammers because the grind is lame
            KillXP = (long)(BaseKillXP * (Math.Pow(2, Level * 0.12) + Level * 0.2));

            // Enemy buffs, both queued and active, take the unit's level, so their strength
            // follows the enemy's level.
            if (IsEnemy)
            {
                foreach(AttributeModifier buff in addBuffsList)
                {
                    BaseBuff baseBuff = buff as BaseBuff;
                    if (baseBuff != null)
                        baseBuff.SetLevel(Level);
                }

                foreach(AttributeModifier buff in ActiveBuffs)
                {
                    BaseBuff baseBuff = buff as BaseBuff;
                    if (baseBuff != null)
                        baseBuff.SetLevel(Level);
                }
            }
        }

        /// <summary>
        /// Selects the nearest visible enemy in front of the unit, within the range and the cone
        /// (in degrees) around its direction, as AutoAimTarget; monsters go before players.
        /// </summary>
        public void AutoEnemySelection(float selectionRange, float selectionCone)
        {
            // Cleared first, so it stays null when no level or no candidate is found.
            AutoAimTarget = null;

            if (ParentLevel != null)
            {
                // Facing angle, used to measure how far off the aim line each candidate is.
                float ownAngle = AngleHelper.AngleFromDirection(Direction);

                BaseUnit nearestUnit = null;
                float nearestDistance = 0.0f;

                ParentLevel.ForEachEntity2D((BaseEntity entity) =>
                {
                    // Try Cast to BaseUnit
                    BaseUnit otherUnit = entity as BaseUnit;

                    // Skip Null Entries and own Team
                    if (otherUnit == null)
                    {
                        // Returning true keeps the enumeration going; only other-team, non-neutral
                        // units are considered.
                        return true;
                    }
                    else if (otherUnit.Team == Team || otherUnit.Team == UnitTeam.Neutral)
                    {
                        return true;
                    }

                    // Skip invisible units
                    if (!otherUnit.IsDead && !otherUnit.BuffProperties.Invisible &&
                        CollisionHelper.InsideUnlimitedSlice(Position, Direction, selectionCone, otherUnit.Position))
                    {
                        // Update Position
                        Vector directionToTarget = Position - otherUnit.Position;
                        // Points from the candidate to this unit, so it lines up with ownAngle +
                        // 180 when the candidate is dead ahead.
                        directionToTarget.Normalize();
                        float angle = AngleHelper.AngleFromDirection(directionToTarget);

                        // Calculate Distance
                        float dist = (Vector.Distance(otherUnit.Position, Position) * 0.8f) +
                            (MathHelper.Abs(AngleHelper.DeltaBetweenAngles(ownAngle + 180.0f, angle)) * 0.2f);

                        // It is preferrably to select monsters before other players
                        if (otherUnit is BasePlayer)
                        {
                            // Halving a BasePlayer's score makes player units win over monsters at
                            // equal distance and angle.
                            dist *= 0.5f;
                        }

                        // Update nearest Unit
                        if (nearestUnit == null || dist < nearestDistance)
                        {
                            // The lowest score wins: 80 percent distance plus 20 percent angle
                            // offset in degrees. A unit 5 away and 10 degrees off scores 4 + 2 =
                            // 6.
                            nearestDistance = dist;
                            nearestUnit = otherUnit;
                        }
                    }

                    return true;
                }, Position, selectionRange);

                // Returns the best candidate inside the range and cone, or null.
                AutoAimTarget = nearestUnit;
            }
        }

        /// <summary>
        /// Sets the level of the unit and updates its values for it.
        /// </summary>
        public void UpdateValuesByLevel(int level)
        {
            // Sets Level directly, bypassing CalculateLevel, and then rescales all stats for it.
            Level = level;
            UpdateValuesByLevel();
        }

        /// <summary>
        /// Makes a dead unit that was taken out of its level ready to be spawned again, as the
        /// survival waves reuse their units: full health, no buffs, no aggro and no target.
        /// </summary>
        public virtual void PrepareRedeployment()
        {
            // Brings the unit back to life without Revive, so no Idle animation, state machine
            // reset or quest event happens here.
            deadTime = 0;
            IsActive = true;
            IsSolid = true;
            CastToGround = true;
            addBuffsList.Clear();
            removeBuffsList.Clear();
            ActiveBuffs.Clear();
            tempAggroList.Clear();
            aggroList.Clear();
            TargetUnit = null;
            SkillSystem.Reset();
            // Health is refilled to the buffed MaxHealth after buffs are cleared; the next buff
            // pass recomputes the bonus.
            Health = MaxHealth;
        }

        public virtual void PickTarget()
        {
            // Use closest enemy that is not dead
            if (TargetUnit == null)
                TargetUnit = UnitHelper.GetRandomEnemy(this);
            else if (TargetUnit.IsDead)
                TargetUnit = UnitHelper.GetRandomEnemy(this);
        }

        public virtual bool PickNextSkill(float skillRangeMultiplier, out float maxSkillRange)
        {
            // With no target there is nothing to range-check, so the method returns false with
            // NextSkill null.
            maxSkillRange = 0;
            NextSkill = null;

            if (TargetUnit == null)
                return false;

            // distance to target
            float distance = Vector.Distance(Position, TargetUnit.Position);

            // Try casting selected skill or else best skill in range
            NextSkill = SkillSystem.SelectedSkill;

            // While charging, NextSkill stays the selected skill and the method returns false.
            if (!SkillSystem.IsCharging)
                for (int i = SkillSystem.Skills.Length - 1; i >= 0; i--) {
                    if (SkillSystem.Skills[i] != null && SkillSystem.Skills[i].CanActivate) {
                        // Skills are checked from the last slot down; the first ready skill whose
                        // casting plus area range, times the multiplier, exceeds the distance is
                        // chosen.
                        float maxRange = (SkillSystem.Skills[i].CastingRange + SkillSystem.Skills[i].AoERange) *
                                skillRangeMultiplier;

                        // Only covers the skills checked before the choice, so it is the largest
                        // range seen, not of all skills.
                        maxSkillRange = MathHelper.Max(maxSkillRange, maxRange);

                        if (distance < maxRange) {
                            NextSkill = SkillSystem.Skills[i];
                            return true;
                        }
                    }
                }
            return false;
        }

        // a bit confusing, because I'm knowing that aggro is meant to depend on
        // threat
        public void SetAggro(BaseUnit unit, float aggro)
        {
            // Aggro is never kept on self, on null (logged) or on team mates.
            if (unit == this)
                return;

            // This happens sometimes when timers are spooky or whatever
            // case: boss throws tornado and next tick is already dead
            if (unit == null)
            {
                Log.Warning("SetAggro called with unit==null! Check your code!");
                return;
            }

            if (unit.Team == Team)
                return;

            // An existing entry is overwritten with the new value; otherwise a new entry is
            // appended.
            for (int i = 0; i < aggroList.Count; i++)
            {
                UnitAggro curAggro = aggroList[i];
                if (curAggro.Unit == unit)
                {
                    curAggro.Aggro = aggro;
                    return;
                }
            }

            aggroList.Add(new UnitAggro(unit, aggro));
        }

        public void AddAggro(BaseUnit unit, float aggro)
        {
            if (unit == this)
                return;

            // This happens sometimes when timers are spooky or whatever
            // case: boss throws tornado and next tick is already dead
            if (unit == null)
            {
                Log.Warning("AddAggro called with unit==null! Check your code!");
                return;
            }

            if (unit.Team == Team)
                return;

            for (int i = 0; i < aggroList.Count; i++) 
            {
                UnitAggro curAggro = aggroList[i];
                if (curAggro.Unit == unit) 
                {
                    // Adds to an existing entry's value, unlike SetAggro, which replaces it.
                    curAggro.Aggro += aggro;
                    return;
                }
            }

            aggroList.Add(new UnitAggro(unit, aggro));
        }

        private void ProcessAggro()
        {
            // Invisible targets are dropped before the aggro entries are read.
            if (TargetUnit != null && TargetUnit.BuffProperties.Invisible)
                TargetUnit = null;

            tempAggroList.Clear();
            for (int i = 0; i < aggroList.Count; i++)
            {
                UnitAggro curAggro = aggroList[i];
                // Aggro decays by 1 per second, so an entry added with 3 lasts 3 seconds without
                // refresh.
                curAggro.Aggro -= (float)Time.Delta * 1f;
                // Empty or dead entries are removed; i-- keeps the loop from skipping the entry
                // that slides into this index.
                if (curAggro.Aggro <= 0 || curAggro.Unit.IsDead)
                    aggroList.RemoveAt(i--);
                else
                {
                    // Collects every entry tied for the highest aggro: a higher one replaces the
                    // list, and an equal one joins it.
                    if (tempAggroList.Count <= 0)
                        tempAggroList.Add(curAggro);
                    else
                    {
                        if (tempAggroList[0].Aggro == curAggro.Aggro)
                            tempAggroList.Add(curAggro);
                        else if (tempAggroList[0].Aggro < curAggro.Aggro)
                        {
                            tempAggroList.Clear();
                            tempAggroList.Add(curAggro);
                        }
                    }
                }
            }

            if (tempAggroList.Count > 0)
            {
                // If the current target is among the top entries it is kept, so equal aggro does
                // not make the unit switch.
                for (int i = 0; i < tempAggroList.Count; i++)
                {
                    UnitAggro curAggro = tempAggroList[i];
                    if (curAggro.Unit == TargetUnit)
                        return;
                }

                if (!ImmuneToAggro)
                {
                    // Otherwise a random top entry becomes the target, unless the unit is immune.
                    // An invisible choice leaves no target.
                    BaseUnit newTarget = tempAggroList[RandomHelper.RandomInt(tempAggroList.Count)].Unit;
                    TargetUnit = newTarget.BuffProperties.Invisible ? null : newTarget;
                }
            }
        }

        #region INetworkData implementation

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            // Full mode adds the setup fields. The order of writes here must match the reads in
            // ReadFromStream exactly.
            base.WriteToStream(writer, mode);

            if (mode == ReadWriteMode.Full)
            {
                writer.Write(AutoResurrect);
                writer.Write((int)BaseLevel);
                writer.Write((int)Team);
                writer.Write(StatMultiplier);

                // Spirit and death action go as lists of zero or one, so the reader can tell
                // whether one exists.
                IList<GuardianSpirit> guardianSpirits = new List<GuardianSpirit>();
                if (GuardianSpirit != null)
                    guardianSpirits.Add(GuardianSpirit);
                ObjectHelper.ListToStream(writer, mode, guardianSpirits);

                IList<TriggerAction> deathActions = new List<TriggerAction>();
                if (DeathAction != null)
                    deathActions.Add(DeathAction);
                ObjectHelper.ListToStream(writer, mode, deathActions);

                // All skills are written; the reader puts each into the slot given by its Type.
                IList<ActiveSkill> skillList = new List<ActiveSkill>();
                SkillSystem.ForEachSkill(delegate(ActiveSkill skill)
                {
                    skillList.Add(skill);
                    return true;
                });
                ObjectHelper.ListToStream(writer, mode, skillList);
            }

            // Health and both inputs are sent in every mode, so other players see the current
            // state and controls.
            writer.Write((float)Health);
            MovementData.Save(writer);
            AttackData.Save(writer);
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            // Reads in the same order as WriteToStream writes.
            base.ReadFromStream(reader, mode);

            if (mode == ReadWriteMode.Full)
            {
                AutoResurrect = reader.ReadBoolean();
                BaseLevel = reader.ReadInt32();
                Team = (UnitTeam)reader.ReadInt32();
                StatMultiplier = reader.ReadSingle();

                // A received spirit is reattached to this unit as its parent.
                IList<GuardianSpirit> guardianSpirits = ObjectHelper.ListFromStream<GuardianSpirit>(reader, mode);
                if (guardianSpirits.Count > 0)
                {
                    this.GuardianSpirit = guardianSpirits[0];
                    this.GuardianSpirit.SetParentUnit(this);
                }

                IList<TriggerAction> deathActions = ObjectHelper.ListFromStream<TriggerAction>(reader, mode);
                if (deathActions.Count > 0)
                    DeathAction = deathActions[0];

                IList<ActiveSkill> skillList = ObjectHelper.ListFromStream<ActiveSkill>(reader, mode);
                foreach (ActiveSkill skill in skillList)
                {
                    // Each received skill replaces the one in its Type slot and takes this unit as
                    // caster.
                    SkillSystem.Skills[(int)skill.Type] = skill;
                    SkillSystem.Skills[(int)skill.Type].SetCaster(this);
                }
            }

            // Health is overwritten by the sender's value even on a dead unit, without going
            // through OnDeath or Revive.
            Health = reader.ReadSingle();
            MovementData = ControllerData.LoadProperty(reader);
            AttackData = ControllerData.LoadProperty(reader);
        }

        /// <summary>
        /// Indicates whether the unit revives automatically after death.
        /// </summary>
        [Browsable(true)]
        [Category("TrainingDoll")]
        [Description("The training doll cannot die.")]
        public bool AutoResurrect
        {
            // Tick revives such units 3 seconds after death, and Revive then skips the quest
            // event.
            get;
            set;
        }

        [Browsable(false)]
        public bool IsBossUnit
        {
            // Bosses always drop a chest on death, sink after 10 seconds instead of 4.5, and give
            // no essence.
            get;
            protected set;
        }

        [Browsable(true)]
        [Category("Unit")]
        [Description("HP and Damage multiplier. Used for elite enemies. Typical values are 1.0, 1.5 and 2.0")]
        public float StatMultiplier
        {
            // Multiplies non-player health, energy and kill experience fully, and damage by one
            // third of its excess. Above 1.3 it also raises the drop chances in OnDeathDirect.
            get;
            set;
        }

        [Browsable(false)]
        public Vector DefaultScale
        {
            get;
            set;
        }

        public WeaponItem WeaponItem
        {
            get
            {
                // The weapon sits in slot 0; any other item type there yields null.
                return Items != null? Items[0] as WeaponItem: null;
            }
        }

        public Item[] Items
        {
            // Equipment slots indexed by EquipmentType; set by subclasses. Many methods here read
            // it without a null check.
            get;
            protected set;
        }

        [Browsable(false)]
        public UnitRace Race
        {
            get;
            set;
        }

        [Browsable(true)]
        [Category("Unit")]
        [Description("Team of unit. Units will attack units of other teams. Will be set by game logic if left at Undecided.")]
        public UnitTeam Team
        {
            // Units of the same team skip aggro and auto-aim, and their damage is scaled by
            // FriendlyFireFactor. Neutral units are also skipped by auto-aim.
            get;
            set;
        }

        [Browsable(false)]
        public UnitArmor ArmorType
        {
            get;
            set;
        }

        #endregion

        #region Animations
        public string[] animationMetaNames
        {
            // Animation meta names loaded into the model; XML, gameplay defaults and the equipped
            // skin each replace the whole array.
            get;
            protected set;
        }
        #endregion

        #region Skins
        /// <summary>
        /// Name of the effect shown when lifesteal heals in Tick.
        /// </summary>
        public string LifeStealHealEffectName { get; set; }

        /// <summary>
        /// Forces the Walk animation for movement at any speed.
        /// </summary>
        public bool DisableRunAnimation { get; set; }

        BaseSkin equippedSkin;
        public BaseSkin EquippedSkin
        {
            get
            {
                return equippedSkin;
            }
            set
            {
                // The skin supplies animations and mesh. The hand bone index is reset to -1, so
                // the weapon matrix step in Tick is skipped until a new index is set. Pets also
                // take the skin's scale at once; chests only store it as default scale.
                equippedSkin = value;

                //update our animationMeta to fit the skin
                animationMetaNames = equippedSkin.AnimationMetaNames;
                this.MeshName = equippedSkin.MeshName;
                handBoneId = -1;
                if (this is BasePet)
                {
                    this.DefaultScale = this.Scale = (Vector.One * equippedSkin.Scale);
                }
                if (this is Chest)
                {
                    this.DefaultScale = Vector.One * equippedSkin.Scale;
                }
            }
        }
        #endregion

        [Browsable(false)]
        public string StunnedSoundName { get; protected set; }
        [Browsable(false)]
        public string StunnedEndSoundName { get; protected set; }
    }
}
