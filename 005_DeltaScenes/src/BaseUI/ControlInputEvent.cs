using Delta.InputSystem;
using Delta.Utilities.Datatypes;

namespace Delta.Scenes.BaseUI
{
    /// <summary>
    ///   Callback delegate for when an input event is triggered on the parent element.
    /// </summary>
    public delegate void ControlInputEvent(BaseUIElement sender, Command inputData);
}
