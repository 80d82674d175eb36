/*
 * Abstract bar that follows one unit's health. Each Update sets the progress widget to the health
 * fraction and flags a blink when health fell since the last value seen. DrawControl hides the bar
 * for a missing, dead or idle unit; otherwise it draws the bar and, during a blink, overlays the
 * additive material with a fading alpha. The constructor leaves the progress widget and material
 * null, so a subclass must set the progress widget before Update or GetPreloadData run.
 */
#region Using Statements

using Delta.Rendering;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;

using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;

#endregion

namespace Soulcraft.UI.Widgets.GameWidgets
{
    public abstract class HealthBar : BaseWidget
    {
        #region Variables And Properties Declaration

        protected BaseUnit holder;
        protected ProgressWidget healthProgressWidget;
        protected Material2DColored healthBarAdditiveMaterial;
        /// <summary>
        /// Time accumulated from BralaVan.Time.Delta during the current blink; reset to 0 when the
        /// blink ends.
        /// </summary>
        private float dmgBlinkTime;
        private bool blinkHealth;
        /// <summary>
        /// Last health value seen by Update. Drops and rises both overwrite it, so each drop is
        /// measured from the latest value.
        /// </summary>
        private float holderHealthLastFrame;

        public override RenderLayer Layer
        {
            get { return base.Layer; }

            set
            {
                if (base.Layer != value)
                {
                    base.Layer = value;
                    // The flash material sits one layer above the bar so it draws over it.
                    if (this.healthBarAdditiveMaterial != null)
                        this.healthBarAdditiveMaterial.DrawLayer = value + 1;
                    if (this.healthProgressWidget != null)
                        this.healthProgressWidget.Layer = value;
                }
            }
        }

        #endregion // Variables And Properties Declaration

        #region Constructors

        public HealthBar(BaseUnit holder)
        {
            this.Identifier = "HealthBar";
            // Sets the base layer directly; the child fields are still null here, so nothing else
            // needs updating.
            base.Layer = RenderLayer.Front;
            this.holder = holder;
            // Reads holder.Health, so construction needs a non-null holder even though Update and
            // DrawControl check for null.
            this.holderHealthLastFrame = holder.Health;
            this.healthProgressWidget = null;
            this.healthBarAdditiveMaterial = null;
            this.blinkHealth = false;
            this.dmgBlinkTime = 0f;

            this.Design.Background = null;
        }

        #endregion // Constructors

        #region Soulcraft Overridden Methods

        public override void Preload()
        {
            base.Preload();

            if (this.healthProgressWidget != null)
                this.healthProgressWidget.Preload();
            if (this.healthBarAdditiveMaterial != null)
                Preloader.PreloadMaterial(this.healthBarAdditiveMaterial.Name);
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // Unlike Preload, this has no null check, so healthProgressWidget must already exist.
            this.healthProgressWidget.GetPreloadData(data);
            if (this.healthBarAdditiveMaterial != null)
                data.AddMaterial(this.healthBarAdditiveMaterial.Name);
        }

        protected internal override void Update()
        {
            base.Update();

            if (this.holder == null)
                return;

            this.healthProgressWidget.Progress = this.holder.Health / this.holder.MaxHealth;

            //Blink if dmg taken
            if (this.holder.Health < this.holderHealthLastFrame)
            {
                this.blinkHealth = true;
                this.holderHealthLastFrame = this.holder.Health;
            }
            else if (this.holderHealthLastFrame < this.holder.Health)
                this.holderHealthLastFrame = this.holder.Health;
        }

        protected override void DrawControl()
        {
            // Returning here skips the blink code too. The blink timer does not advance while the
            // bar is hidden, so a pending blink plays once the bar shows again.
            if (this.holder == null || (this.holder != null && (this.holder.Health <= 0f || this.holder.AIState == UnitAIStates.Idle)))
                return;
            else
                base.DrawControl();

            //Do Blink fx
            if (this.blinkHealth && this.healthBarAdditiveMaterial != null)
            {
                // Alpha falls linearly over 0.1 of elapsed time: t = 0 gives 1, t = 0.05 gives 0.5
                // and t = 0.1 gives 0. Because the reset below fires once t exceeds 0.1, alpha
                // stays within 0 to 1 at every draw.
                float a = (0.1f - this.dmgBlinkTime) * 10.0f;
                this.healthBarAdditiveMaterial.BlendColor = new Color(Color.White, a);
                this.healthBarAdditiveMaterial.Draw(this.DrawingArea, 0);
                // Time is added after drawing, so the first blink frame shows at full alpha.
                this.dmgBlinkTime += BralaVan.Time.Delta;

                if (this.dmgBlinkTime > 0.1f)
                {
                    this.blinkHealth = false;
                    this.dmgBlinkTime = 0f;
                }
            }
        }

        #endregion // Overridden Methods
    }
}
