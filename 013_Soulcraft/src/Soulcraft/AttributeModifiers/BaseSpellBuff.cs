namespace Soulcraft.AttributeModifiers
{
    using Delta;
    using Delta.Utilities.Datatypes;
    using Soulcraft.Effects;
    using Soulcraft.Engine;
    using Soulcraft.Entities.Units;

    #region Using Directives

    #endregion

    /// <summary>
    /// The base spelll buff class.
    /// </summary>
    public abstract class BaseSpellBuff : AttributeModifier
    {
        #region Constants and Fields

        protected EditorEffect effect;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The constructor.
        /// </summary>
        public BaseSpellBuff(
            string setName, BaseUnit setCaster, float setDuration, float setPercentage, string setEffectName, bool setAttachToHeadbone, Vector setEffectOffset)
            : base(setName, setCaster)
        {
            this.Duration = setDuration;
            this.Modifier = setPercentage;
            this.EffectName = setEffectName;
            this.AttachToHeadbone = setAttachToHeadbone;
            this.EffectOffset = setEffectOffset;
            this.SoundName = string.Empty;
            this.EndSoundName = string.Empty;
        }

        #endregion

        #region Public Properties

        public string SoundName { get; set; }
        public string EndSoundName { get; set; }

        /// <summary>
        /// Gets or sets the remainingTime.
        /// </summary>
        public float RemainingTime { get; protected set; }

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        public float Duration { get; protected set; }

        /// <summary>
        /// Gets or sets the effectName.
        /// </summary>
        public string EffectName { get; private set; }

        public bool AttachToHeadbone { get; private set; }
        public Vector EffectOffset { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The activate method.
        /// </summary>
        /// <param name="target">The target param.</param>
        public override void Activate(BaseUnit target)
        {
            base.Activate(target);

            this.RemainingTime = this.Duration;

            if (this.EffectName != string.Empty)
            {
                this.effect = EditorEffect.Activate(this.EffectName,
                    this.AttachToHeadbone ? target.HeadBoneMatrix.Translation + this.EffectOffset : target.Position + this.EffectOffset);
            }

            if (this.SoundName != string.Empty)
            {
                Sound.Play(this.SoundName, Sound.GetVolume(this.Caster.ParentLevel.Player.Position, target.Position));
            }
        }

        /// <summary>
        /// Method tick.
        /// </summary>
        public override void Tick()
        {
            if (this.IsActive)
            {
                this.RemainingTime -= Time.Delta;
                if (this.RemainingTime <= 0)
                {
                    this.Deactivate();
                }

                if (this.effect != null && this.Target != null)
                {
                    this.effect.Effect.Position = this.Target.Position;
                }
            }
        }

        public override void Deactivate()
        {
            base.Deactivate();

            if (this.effect != null)
            {
                this.effect.Deactivate();
            }

            if (this.EndSoundName != string.Empty)
            {
                Sound.Play(this.EndSoundName, Sound.GetVolume(this.Caster.ParentLevel.Player.Position, this.Target.Position));
            }
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            data.AddEffect(this.EffectName, 1);
            data.AddSound(this.SoundName);
            data.AddSound(this.EndSoundName);
        }

        #endregion
    }
}
