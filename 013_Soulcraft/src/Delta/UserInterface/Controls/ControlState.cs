/*
 * Lists pointer interaction states for a control; None is 0 and the default.
 */
namespace Delta.UserInterface.Controls
{
    public enum ControlState
    {
        None,
        Entered,
        Hovered,
        Pressed,
        Released,
        Leaved,
        PressLeaved,
        ReleasedOutside,
    }
}
