using Delta.Utilities.Datatypes;

namespace Delta.Scenes.BaseUI
{
    /// <summary>
    ///   Callback delegate for resizing the control.
    /// </summary>
    public delegate void ControlSizeEvent(BaseUIElement sender, Size newSize, Size oldSize);
}
