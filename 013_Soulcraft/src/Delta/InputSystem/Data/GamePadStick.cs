/*
 * Selects the left (0) or right (1) game pad stick.
 */
namespace Delta.InputSystem.Data
{
    public enum GamePadStick
    {
        LeftStick,
        RightStick
    }
}
