using System;
using System.ComponentModel;
using System.Globalization;
using BralaVan;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.AI;
using Soulcraft.Controller;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;
using Soulcraft.Quests;
using Soulcraft.Quests.Events;

namespace Soulcraft.Skills
{
	/// <summary>
	/// Base class for one active Skill.
	/// </summary>
	public abstract class ActiveSkill : BaseSkill
	{
        #region Save Constants
        private const string BaseDamageProperty = "BaseDamage";
		private const string SelfDamageProperty = "SelfDamage";
		private const string CastingRangeProperty = "CastingRange";
		private const string AoERangeProperty = "AoERange";
		private const string BaseEnergyCostProperty = "BaseEnergyCost";
		private const string DurationProperty = "Duration";
		private const string CooldownProperty = "Cooldown";
		private const string EffectNameProperty = "EffectName";
		private const string ProjectileSpeedProperty = "ProjectileSpeedProperty";
		private const string ChargeTimeProperty = "ChargeTime";
		private const string ChargeMoveSpeedFactorProperty = "ChargeMoveSpeedFactor";
		private const string ChargeAngleProperty = "ChargeAngle";
		private const string CastingMoveSpeedFactorProperty = "CastingMoveSpeedFactor";
		private const string AnimationDurationProperty = "AnimationDuration";
		private const string CastingDelayProperty = "CastingDelay";
        private const string SoundActivateNameProperty = "SoundActivateName";
        private const string SoundHitNameProperty = "SoundHitName";
        private const string SoundActiveNameProperty = "SoundActiveName";
        private const string SoundDeactivatenameProperty = "SoundDeactivateName";
        private const string DamageFactorFortifiedProperty = "DamageFactorFortified";
        private const string SoulPriceMultiplierProperty = "SoulPriceMultiplier";
        private const string EffectDelayProperty = "EffectDelay";
        private const string CastingTurnSpeedFactorProperty = "CastingTurnSpeedFactor";
        private const string HideChargeMaterialProperty = "HideChargeMaterial";
        private const string UseAutoAimProperty = "UseAutoAim";
        private const string AnimationSpeedProperty = "AnimationSpeed";
        private const string InterruptActiveProperty = "InterruptActive";
        private const string InterruptChargeProperty = "InterruptCharge";
        private const string InterruptMovementProperty = "InterruptMovement";
        private const string DamageDelayProperty = "DamageDelay";
        private const string EffectRangeProperty = "EffectRange";
        #endregion

        private const float DefaultKeepActiveTime = 0.25f;

		#region Fields

        /// <summary>
        /// Cooldown of this skill.
        /// </summary>
        protected float cooldown;

	    public string SlashEffectMeshName;
	    public Material3DColored SlashMaterial;
	    public Model SlashModel;

        /// <summary>
        /// Stores the armor modifiers for this skill.
        /// </summary>
        private ArmorModifiers armorModifiers;

        /// <summary>
        /// Determines the soul price multiplier of this skill.
        /// </summary>
        private float soulPriceMultiplier;

        /// <summary>
        /// Determines if we should lock the rotation of our caster while this skill is active
        /// </summary>
        private bool lockCasterRotationWhileActive;

        /// <summary>
        /// Determines if we should execute this skill. Set to true in child classes to execute skill logic.
        /// </summary>
        protected bool executeCast;

        /// <summary>
        /// Position where player clicked to cast this skill.
        /// </summary>
        private Vector castingPosition;

        /// <summary>
        /// Target to autoaim for, or <c>null</c> if there's none.
        /// </summary>
        private BaseUnit autoAimTarget;

        protected bool forceFindTarget;

        /// <summary>
        /// Timer required for holdable skills to remain active.
        /// </summary>
        protected float keepActiveTimer;

        protected float elapsedActiveTime;

	    #endregion Fields

		#region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this skill is holdable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this skill is holdable; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsHoldable
        {
            get { return false; }
        }

        /// <summary>
        /// Gets whether this skill needs charging.
        /// </summary>
        [Browsable(false)]
        public bool NeedsCharge
        {
            get { return ChargeTime > 0; }
        }

        /// <summary>
        /// Gets or sets the charge time.
        /// </summary>
        /// <value>
        /// The charge time.
        /// </value>
        [Browsable(true)]
        [Category("Casting")]
        [Description("Time in seconds how long this skill needs to charge")]
        public float ChargeTime { get; set; }

        /// <summary>
        /// Gets or sets the charge angle. This determines which charge animation to use.
        /// <list type="bullet">
        /// <item>
        /// <description>0: Line Animation</description>
        /// </item>
        /// <item>
        /// <description>45: 45 Cone Animation</description>
        /// </item>
        /// <item>
        /// <description>90: 90 Cone Animation</description>
        /// </item>
        /// <item>
        /// <description>360: Circle Animation</description>
        /// </item>
        /// </list>
        /// </summary>
        /// <value>
        /// The charge angle.
        /// </value>
        [Browsable(true)]
        [Category("Casting")]
        [Description("Determines which charge animation to use. 0 = line, 45 = 45cone, 90 = 90cone, 360 = circle")]
        public float ChargeAngle { get; set; }

