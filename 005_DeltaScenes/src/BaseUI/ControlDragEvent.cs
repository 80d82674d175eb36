using Delta.InputSystem;
using Delta.Scenes.Enums;

namespace Delta.Scenes.BaseUI
{
    /// <summary>
    ///   Callback delegate for when this control is dragged.
    /// </summary>
    public delegate void ControlDragEvent(BaseUIElement sender, DragState dragType, Command inputData);
}
