namespace Delta.Utilities.Datatypes.Collisions
{
    /// <summary>
    /// Defines how rectangles are contained by one another
    /// </summary>
    public enum ContainmentType
    {
        /// <summary>
        /// Disjoint is 0, the default value, so an unset ContainmentType reads as no overlap.
        /// </summary>
        Disjoint = 0,
        Contains = 1,
        Intersects = 2
    }
}