        /// <summary>
        /// Gets the charge material.
        /// </summary>
        /// <value>
        /// The charge material.
        /// </value>
        [Browsable(false)]
        public ChargeMaterial ChargeMaterial { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether this skill has a charge material when the skill activates
        /// </summary>
        /// <value>
        /// <c>true</c> if this skill should not have a charge material when activated; otherwise, <c>false</c>.
        /// </value>
        [Browsable(true)]
        [Category("Casting")]
        [Description("Set this to true if this skill should not have a charge material when activated")]
        public bool HideChargeMaterial { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use auto aim.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use auto aim]; otherwise, <c>false</c>.
        /// </value>
        [Browsable(true)]
        [Category("Casting")]
        [Description("Set this to true if this skill should use auto aim")]
        public virtual bool UseAutoAim { get; set; }

        /// <summary>
        /// Gets or sets the movement speed factor while this skill is charging.
        /// </summary>
        /// <value>
        /// The charge move speed factor.
        /// </value>
        [Browsable(true)]
        [Category("Casting")]
        [Description("Multiplier to MoveSpeed while charging (1 = no change, 0 = no movement while charging)")]
        public float ChargeMoveSpeedFactor { get; set; }

        /// <summary>
        /// Gets or sets the casting move speed factor.
        /// </summary>
        /// <value>
        /// The casting move speed factor.
        /// </value>
        [Browsable(true)]
        [Category("Casting")]
        [Description("Multiplier to MoveSpeed while the skill is active (1 = no change, 0 = no movement while active skill)")]
        public virtual float CastingMoveSpeedFactor { get; set; }

        /// <summary>
        /// Gets or sets the turn speed factor of the caster when the skill is active.
        /// </summary>
        /// <value>
        /// The turn speed factor while this skill is active.
        /// </value>
        [Browsable(true)]
        [Category("Casting")]
        [Description("Turn speed factor for this unit while the skill is active.Will be multiplied with the default turn speed")]
        public float CastingTurnSpeedFactor { get; set; }

        /// <summary>
        /// Gets the delay to wait before showing the effect on the animation.
        /// </summary>
        /// <value>
        /// The effect delay.
        /// </value>
        [Browsable(true)]
        [Category("Casting")]
        [Description("Delay between starting the animation and firing the effect.")]
        public float EffectDelay { get; set; }

        /// <summary>
        /// Gets the remaining effect delay.
        /// </summary>
        /// <value>
        /// The remaining effect delay.
        /// </value>
        [Browsable(false)]
        public float RemainingEffectDelay { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance can activate.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can activate; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false)]
        public override bool CanActivate
        {
            // Caster must be checked for null before Energy is read. EnergyCost itself handles a
            // null Caster by using level 1 and a multiplier of 1.
            get { return Enabled && Caster != null && RemainingCooldown <= 0 && EnergyCost <= Caster.Energy; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this skill is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false)]
        public bool Enabled { get; set; }

        /// <summary>
        /// The damage that this skill does.
        /// </summary>
        /// <value>The damage.</value>
        [Browsable(false)]
        public virtual float Damage
        {
            // This dereferences Caster without a null check, so it needs a caster to be set.
            get { return BaseDamage * Caster.BuffProperties.MagicDamage; }
        }

        [Browsable(true)]
        [Category("Damage")]
        [Description("Damage done with level 1")]
        public float BaseDamage { get; set; }

        /// <summary>
        /// The speed that this skill's projectile should move with (if any)
        /// </summary>
        /// <value>The projectile speed.</value>
        [Browsable(true)]
        [Category("Speed")]
        [Description("The speed of the projectile this skill shoots (if any)")]
        public float ProjectileSpeed { get; set; }

        /// <summary>
        /// Should this skill damage caster?
        /// </summary>
        /// <value><c>true</c> if [self damage]; otherwise, <c>false</c>.</value>
        [Browsable(true)]
        [Category("Damage")]
        [Description("If skill damages caster")]
        public bool SelfDamage { get; set; }

        /// <summary>
        /// The casting range of this skill
        /// </summary>
        /// <value>The casting range.</value>
        [Browsable(true)]
        [Category("Casting")]
        [Description("Range of skill in meters. Note: Currently this is mostly overwritten to caster.AttackRange")]
        public float CastingRange { get; set; }

        public virtual float ChargeSize
        {
            get
            {
                return AoERange;
            }
        }

        /// <summary>
        /// The AoE range of this skill
        /// </summary>
        public float AoERange { get; set; }

        /// <summary>
        /// Energy that this skill takes when active
        /// </summary>
        [Browsable(false)]
        public float EnergyCost
        {
            get
            {
                // The cost is scaled by the caster's level and enemy flag, then multiplied by the
                // buff reduction. Without a caster it is simply BaseEnergyCost at level 1.
                float cost = UnitHelper.GetValueForLevel(BaseEnergyCost, Caster == null ? 1 : Caster.Level,
                    Caster!=null && Caster.IsEnemy, false);

                float reduction = Caster == null ? 1 : Caster.BuffProperties.GetEnergyCostReductionMultiplier();

                return cost*reduction;
            }
        }

        /// <summary>
        /// Gets or sets the base energy cost.
        /// </summary>
        /// <value>
        /// The base energy cost.
        /// </value>
        [Browsable(true)]
        [Category("Casting")]
        [Description("How much energy this skill takes to cast at level 1")]
        public float BaseEnergyCost { get; set; }

        /// <summary>
        /// How long this skill lasts in total, after this seconds skill will deactivate
        /// </summary>
        /// <value>The duration.</value>
        [Browsable(true)]
        [Category("Casting")]
        [Description("How this skill remains active")]
        public virtual float Duration { get; set; }

