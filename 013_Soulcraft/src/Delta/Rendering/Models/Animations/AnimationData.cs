using Delta.ContentSystem.Graphics;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Delta.Utilities.Xml.Wrapper;
using System.Collections.Generic;

namespace Delta.Rendering.Models.Animations
{
    /// <summary>
    /// Animation Data holds Name, frame data and all the other information needed for a saved animation.
    /// </summary> 
    [Android.Runtime.Preserve(AllMembers = true)]
    public class AnimationData
    {
        #region Properties
        /// <summary>
        /// Unique Animation Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Animation start frame -> Internal Animation frame data iD
        /// </summary>
        public int StartFrame { get; private set; }
        /// <summary>
        /// Animation end frame -> Internal Animation frame data id
        /// </summary>
        public int EndFrame { get; private set; }
        /// <summary>
        /// Probability weight of this animation inside its animation group
        /// </summary>
        public float RandomFactor;

        /// <summary>
        /// Defines if the Animation is a looping animation
        /// </summary>
        public bool Looped { get; private set; }
        /// <summary>
        /// Which body part(s) this animation is effecting (Head, Body, Leg)
        /// </summary>
        public AnimationBodyParts AnimationBodyPart { get; private set; }
        /// <summary>
        /// The body part as integer. (for performance reasons) -> excessive animationbodypart casting Animation -> int is saved by using this int property
        /// </summary>
        public int AnimationBodyPartAsInt { get { return (int)AnimationBodyPart; } }
        /// <summary>
        /// Time in seconds to blend from previous animation if using a animation tree
        /// </summary>
        public float BlendFactor { get; internal set; }
        /// <summary>
        /// Current Animation Framerate (Note: Can differ from animation default. The modified time is passed in the method NextFrame() )
        /// </summary>
        public float FrameRate { get; internal set; }
        /// <summary>
        /// Animation Default Framerate
        /// </summary>
        public float DefaultFrameRate { get; private set; }
        /// <summary>
        /// Number of frames (end frame - start frame)
        /// </summary>
        internal int FramesCount;
        /// <summary>
        /// Current Frame Index of the first Keyframe lookup
        /// </summary>
        internal int FrameIndex;
        /// <summary>
        /// Index of the next Frame Lookup
        /// </summary>
        internal int NextFrameIndex;
        /// <summary>
        /// Time to the next keyframe
        /// </summary>
        internal float FrameTimer;
        /// <summary>
        /// Defines if an animation has finished playing
        /// </summary>
        public bool Finished { get; internal set; }
        /// <summary>
        /// Root bone for an animation (gets set in AnimationGroup.SetRootBoneIndex)
        /// </summary>
        public int RootBoneIndex;
        /// <summary>
        /// Animation Data (contains the transformations for all keyframes in this animation)
        /// Keys: Frame index ; Values: Bone transformations
        /// </summary>
        internal AnimationBoneData[] BoneData;
        /// <summary>
        /// First frame of the range. If list is empty no animation triming for that model. If you want not to trim set the value to 0
        /// </summary>
        public IList<IntWrapper> FrameStartIndices;
        /// <summary>
        /// Last frame of the range. If list is empty no animation triming for that model. If you want not to trim set the value to animation length
        /// </summary>
        public IList<IntWrapper> FrameStopIndices;
        #endregion

        #region Constructors 
        /// <summary>
        /// Defaults down the chain: not looped, no blend, body part All, RandomFactor 100 and a 30
        /// fps frame rate.
        /// </summary>
        public AnimationData(int startFrame, int endFrame) : this(startFrame, endFrame, false) { }
        public AnimationData(int startFrame, int endFrame, bool looped) : this(startFrame, endFrame, looped, 0.0f) { }
        public AnimationData(int startFrame, int endFrame, bool looped, float blendFactor) : this(startFrame, endFrame, looped, blendFactor, AnimationBodyParts.All) { }
        public AnimationData(int startFrame, int endFrame, bool looped, float blendFactor, AnimationBodyParts animationBodyPart) : this(startFrame, endFrame, looped, blendFactor, animationBodyPart, 100.0f, 30.0f) { } 
        public AnimationData(int startFrame, int endFrame, bool looped, float blendFactor, AnimationBodyParts animationBodyPart, float randomFactor) : this(startFrame, endFrame, looped, blendFactor, animationBodyPart, randomFactor, 30.0f) { } 
        public AnimationData(int startFrame, int endFrame, bool looped, float blendFactor, AnimationBodyParts animationBodyPart, float randomFactor,  float defaultFrameRate)
        {
            // AnimationGroup replaces this with the group name, so the warning below always
            // reports "Default".
            Name = "Default";
            StartFrame = startFrame;
            EndFrame = endFrame;
            // Counts frame steps, not frames. For example, StartFrame 10 and EndFrame 40 give 30.
            FramesCount = endFrame - startFrame;
            FrameStartIndices = new List<IntWrapper>();
            FrameStopIndices = new List<IntWrapper>();

            // A zero or negative count only logs a warning. The object is still built and used
            // with that count.
            if (FramesCount <= 0) { Log.Warning("Thie given animation (Name: " + Name + ") frames are invalid. (Startframe: " + StartFrame + " Endframe: "+EndFrame +")", false); }
             
            Looped = looped;
            BlendFactor = blendFactor;
            RandomFactor = randomFactor;
            DefaultFrameRate = defaultFrameRate;
            AnimationBodyPart = animationBodyPart;
            // The current rate starts at the default, so both are equal until something changes
            // FrameRate.
            FrameRate = DefaultFrameRate;
            // No bone transformations are set here, so BoneData stays null until it is assigned.
            BoneData = null;
            FrameTimer = 0;
            FrameIndex= 0;
            NextFrameIndex = 2;
            Finished = false;  // Flag to indicate if animation has finished playing
        }
        #endregion
    }
}
