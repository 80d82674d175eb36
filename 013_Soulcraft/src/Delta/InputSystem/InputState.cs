/*
 * Button states run from NotPressed (0) through Pressed and IsPressed to Released (3).
 */
namespace Delta.InputSystem
{
    public enum InputState
    {
        NotPressed,
        Pressed,
        IsPressed,
        Released

    }
}
