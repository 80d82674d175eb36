/*
 * Internal record of one playing animation's elapsed, remaining and total time, plus the
 * animations it blends toward.
 */
using Delta.Utilities.Datatypes;

namespace Delta.Rendering.Models.Animations
{
    struct ActiveAnimationData
    {
        public float ElapsedTime;

        public float RemainingTime;

        public float TotalTime;
        public AnimationData animation;

        /// <summary>
        /// In a default struct this count is zero and blendingAnimation is null.
        /// </summary>
        public int NumberOfBlendTargets;
        public AnimationData[] blendingAnimation;
        public float blendingTime;
    }
}
