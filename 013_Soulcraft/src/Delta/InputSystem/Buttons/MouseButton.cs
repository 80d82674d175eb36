/*
 * Identifies five mouse buttons; MouseLeft is 0 and so the default.
 */
namespace Delta.InputSystem.Buttons
{
    public enum MouseButton
    {
        MouseLeft,
        MouseMiddle,
        MouseRight,
        MouseExtraOne,
        MouseExtraTwo
    }
}
