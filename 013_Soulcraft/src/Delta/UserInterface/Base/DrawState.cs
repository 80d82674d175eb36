namespace Delta.UserInterface.Base
{
    /// <summary>
    /// Default is zero, so a new element starts in the Default state.
    /// </summary>
    public enum DrawState
    {
        /// <summary>
        /// Element is just normal there
        /// </summary>
        Default,
        /// <summary>
        /// Element gets hovered
        /// </summary>
        Hovered,
        /// <summary>
        /// Elements gets pressed
        /// </summary>
        Pressed
    }
}
