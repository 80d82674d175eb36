namespace Delta.Scenes.Enums
{
    /// <summary>
    ///   Defines the anchor for this UI element. It is used for relative positioning.
    ///   The anchor point defines the origin (0;0) of this element.
    /// </summary>
    public enum AnchorType
    {
        /// <summary>
        ///   If the control is nested in the element, this element positions the control relative
        ///   to its parent.
        /// </summary>
        None,

        /// <summary>
        ///   The control positions itself relative to its center.
        /// </summary>
        Middle,

        /// <summary>
        ///   The control positions itself relative to its top-left  corner.
        /// </summary>
        TopLeft,

        /// <summary>
        ///   The control positions itself relative to its top-center position.
        /// </summary>
        Top,

        /// <summary>
        ///   The control positions itself relative to its top-right  corner.
        /// </summary>
        TopRight,

        /// <summary>
        ///   The control positions itself relative to its middle-right position.
        /// </summary>
        Right,

        /// <summary>
        ///   The control positions itself relative to its bottom-right  corner.
        /// </summary>
        BottomRight,

        /// <summary>
        ///   The control positions itself relative to its bottom-center position.
        /// </summary>
        Bottom,

        /// <summary>
        ///   The control positions itself relative to its bottom-left corner.
        /// </summary>
        BottomLeft,

        /// <summary>
        ///   The control positions itself relative to its middle-left position.
        /// </summary>
        Left
    }
}
