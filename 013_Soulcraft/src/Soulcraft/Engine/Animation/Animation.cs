using System;

namespace Soulcraft.Engine.Animation
{
    /// <summary>
    /// Defines an animation chunk used by the animation container
    /// </summary>
    public class Animation
    {
        #region Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the start frame.
        /// </summary>
        public int StartFrame { get; private set; }

        /// <summary>
        /// Gets the end frame.
        /// </summary>
        public int EndFrame { get; private set; }

        /// <summary>
        /// Gets if animation has to be looped.
        /// </summary>
        public bool Looped { get; private set; }

        /// <summary>
        /// Gets if animation can be overridden by another animation.
        /// </summary>
        public bool Overridable { get; private set; }

        /// <summary>
        /// Gets the blend factor used for this animation.
        /// </summary>
        public float BlendFactor { get; private set; }

        /// <summary>
        /// Gets or sets the the rate of frame per seconds which should be played
        /// </summary>
        public float FrameRate { get; private set; }

        /// <summary>
        /// Gets or sets, if this animation is a halfbody animation.
        /// </summary>
        public bool IsHalfBodyAnimation { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new Animation. Defaults to 30 Fps, overridable, 0.1f blend factor
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="setStartFrame"></param>
        /// <param name="setEndFrame"></param>
        public Animation(string setName, int setStartFrame, int setEndFrame)
            : this(setName, setStartFrame, setEndFrame, false, true, 0.1f, 30, false) { }

        /// <summary>
        /// Creates a new Animation. Defaults to 30 Fps, 0.1f blend factor
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="setStartFrame"></param>
        /// <param name="setEndFrame"></param>
        /// <param name="isLooped"></param>
        public Animation(string setName, int setStartFrame, int setEndFrame, bool isLooped)
            : this(setName, setStartFrame, setEndFrame, isLooped, true, 0.1f, 30, false) { }

        /// <summary>
        /// Creates a new Animation. Defaults to 30 Fps
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="setStartFrame"></param>
        /// <param name="setEndFrame"></param>
        /// <param name="isLooped"></param>
        /// <param name="isOverridable"></param>
        /// <param name="blendFactor"></param>
        /// <param name="isHalfBodyAnimation"></param>
        public Animation(string setName, int setStartFrame, int setEndFrame, bool isLooped, bool isOverridable, float blendFactor, bool isHalfBodyAnimation = false)
            : this(setName, setStartFrame, setEndFrame, isLooped, isOverridable, blendFactor, 30, isHalfBodyAnimation) { }

        /// <summary>
        /// Creates a new Animation.
        /// </summary>
        /// <param name="setName"></param>
        /// <param name="setStartFrame"></param>
        /// <param name="setEndFrame"></param>
        /// <param name="isLooped"></param>
        /// <param name="isOverridable"></param>
        /// <param name="blendFactor"></param>
        /// <param name="frameRate"></param>
        /// <param name="isHalfBodyAnimation"></param>
        public Animation(string setName, int setStartFrame, int setEndFrame, bool isLooped, bool isOverridable, float blendFactor, float frameRate, bool isHalfBodyAnimation = false)
        {
            // Every overload ends here. The shorter ones fill in 30 fps, blend factor 0.1 and full
            // body. The two shortest also set overridable, and the first sets not looped. Values
            // are stored as given, so a start frame after the end frame, or a zero frame rate, is
            // not rejected.
            Name = setName;
            StartFrame = setStartFrame;
            EndFrame = setEndFrame;
            Looped = isLooped;
            Overridable = isOverridable;
            BlendFactor = blendFactor;
            FrameRate = frameRate;
            // This is the only property that can still be changed after construction.
            IsHalfBodyAnimation = isHalfBodyAnimation;
        }

        #endregion

        #region Methods
        /// <summary>
        /// String representation of animation.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The name alone identifies the animation in lists and logs. A null name returns null.
            return Name;
        }
        #endregion
    }
}