        /// <summary>
        /// How long this skill still remains active
        /// </summary>
        /// <value>The remaining duration.</value>
        [Browsable(false)]
        public float RemainingDuration { get; private set; }

        /// <summary>
        /// How long this skill needs to cooldown when it gets deactivated
        /// </summary>
        /// <value>The cooldown.</value>
        [Browsable(true)]
        [Category("Casting")]
        [Description("How long it takes before this skill may be used again")]
        public virtual float Cooldown
        {
            get
            {
                var reduction = Caster == null ? 1 : Caster.BuffProperties.GetCooldownReductionMultiplier();
                // The stored value is the unmodified cooldown, and the getter applies the caster's
                // buff reduction. Example: cooldown 10 with a multiplier of 0.8 returns 8.
                return cooldown*reduction;
            }
            set { cooldown = value; }
        }

        /// <summary>
        /// Gets the remaining cooldown.
        /// </summary>
        /// <value>The remaining cooldown.</value>
        [Browsable(false)]
        public float RemainingCooldown { get; protected set; }

        /// <summary>
        /// Name of effect that is spawned when skill is active
        /// </summary>
        /// <value>The name of the effect.</value>
        [Browsable(true)]
        [Category("Effect")]
        [Description("Name of effect used.")]
        public string EffectName { get; set; }

        /// <summary>
        /// Name of animation which is played when skill is selected
        /// </summary>
        /// <value>The name of the two hand animation.</value>
        [Browsable(false)]
        public virtual string AnimationName { get; protected set; }

        /// <summary>
        /// Gets how long the animation takes. Also determines when we may use another skill again
        /// </summary>
        /// <value>The animation duration.</value>
        [Browsable(true)]
        [Category("Casting")]
        [Description("How long the animation takes. Also determines when we may use another skill again")]
        public virtual float AnimationDuration { get; set; }

        /// <summary>
        /// Animation speed for this skill
        /// </summary>
        [Browsable(true)]
        [Category("Casting")]
        [Description("Animation speed for this skill")]
        public virtual float AnimationSpeed { get; set; }

        /// <summary>
        /// Delay of when the skill actually does something (makes damage/fires projectile)
        /// </summary>
        /// <value>The casting delay.</value>
        [Browsable(true)]
        [Category("General")]
        [Description("Delay of the skill to make damage/fire projectile")]
        public float CastingDelay { get; set; }

        /// <summary>
        /// Gets the remaining casting delay.
        /// </summary>
        /// <value>The remaining casting delay.</value>
        [Browsable(false)]
        public float RemainingCastingDelay { get; private set; }

        /// <summary>
        /// Remaining time of the animation
        /// </summary>
        /// <value>The remaining animation duration.</value>
        [Browsable(false)]
        public float RemainingAnimationDuration { get; private set; }

        /// <summary>
        /// Distance to target when this skill has cast. Can be used to determine how close an enemy is.
        /// </summary>
        /// <value>The casting distance to target.</value>
        [Browsable(false)]
        public float CastingDistanceToTarget { get; protected set; }

        /// <summary>
        /// Name of the sound that should be played when this skill was activated
        /// </summary>
        /// <value>The name of the sound activate.</value>
        [Browsable(false)]
        public virtual string SoundActivateName { get; protected set; }

        /// <summary>
        /// Name of the sound played when the skill hits something
        /// </summary>
        /// <value>The name of the sound hit.</value>
        [Browsable(false)]
        public string SoundHitName { get; protected set; }

        /// <summary>
        /// Name of the sound that should be played while this skill is active
        /// </summary>
        /// <value>The name of the sound active.</value>
        [Browsable(false)]
        public string SoundActiveName { get; protected set; }

        /// <summary>
        /// Name of the sound that should be played when this skill is deactivated
        /// </summary>
        /// <value>The name of the sound deactivate.</value>
        [Browsable(false)]
        public string SoundDeactivateName { get; protected set; }

        /// <summary>
        /// Should we play the activation sound only when the delay is finished?
        /// </summary>
        /// <value><c>true</c> if [play activate sound on finished delay]; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool PlayActivateSoundOnFinishedDelay { get; protected set; }

        /// <summary>
        /// Damage factor against fortified armor
        /// </summary>
        [Browsable(true)]
        [Category("Damage")]
        [Description("Damage factor against fortified armor")]
        public float DamageFactorFortified { get; set; }

        public ArmorModifiers ArmorModifiers
        {
            get
            {
                if (armorModifiers == null)
                {
                    armorModifiers = new ArmorModifiers(DamageFactorFortified);
                }
                return armorModifiers;
            }
        }

        public float SoulPriceMultiplier
        {
            get { return soulPriceMultiplier; }
            set { soulPriceMultiplier = value; }
        }

        public bool LockCasterRotationWhileActive
        {
            get { return lockCasterRotationWhileActive; }
            set { lockCasterRotationWhileActive = value; }
        }

        public virtual float MovementSpeed { get; set; }
        public virtual float DashDuration { get; set; }

        public virtual bool AllowMovement
        {
            get { return true; }
        }

        public virtual bool InterruptActive { get; set; }
        public virtual InterruptChargeType InterruptCharge { get; set; }
        public virtual bool InterruptMovement { get; set; }

        [Browsable(false)]
        public SkillAIInfo SkillAIInfo { get; set; }

        /// <summary>
        /// Returns true when using auto aim.
        /// </summary>
        /// <value><c>true</c> if this instance uses aim; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool IsAutoAim { get; protected set; }

