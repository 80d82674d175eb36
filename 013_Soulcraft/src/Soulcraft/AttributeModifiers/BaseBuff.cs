namespace Soulcraft.AttributeModifiers
{
    using BralaVan;
    using Delta;
    using Delta.Utilities.Datatypes;
    using Soulcraft.AttributeModifiers.AttributeBuffs;
    using Soulcraft.Effects;
    using Soulcraft.Engine;
    using Soulcraft.Entities.Units;
    using Soulcraft.Multiplayer;
    using Soulcraft.Skills;

    #region Using Directives

    #endregion

    /// <summary>
    /// The base class of all buffs: the attribute buffs of items and skins, which last while
    /// they are attached, and the spell buffs of skills, which end after their duration.
    /// </summary>
    public abstract class BaseBuff : BaseAttributeBuff, INetworkData
    {
        #region Constants and Fields

        protected EditorEffect CurrentEffect;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The constructor of attribute buffs, which have no duration or effect.
        /// </summary>
        public BaseBuff(string setName, ICaster setCaster, TargetType targets)
            : base(setName, setCaster, AttributeBuffType.Attribute)
        {
            this.EffectName = string.Empty;
            this.SoundNameActivate = string.Empty;
            this.SoundNameDeactivate = string.Empty;
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        public BaseBuff(
            string setName, ICaster setCaster, float setDuration, float setPercentage, string setEffectName, bool setAttachToHeadbone, Vector setEffectOffset)
            : base(setName, setCaster, AttributeBuffType.Skill)
        {
            this.Duration = setDuration;
            this.Modifier = setPercentage;
            this.EffectName = setEffectName;
            this.AttachToHeadbone = setAttachToHeadbone;
            this.EffectOffset = setEffectOffset;
            this.SoundNameActivate = string.Empty;
            this.SoundNameDeactivate = string.Empty;
        }

        #endregion

        #region Public Properties

        public string SoundNameActivate { get; set; }
        public string SoundNameDeactivate { get; set; }

        /// <summary>
        /// Gets or sets the remainingTime.
        /// </summary>
        public float RemainingTime { get; protected set; }

        /// <summary>
        /// Gets or sets the duration; a buff without one lasts until it is deactivated.
        /// </summary>
        public float Duration { get; protected set; }

        /// <summary>
        /// Gets or sets the effectName.
        /// </summary>
        public string EffectName { get; set; }

        public bool AttachToHeadbone { get; protected set; }
        public Vector EffectOffset { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The activate method.
        /// </summary>
        /// <param name="target">The target param.</param>
        public override bool Activate(BaseUnit target)
        {
            if (!base.Activate(target))
            {
                return false;
            }

            this.RemainingTime = this.Duration;

            if (this.EffectName != string.Empty)
            {
                this.CurrentEffect = EditorEffect.Activate(this.EffectName,
                    this.AttachToHeadbone ? target.HeadBoneMatrix.Translation + this.EffectOffset : target.Position + this.EffectOffset);
            }

            if (this.SoundNameActivate != string.Empty)
            {
                Sound.Play(this.SoundNameActivate, Sound.GetVolume(this.Caster.ParentLevel.Player.Position, target.Position));
            }

            return true;
        }

        /// <summary>
        /// Method tick.
        /// </summary>
        public override void Tick()
        {
            base.Tick();

            if (this.IsActive)
            {
                this.RemainingTime -= Time.Delta;
                if (this.Duration > 0 && this.RemainingTime <= 0)
                {
                    this.Deactivate();
                }

                if (this.CurrentEffect != null && this.Target != null)
                {
                    this.CurrentEffect.Effect.Position = this.Target.Position;
                }
            }
        }

        public override void Deactivate()
        {
            BaseUnit target = this.Target;
            base.Deactivate();

            if (this.CurrentEffect != null)
            {
                this.CurrentEffect.Deactivate();
            }

            if (this.SoundNameDeactivate != string.Empty && target != null)
            {
                Sound.Play(this.SoundNameDeactivate, Sound.GetVolume(this.Caster.ParentLevel.Player.Position, target.Position));
            }
        }

        /// <summary>
        /// Called for the clone of a buff that a melee attack or damage of a skill hands on.
        /// </summary>
        public virtual void Setup(ActiveSkill skill, MeleeAttack meleeAttack, MeleeDamage meeleDamage)
        {
        }

        public override BaseBuff Clone()
        {
            BaseBuff buff = (BaseBuff)base.Clone();

            buff.Duration = Duration;
            buff.EffectName = EffectName;
            buff.AttachToHeadbone = AttachToHeadbone;
            buff.EffectOffset = EffectOffset;
            buff.SoundNameActivate = SoundNameActivate;
            buff.SoundNameDeactivate = SoundNameDeactivate;

            return buff;
        }

        /// <summary>
        /// Sends the roll of the buff, so an item has the same buffs on every side.
        /// </summary>
        public virtual void WriteToStream(System.IO.BinaryWriter writer, ReadWriteMode mode)
        {
            writer.Write(this.BaseRandom);
            writer.Write(this.Primary);
            writer.Write(this.Modifier);
        }

        public virtual void ReadFromStream(System.IO.BinaryReader reader, ReadWriteMode mode)
        {
            this.BaseRandom = reader.ReadSingle();
            this.Primary = reader.ReadBoolean();
            this.Modifier = reader.ReadSingle();
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            data.AddEffect(this.EffectName, 1);
            data.AddSound(this.SoundNameActivate);
            data.AddSound(this.SoundNameDeactivate);
        }

        #endregion
    }
}
