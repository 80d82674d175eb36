namespace Delta.Scenes.Enums
{
    /// <summary>
    ///   Defines a state for an instance of <see cref="Delta.Scenes.BaseUI.BaseUIElement" />.
    /// </summary>
    public enum ControlState : byte
    {
        /// <summary>
        ///   Control is not visible.
        /// </summary>
        Invisible,

        /// <summary>
        ///   Control is disabled.
        /// </summary>
        Disabled,

        /// <summary>
        ///   Control is enabled.
        /// </summary>
        Enabled,

        /// <summary>
        ///   Control is hovered by the user.
        /// </summary>
        Hovered,

        /// <summary>
        ///   Control is pressed by the user.
        /// </summary>
        Pressed
    };
}