        #endregion Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveSkill"/> class.
        /// </summary>
        /// <param name="idType">Type of the id.</param>
        /// <param name="setName">Name of the set.</param>
        /// <param name="setCaster">The set caster.</param>
        /// <param name="type">The type.</param>
        /// <param name="playerType">Type of the player.</param>
        public ActiveSkill(TrackingType idType, string setName, ICaster setCaster, EquipmentType type, UnitRace playerType)
            : base((int)idType, setName, setCaster, type, playerType)
		{
			// init some things
			ChargeAngle = 0f;
			ChargeMoveSpeedFactor = 1f;
			ChargeTime = 0f;
			CastingMoveSpeedFactor = 1f;
			SelfDamage = false;
            LockCasterRotationWhileActive = false;
			CastingRange = 0;
            AoERange = 0f;
			BaseEnergyCost = 0;
			Duration = 0;
			Cooldown = 0;
            // Cooldown is 0 at this point, so the skill starts with no remaining cooldown.
            RemainingCooldown = Cooldown;
			ProjectileSpeed = 0;
			EffectName = "";
			AnimationName = "";
			CastingDelay = 0;
			executeCast = false;
            HideChargeMaterial = false;
			AnimationDuration = 1f;
			CastingDistanceToTarget = 0;
			SoundActivateName = "";
            SoundHitName = "";
            SoundActiveName = "";
            SoundDeactivateName = "";
            PlayActivateSoundOnFinishedDelay = false;
            DamageFactorFortified = 1;
            Enabled = true;
            SoulPriceMultiplier = 1f;
		    SlashEffectMeshName = "";
            InterruptCharge = InterruptChargeType.None;
            InterruptActive = false;
            InterruptMovement = false;
            IsAutoAim = false;
            SkillAIInfo = new SkillAIInfo();
            UseAutoAim = false;
            EffectDelay = 0;
            CastingTurnSpeedFactor = 1;
            AnimationSpeed = 1;
            // Set default values from GameplayValues
            var defaultValues = GameplayValues.GetDefaultValueObject(GetType().Name) as ActiveSkill;
		    if (defaultValues != null)
		    {
		        BaseDamage = defaultValues.BaseDamage;
		        SelfDamage = defaultValues.SelfDamage;
		        CastingRange = defaultValues.CastingRange;
		        BaseEnergyCost = defaultValues.BaseEnergyCost;
		        Duration = defaultValues.Duration;
		        AoERange = defaultValues.AoERange;
		        CastingDelay = defaultValues.CastingDelay;
		        AnimationDuration = defaultValues.AnimationDuration;
		        Cooldown = defaultValues.Cooldown;
		        EffectName = defaultValues.EffectName;
		        ProjectileSpeed = defaultValues.ProjectileSpeed;
		        ChargeTime = defaultValues.ChargeTime;
		        ChargeMoveSpeedFactor = defaultValues.ChargeMoveSpeedFactor;
		        ChargeAngle = defaultValues.ChargeAngle;
		        CastingMoveSpeedFactor = defaultValues.CastingMoveSpeedFactor;
		        SoundActivateName = defaultValues.SoundActivateName;
		        SoundHitName = defaultValues.SoundHitName;
		        SoundDeactivateName = defaultValues.SoundDeactivateName;
		        SoundActiveName = defaultValues.SoundActiveName;
		        DamageFactorFortified = defaultValues.DamageFactorFortified;
		        SoulPriceMultiplier = defaultValues.SoulPriceMultiplier;
                EffectDelay = defaultValues.EffectDelay;
                CastingTurnSpeedFactor = defaultValues.CastingTurnSpeedFactor;
                HideChargeMaterial = defaultValues.HideChargeMaterial;
                UseAutoAim = defaultValues.UseAutoAim;
                AnimationSpeed = defaultValues.AnimationSpeed;
		        InterruptCharge = defaultValues.InterruptCharge;
                InterruptActive = defaultValues.InterruptActive;
                InterruptMovement = defaultValues.InterruptMovement;
                // SkillAIInfo is assigned by reference, so every skill created from the same
                // defaults shares one SkillAIInfo instance.
                SkillAIInfo = defaultValues.SkillAIInfo;
		    }
		}

	    public override void LoadResources()
	    {
	        base.LoadResources();

            if (ChargeMaterial == null)
	        {
                // The charge material is created only once. Its size is capped at 8, and without a
                // caster the Angel race is used.
                ChargeMaterial = new ChargeMaterial(Caster == null ? UnitRace.Angel : Caster.Race, ChargeAngle, MathHelper.Min(8, ChargeSize));
	        }

            // The slash model is only loaded when a mesh name is set. Its material reuses the name
            // of the mesh's own material.
            if (SlashEffectMeshName != "")
            {
                SlashModel = new Model(SlashEffectMeshName);
                SlashMaterial = new Material3DColored(SlashModel.Mesh.Material.Name) { DrawLayer = RenderLayer.Normal };
            }
	    }

