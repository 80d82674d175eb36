using System;

namespace Delta.Rendering.Models.Animations
{
    /// <summary>
    /// Animation play modes
    /// </summary>
    public enum AnimationPlayType
    {
        /// <summary>
        /// Play Animation in order and Stop on end
        /// </summary>
        Normal,
        /// <summary>
        /// Chooses Animations completely random
        /// </summary>
        Random,
        /// <summary>
        /// Plays Animations in order
        /// </summary>
        Sequential,
        /// <summary>
        /// Plays all in order and restart - this means animations can not contain pauses
        /// </summary>
        SequentialAuto,
        /// <summary>
        /// going to stop
        /// </summary>
        Stopping
    }
}
