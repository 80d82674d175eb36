/*
 * Holds a single touch button value, TouchPress, which is 0 and the default.
 */
namespace Delta.InputSystem.Buttons
{
    public enum TouchButton
    {
        TouchPress,
    }
}
