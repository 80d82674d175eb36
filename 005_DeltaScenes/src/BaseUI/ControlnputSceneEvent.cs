using Delta.InputSystem;

namespace Delta.Scenes.BaseUI
{
    /// <summary>
    ///   Callback delegate for when an input event is triggered on the parent scene.
    /// </summary>
    public delegate void ControlnputSceneEvent(BaseUIScene sender, Command inputDate);
}