        /// <summary>
        /// Saves the skill to an XML file.
        /// </summary>
        /// <param name="parentNode">The parent node.</param>
        /// <returns></returns>
	    public override XmlNode SaveToXml(XmlNode parentNode, XmlInfo info)
		{
            var node = base.SaveToXml(parentNode, info);

            // Tuning values are only written in StaticData mode. Other save modes store just what
            // the base class saves.
            if (info.Mode == LoadSaveMode.StaticMode)
            {
                node.AddAttribute(ChargeTimeProperty, ChargeTime.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(ChargeAngleProperty, ChargeAngle.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(ChargeMoveSpeedFactorProperty, ChargeMoveSpeedFactor.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(BaseDamageProperty, BaseDamage.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(SelfDamageProperty, SelfDamage.ToString());
                node.AddAttribute(CastingRangeProperty, CastingRange.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(AoERangeProperty, AoERange.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(BaseEnergyCostProperty, BaseEnergyCost.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(DurationProperty, Duration.ToString(CultureInfo.InvariantCulture.NumberFormat));
                // This writes the buff-reduced Cooldown getter value rather than the raw field, so
                // saving while a caster has a reduction stores the reduced number.
                node.AddAttribute(CooldownProperty, Cooldown.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(EffectNameProperty, EffectName);
                node.AddAttribute(ProjectileSpeedProperty, ProjectileSpeed.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(CastingDelayProperty, CastingDelay.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(CastingMoveSpeedFactorProperty, CastingMoveSpeedFactor.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(AnimationDurationProperty, AnimationDuration.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(SoundActivateNameProperty, SoundActivateName);
                node.AddAttribute(SoundHitNameProperty, SoundHitName);
                node.AddAttribute(SoundDeactivatenameProperty, SoundDeactivateName);
                node.AddAttribute(SoundActiveNameProperty, SoundActiveName);
                node.AddAttribute(DamageFactorFortifiedProperty, DamageFactorFortified.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(SoulPriceMultiplierProperty, SoulPriceMultiplier.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(EffectDelayProperty, EffectDelay.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(CastingTurnSpeedFactorProperty, CastingTurnSpeedFactor.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(HideChargeMaterialProperty, HideChargeMaterial.ToString());
                node.AddAttribute(UseAutoAimProperty, UseAutoAim.ToString());
                node.AddAttribute(AnimationSpeedProperty, AnimationSpeed.ToString(CultureInfo.InvariantCulture.NumberFormat));
                node.AddAttribute(InterruptActiveProperty, InterruptActive.ToString());
                node.AddAttribute(InterruptChargeProperty, InterruptCharge.ToString());
                node.AddAttribute(InterruptMovementProperty, InterruptMovement.ToString());

                SkillAIInfo.SaveToXml(node, info);
            }

	        return node;
		}

        /// <summary>
        /// Loads the item from an XML file.
        /// </summary>
        /// <param name="node">The node</param>
        public override void LoadFromXml(XmlNode node, XmlInfo info)
		{
            base.LoadFromXml(node, info);

            if (info.Mode == LoadSaveMode.StaticMode)
            {
                BaseDamage = float.Parse(node.GetAttribute(BaseDamageProperty),
                    CultureInfo.InvariantCulture.NumberFormat);
                SelfDamage = bool.Parse(node.GetAttribute(SelfDamageProperty));
                CastingRange = float.Parse(node.GetAttribute(CastingRangeProperty),
                    CultureInfo.InvariantCulture.NumberFormat);
                BaseEnergyCost = float.Parse(node.GetAttribute(BaseEnergyCostProperty),
                    CultureInfo.InvariantCulture.NumberFormat);
                Duration = float.Parse(node.GetAttribute(DurationProperty),
                    CultureInfo.InvariantCulture.NumberFormat);
                // Version 1 to 2 files used older attribute names (EffectRange and DamageDelay)
                // and had no separate animation duration, so AnimationDuration is taken from
                // Duration. Version 3 and later read the current names.
                if (info.CheckVersion(1, 2))
                {
                    AoERange = float.Parse(node.GetAttribute(EffectRangeProperty),
                        CultureInfo.InvariantCulture.NumberFormat);
                    CastingDelay = float.Parse(node.GetAttribute(DamageDelayProperty),
                        CultureInfo.InvariantCulture.NumberFormat);
                    AnimationDuration = Duration;
                }
                else if (info.CheckVersion(3))
                {
                    AoERange = float.Parse(node.GetAttribute(AoERangeProperty),
                        CultureInfo.InvariantCulture.NumberFormat);
                    CastingDelay = float.Parse(node.GetAttribute(CastingDelayProperty),
                        CultureInfo.InvariantCulture.NumberFormat);
                    AnimationDuration = float.Parse(node.GetAttribute(AnimationDurationProperty),
                        CultureInfo.InvariantCulture.NumberFormat);
                }
                Cooldown = float.Parse(node.GetAttribute(CooldownProperty),
                    CultureInfo.InvariantCulture.NumberFormat);
                EffectName = node.GetAttribute(EffectNameProperty);
                ProjectileSpeed = float.Parse(node.GetAttribute(ProjectileSpeedProperty),
                    CultureInfo.InvariantCulture);
                ChargeTime = float.Parse(node.GetAttribute(ChargeTimeProperty),
                    CultureInfo.InvariantCulture);
                ChargeMoveSpeedFactor = float.Parse(node.GetAttribute(ChargeMoveSpeedFactorProperty),
                    CultureInfo.InvariantCulture);
                ChargeAngle = float.Parse(node.GetAttribute(ChargeAngleProperty),
                    CultureInfo.InvariantCulture);
                CastingMoveSpeedFactor = float.Parse(node.GetAttribute(CastingMoveSpeedFactorProperty),
                    CultureInfo.InvariantCulture.NumberFormat);
                // Each CheckVersion block reads only attributes that exist from that file version
                // onward. Older files keep the constructor or GameplayValues defaults for those
                // fields.
                if (info.CheckVersion(5))
                {
                    SoundActivateName = node.GetAttribute(SoundActivateNameProperty);
                    SoundHitName = node.GetAttribute(SoundHitNameProperty);
                    SoundDeactivateName = node.GetAttribute(SoundDeactivatenameProperty);
                    SoundActiveName = node.GetAttribute(SoundActiveNameProperty);
                }
                if (info.CheckVersion(52))
                {
                    DamageFactorFortified = float.Parse(node.GetAttribute(DamageFactorFortifiedProperty),
                        CultureInfo.InvariantCulture.NumberFormat);
                }
                if (info.CheckVersion(71))
                {
                    SoulPriceMultiplier = float.Parse(node.GetAttribute(SoulPriceMultiplierProperty),
                        CultureInfo.InvariantCulture.NumberFormat);
                }
                if (info.CheckVersion(80))
                {
                    EffectDelay = float.Parse(node.GetAttribute(EffectDelayProperty),
                        CultureInfo.InvariantCulture.NumberFormat);
                    CastingTurnSpeedFactor = float.Parse(node.GetAttribute(CastingTurnSpeedFactorProperty),
                        CultureInfo.InvariantCulture.NumberFormat);
                    HideChargeMaterial = bool.Parse(node.GetAttribute(HideChargeMaterialProperty));
                    UseAutoAim = bool.Parse(node.GetAttribute(UseAutoAimProperty));
                    AnimationSpeed = float.Parse(node.GetAttribute(AnimationSpeedProperty),
                       CultureInfo.InvariantCulture.NumberFormat);
                    InterruptActive = bool.Parse(node.GetAttribute(InterruptActiveProperty));
                    // The enum is parsed by name, matching the InterruptCharge.ToString() written
                    // in SaveToXml.
                    InterruptCharge = (InterruptChargeType)Enum.Parse(typeof(InterruptChargeType), node.GetAttribute(InterruptChargeProperty));
                    InterruptMovement = bool.Parse(node.GetAttribute(InterruptMovementProperty));
                }
                if (info.CheckVersion(134))
                {
                    XmlNode skillInfoNode = node.GetChild("SkillAIInfo");
                    if (skillInfoNode != null)
                    {
                        SkillAIInfo = info.LoadFromXml<SkillAIInfo>(skillInfoNode);
                    }
                }

                // A zero Duration loaded from data is replaced by ChargeTime plus Cooldown.
                // Example: a charge time of 1 and a cooldown of 3 give a duration of 4. This runs
                // after Cooldown has been read, and Cooldown here already includes any caster
                // reduction.
                if (Duration == 0)
                {
                    Duration = ChargeTime + Cooldown;
                }
            }
		}

        /// <summary>
        /// The level the skill works at: its caster's level, 1 without a caster.
        /// </summary>
        public int Level
        {
            get { return Caster == null ? 1 : Caster.Level; }
        }

        /// <summary>
        /// Activates this skill at specified position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="direct">if set to <c>true</c> [direct].</param>
        /// <returns></returns>
        public override bool Activate(Vector position, bool direct)
		{
		    castingPosition = position;

            // Energy, cooldown and enabled state are checked before anything else. castingPosition
            // above is stored even when activation fails.
            if (CanActivate)
            {
                // Make sure we send this event in multiplayer games
                if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client &&
                        MultiplayerSystem.Instance.ControlledCaster != Caster && !direct)
                {
                    return false;
                }
                if ((MultiplayerSystem.Instance.Mode == MultiplayerMode.Client
                        && MultiplayerSystem.Instance.ControlledCaster == Caster)
                    || MultiplayerSystem.Instance.Mode == MultiplayerMode.Host)
                {
                    // Only locally initiated activations are broadcast. Direct calls come from
                    // received events, and sending them again would echo the event back out.
                    if (!direct)
                    {
                        MultiplayerSystem.Instance.EventManager.AddSendEvent(
                                new ActivateSkillEvent(this, position));
                    }
                }

                Caster.ReduceEnergy(EnergyCost);

                // Non-holdable skills start their cooldown on activation. Holdable skills start it
                // on deactivation instead (see Deactivate), so the cooldown counts from release.
                if (!IsHoldable)
                {
                    RemainingCooldown = Cooldown;
                }
                else
                {
                    keepActiveTimer = DefaultKeepActiveTime;
                }
                RemainingDuration = Duration;
                RemainingCastingDelay = CastingDelay;
                RemainingAnimationDuration = AnimationDuration;
                // Resetting the elapsed-active counter restarts the quarter-second upkeep schedule
                // for this activation.
                elapsedActiveTime = 0;

                // With no effect delay the effect fires immediately. Otherwise Tick fires it once
                // the remaining delay reaches zero.
                if (EffectDelay == 0)
                {
                    ActivateEffect();
                }
                else
                {
                    RemainingEffectDelay = EffectDelay;
                }

                executeCast = false;
                IsActive = true;

                // Check for quests
                if (Caster.ParentLevel != null && Caster.ParentLevel.Player == Caster && Caster.ParentLevel.IsTutorial)
                {
                    switch (Type)
                    {
                        case EquipmentType.Weapon:
                            Caster.ParentLevel.Player.QuestManager.AddQuestEvent(new ActionEvent(ActionType.UseAttack));
                            break;
                        case EquipmentType.Amulet:
                            Caster.ParentLevel.Player.QuestManager.AddQuestEvent(new ActionEvent(ActionType.UseMagic));
                            break;
                        case EquipmentType.Armor:
                            Caster.ParentLevel.Player.QuestManager.AddQuestEvent(new ActionEvent(ActionType.UseArmor));
                            break;
                        case EquipmentType.Boots:
                            Caster.ParentLevel.Player.QuestManager.AddQuestEvent(new ActionEvent(ActionType.UseMovement));
                            break;
                    }
                }

                // When PlayActivateSoundOnFinishedDelay is set, this sound is played in Tick after
                // the casting delay instead. Volume is computed from the distance between the
                // player and the cast position.
                if (!PlayActivateSoundOnFinishedDelay && SoundActivateName != "" && Caster.ParentLevel != null 
                        && Caster.ParentLevel.Player != null)
                {
                    Sound.Play(SoundActivateName, Sound.GetVolume(Caster.ParentLevel.Player.Position, position));
                }

                if (!AnimationName.Equals(""))
                {
                    if (Caster.Model != null)
                    {
                        Caster.Model.BlendAnimation(AnimationName, false);

                        // Also use animation speed from this skill. A model without this
                        // animation (as blank art is) plays nothing, as BlendAnimation does, and
                        // the skill is cast all the same.
                        var animationGroup = Caster.Model.GetAnimationGroup(AnimationName);
                        if (animationGroup != null)
                        {
                            Caster.Model.SetAnimationSpeed(AnimationSpeed, animationGroup.AnimationGroupBodyPart);
                        }
                    }
                    // Movement override and the SkillRunning flag are only applied when the skill
                    // has an animation name.
                    if (MovementSpeed != 0)
                    {
                        Caster.SkillSystem.MoveOverrideTime = DashDuration;
                        Caster.SkillSystem.MoveOverrideSpeed = MovementSpeed;
                    }
                    if (AnimationDuration > 0)
                    {
                        Caster.SkillSystem.SkillRunning = true;
                    }
                }

                // Set myself as the lockAnimationSkill
                Caster.SkillSystem.ActiveSkill = this;

                return true;
            }
			return false;
		}

        /// <summary>
        /// Returns the amount of energy this skill costs while continuously active (for example Barrier)
        /// </summary>
        /// <returns></returns>
        public virtual float GetUpkeep()
        {
            return 0;
        }

        /// <summary>
        /// This function can be used by holdable skills, to keep them active for an amount of time.
        /// </summary>
        /// <param name="direct">If set to true, will update skill directly</param>
        public virtual void KeepActive(bool direct)
        {
            // Add some network stuff in multiplayer games
            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client &&
                    MultiplayerSystem.Instance.ControlledCaster != Caster && !direct)
            {
                return;
            }
            // Same network rules as in Activate: only locally initiated keep-alive requests are
            // sent out.
            if ((MultiplayerSystem.Instance.Mode == MultiplayerMode.Client
                    && MultiplayerSystem.Instance.ControlledCaster == Caster)
                || MultiplayerSystem.Instance.Mode == MultiplayerMode.Host)
            {
                if (!direct)
                {
                    MultiplayerSystem.Instance.EventManager.AddSendEvent(
                            new KeepSkillActiveEvent(this));
                }
            }

            // The hold is only refreshed while the caster can afford at least one second of
            // upkeep. Without enough energy, the timer runs out and the skill's duration starts
            // counting down again.
            if (Caster != null && Caster.Energy >= GetUpkeep())
            {
                keepActiveTimer = DefaultKeepActiveTime;
            }
        }

        public virtual void ActivateEffect()
        {
        }

        /// <summary>
        /// Ticks this skill and updates timers and durations.
        /// </summary>
        public override void Tick()
        {
            base.Tick();

            if (RemainingEffectDelay > 0)
            {
                RemainingEffectDelay -= Time.Delta;
                if (RemainingEffectDelay <= 0)
                {
                    ActivateEffect();
                }
            }

            if (RemainingCooldown > 0)
            {
                RemainingCooldown -= Time.Delta;
            }

            if (RemainingAnimationDuration > 0)
            {
                RemainingAnimationDuration -= Time.Delta;
                // The remaining time is clamped to 0 so the finished callback fires only once.
                if (RemainingAnimationDuration <= 0)
                {
                    RemainingAnimationDuration = 0;
                    // Check if this unit is dead, since we don't want the callback in that case.
                    if (Caster.Unit != null)
                    {
                        Caster.Unit.SkillAnimationFinished(this);
                    }
                }
            }

            if (IsActive)
            {
                // RemainingCastingDelay is clamped to exactly 0 after it fires, so the != 0 test
                // makes the delayed cast trigger only once per activation.
                if (CastingDelay > 0 && RemainingCastingDelay != 0)
                {
                    RemainingCastingDelay -= Time.Delta;
                    if (RemainingCastingDelay <= 0)
                    {
                        RemainingCastingDelay = 0;
                        // Subclasses read executeCast to run their actual hit or projectile logic.
                        // Activate clears it, so it is only true after the casting delay has
                        // elapsed.
                        executeCast = true;
                        if (UseAutoAim)
                        {
                            // This forces an immediate target search on the tick the cast happens,
                            // instead of waiting for the next quarter-second check.
                            forceFindTarget = true;
                        }

                        if (PlayActivateSoundOnFinishedDelay && SoundActivateName != "")
                        {
                            Sound.Play(SoundActivateName, Sound.GetVolume(Caster.Position, castingPosition));
                        }
                    }
                }


                RemainingDuration -= Time.Delta;
                float old = elapsedActiveTime;
                elapsedActiveTime += Time.Delta;

                // While keepActiveTimer is positive the decrement above is undone, so a holdable
                // skill never runs out of duration as long as KeepActive keeps refreshing the
                // timer. Once KeepActive stops being called, the timer runs down over 0.25 s and
                // the duration starts shrinking again.
                if (keepActiveTimer > 0)
                {
                    // If we need to keep this skill active, then we will not reduce the duration
                    RemainingDuration += Time.Delta;
                }
                // This is decremented every active tick and may go negative. Only a positive value
                // matters, and both KeepActive and Activate reset it to DefaultKeepActiveTime.
                keepActiveTimer -= Time.Delta;

                var upkeep = GetUpkeep();
                if (upkeep > 0)
                {
                    // Upkeep is charged once per quarter-second boundary crossed by the
                    // elapsed-active counter: multiplying by 4 turns each 0.25 s step into a whole
                    // number change. Example: elapsedActiveTime going from 0.24 to 0.26 moves time from 0.96 to
                    // 1.04, so (int) changes from 0 to 1 and one charge of upkeep * 0.25 is taken.
                    float time = old * 4, now = elapsedActiveTime * 4;

                    // The time > 0 check skips the very first tick after activation, when elapsedActiveTime was
                    // just reset to 0, so no upkeep is charged on the activation frame itself. The
                    // activation cost is paid separately through EnergyCost.
                    if (time > 0 && (int)time != (int)now)
                    {
                        // Each charge is a quarter of the per-second upkeep, so a skill held for
                        // one full second pays roughly upkeep in total. This matches the 0.25 s
                        // step of DefaultKeepActiveTime.
                        Caster.ReduceEnergy(upkeep * DefaultKeepActiveTime);
                    }
                }

                // Deactivation happens after upkeep has been charged for this tick. Auto-aim code
                // further down still runs on the same tick with IsActive now false.
                if (RemainingDuration <= 0)
                {
                    Deactivate();
                }

                // Only execute this autoaim stuff every #DefaultKeepActiveTime
                if (UseAutoAim)
                {
                    if (forceFindTarget || Time.CheckEvery(DefaultKeepActiveTime))
                    {
                        forceFindTarget = false;
                        autoAimTarget = null;

                        // Find target to autoaim on
                        float nearestDistanceSquared = AoERange * AoERange;
                        Caster.ParentLevel.ForEachEntity2D(delegate(BaseEntity entity)
                        {
                            var unit = entity as BaseUnit;
                            if (unit != null && unit != Caster && !unit.IsDead
                                    && Caster.Team != unit.Team)
                            {
                                float distanceSquared = (unit.Position - Caster.Position).LengthSquared;
                                float angleToTarget = Vector.AngleBetweenVectors(unit.Position, Caster.Direction);
                                // This accepts only targets whose angle is below 90 or above 270,
                                // which is the half-plane in front of the caster, with angles in
                                // degrees from 0 to 360.
                                if (distanceSquared <= nearestDistanceSquared
                                    && ((angleToTarget < 90) || (angleToTarget > 270)))
                                {
                                    autoAimTarget = unit;
                                    nearestDistanceSquared = distanceSquared;
                                }
                            }
                            // Returning true keeps the iteration going, so every entity in range
                            // is examined.
                            return true;
                        }, Caster.Position, AoERange * 1.5f);
                    }
                }
                // autoAimTarget is only cleared at the next search, so between searches the caster
                // keeps turning toward the last target even if that target has moved or died.
                if (autoAimTarget != null)
                {
                    Vector dir = autoAimTarget.Position - Caster.Position;
                    // Note that we only want to change the new direction, nothing else
                    Caster.MovementData = new ControllerData(
                        AngleHelper.AngleFromDirection(dir), 1);
                }
            }

        }

		/// <summary>
		/// Deactivates this skill
		/// <returns></returns>
		/// </summary>
        public override bool Deactivate()
		{
            if (IsActive)
			{
                // call skillsystem.skillFinished
                Caster.SkillFinished(this);

                RemainingDuration = 0;
                elapsedActiveTime = 0;
				IsActive = false;

                // Holdable skills start their cooldown here, when they are released; the others
                // already started it in Activate.
                if (IsHoldable)
                {
                    RemainingCooldown = Cooldown;
                }

                PlayDeactivateSound();

				return true;
			}
            return false;
		}

        /// <summary>
        /// Plays the deactivation sound
        /// </summary>
        protected virtual void PlayDeactivateSound()
        {
            if (SoundDeactivateName != "")
            {
                Sound.Play(SoundDeactivateName);
            }
        }

        public override void Reset()
		{
			base.Reset();
            // This clears all running timers but leaves IsActive and keepActiveTimer to the base
            // Reset or to the caller.
            RemainingCooldown = 0;
			RemainingDuration = 0;
            RemainingCastingDelay = 0;
            executeCast = false;
		}

        /// <summary>
        /// Asset names are added even when they are empty strings.
        /// </summary>
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            data.AddEffect(EffectName, 1);
            data.AddMesh(SlashEffectMeshName);
            data.AddSound(SoundActiveName);
            data.AddSound(SoundActivateName);
            data.AddSound(SoundHitName);
            data.AddSound(SoundDeactivateName);
        }
    }
}
