namespace Delta.Scenes.Enums
{
    /// <summary>
    ///   Defines the state of the current dragging event for <see cref="Delta.Scenes.BaseUI.ControlDragEvent" />.
    /// </summary>
    public enum DragState
    {
        /// <summary>
        /// The beginning of a drag operation.
        /// </summary>
        DragBegin,

        /// <summary>
        /// The dragging is in progress.
        /// </summary>
        DragMove,

        /// <summary>
        /// The drag operation ended.
        /// </summary>
        DragEnd
    }
}
