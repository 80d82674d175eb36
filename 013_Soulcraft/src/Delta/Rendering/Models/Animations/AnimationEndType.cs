using System.Collections.Generic;

namespace Delta.Rendering.Models.Animations
{
    /// <summary>
    /// GoIdle is zero, so an unset end type reads as GoIdle.
    /// </summary>
    public enum AnimationEndType
    {
        /// <summary>
        /// Automatically Returs to Idle
        /// </summary>
        GoIdle,
        /// <summary>
        /// Pick Next in Play List
        /// </summary>
        PickNext,

        None // run anim to end and stays there (no auto idle back)
    }
}
