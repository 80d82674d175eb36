using BralaVan;
using Delta.Rendering.Basics.Materials;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Engine;

namespace Soulcraft.Effects
{
    /// <summary>
    /// One-shot sprite-sheet animation drawn at a fixed rectangle that fades out after a delay.
    /// LoadResources must run before Activate or Update, because both use the material.
    /// </summary>
    public class Animation2DEffect : IPreloadable<PreloadData>
    {
        #region ----- Private Properties -----
        /// <summary>
        /// Both times are in seconds, added up from Time.Delta.
        /// </summary>
        readonly float fadeOutTime = 0;
        readonly float fadeStartTime = 0;
        bool isPlaying = false;
        float currentTime = 0;
        readonly string effectMaterialName;
        Material2DColored effectMaterial;
        readonly float animationSpeed;
        Point centerOffset;
        float width;
        Rectangle drawArea;
        #endregion

        #region ----- Contructor -----
        /// <summary>
        /// Creates a new 2D effect that is animated with a spritesheet.
        /// </summary>
        /// <param name="effectMaterialName">The material that will be used for this animation</param>
        /// <param name="fadeOutTime">Time it takes the material to fade out completely.</param>
        /// <param name="fadeStartTime">Offset time until the material starts to fade out (opacity goes down).</param>
        /// <param name="animationSpeed">The animation speed of this effect</param>
        /// <param name="centerOffset">Offset of the center of this effect from the center of the screen.</param>
        /// <param name="width">The width of this effect</param>
        public Animation2DEffect(string effectMaterialName, float fadeOutTime, float fadeStartTime, float animationSpeed, Point centerOffset, float width)
        {
            this.effectMaterialName = effectMaterialName;
            this.fadeOutTime = fadeOutTime;
            this.fadeStartTime = fadeStartTime;
            this.animationSpeed = animationSpeed;
            this.centerOffset = centerOffset;
            this.width = width;
        }
        #endregion

        #region ----- Public Methods -----
        /// <summary>
        /// Activates this effect.
        /// </summary>
        /// <param name="centerOffset">The offset of the drawn center from the center of the screen.</param>
        public void Activate(Point centerOffset)
        {
            isPlaying = true;
            currentTime = 0;
            // The new offset is stored but drawArea is only computed in LoadResources, so it does
            // not move the drawn rectangle once resources are loaded.
            this.centerOffset = centerOffset;
            // Rewinds to frame 0 and stops and then starts the animation, so a re-activation
            // replays from the start instead of continuing.
            effectMaterial.SetAnimationFrame(0);
            effectMaterial.AnimationSpeed = animationSpeed;
            effectMaterial.StopAnimation();
            effectMaterial.StartAnimation();
        }
        /// <summary>
        /// Activates this effect.
        /// </summary>
        public void Activate()
        {
            Activate(this.centerOffset);
        }
        /// <summary>
        /// Deactivates this effect without fading out.
        /// </summary>
        public void Deactivate()
        {
            isPlaying = false;
        }
        /// <summary>
        /// Updates this effect.
        /// </summary>
        public void Update()
        {
            if (isPlaying)
            {
                // Finished once fadeStartTime plus fadeOutTime has passed. For example, with start
                // 1 and fade 0.5, alpha is 1 until t=1, 0.5 at t=1.25 and 0 after t=1.5.
                if(currentTime > (fadeOutTime + fadeStartTime))
                {
                    isPlaying = false;
                    effectMaterial.BlendColor.A = 0;
                }
                else if (currentTime > fadeStartTime)
                {
                    // fadeOutTime must be above zero here. Zero would divide by zero, but only
                    // after the first branch has already stopped playing.
                    effectMaterial.BlendColor.A = 1.0f - (currentTime - fadeStartTime) / fadeOutTime;
                }
                else
                {
                    effectMaterial.BlendColor.A = 1.0f;
                }
                // Draws before advancing time, so the first frame is always drawn at full opacity.
                effectMaterial.Draw(GetDrawArea(), 0);
                currentTime += Time.Delta;
            }
        }
        /// <summary>
        /// Loads the resources for this effect
        /// </summary>
        public void LoadResources()
        {
            if(effectMaterial == null)
            {
                effectMaterial = new Material2DColored(effectMaterialName);
                effectMaterial.DrawLayer = RenderLayer.Text;
                // The pixel size is scaled against 1024, and the ratio keeps the sheet's aspect.
                // For example, 512x256 pixels with width 0.4 gives a height of 0.2.
                float ratioW = effectMaterial.PixelSize.Width / 1024;
                float ratioH = effectMaterial.PixelSize.Height / 1024;
                Size size = new Size(width, width / ratioW * ratioH);
                // Centred on the screen plus centerOffset, using the offset given at construction,
                // because this runs only once per material.
                drawArea = new Rectangle(Screen.Area.Center - (Point)(size / 2) + centerOffset, size);
            }
        }
        /// <summary>
        /// Gets the preload data of this preloadable object
        /// </summary>
        /// <param name="data">The data that will be filled with the preloadable data</param>
        public void GetPreloadData(PreloadData data)
        {
            data.AddMaterial(effectMaterialName);
            // The "NewQuest" effect needs an extra material to be preloaded as well.
            if(effectMaterialName.Equals("NewQuest"))
                data.AddMaterial("NewQuest0004");
        }
        /// <summary>
        /// Gets the drawing area of this Animation2D
        /// </summary>
        /// <returns>The drawing area of this Animation2DEffect</returns>
        public Rectangle GetDrawArea()
        {
            return drawArea;
        }
        #endregion
    }
}
