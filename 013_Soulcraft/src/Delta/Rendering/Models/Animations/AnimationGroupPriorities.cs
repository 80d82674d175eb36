namespace Delta.Rendering.Models.Animations
{
    /// <summary>
    /// The priority for each animation to determine which ones take priority.
    /// Animations with higher priority mask out bones from animations of a lower priority.
    /// </summary>
    public enum AnimationGroupPriorities
    {
        /// <summary>
        /// Sits below Lowest, so any active priority outranks it. Values rise by one up to Highest
        /// at 4, so comparing them numerically gives the masking order.
        /// </summary>
        Deactivated = -1,
		/// <summary>
		/// Lowest animations priority.
		/// </summary>
		Lowest = 0,
        /// <summary>
        /// Low animations priority.
        /// </summary>
        Low = 1,
        /// <summary>
        /// Normal animation priority.
        /// </summary>
        Normal = 2,
        /// <summary>
        /// High animation priority.
        /// </summary>
        High = 3,
        /// <summary>
        /// The highest·animation priority.
        /// </summary>
        Highest = 4
    }
}
