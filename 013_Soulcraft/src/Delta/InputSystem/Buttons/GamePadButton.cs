/*
 * Names each game pad control that can be read as a button, from face buttons to triggers and
 * stick presses.
 */
namespace Delta.InputSystem.Buttons
{
    public enum GamePadButton
    {
        GamePadA,
        GamePadB,
        GamePadX,
        GamePadY,
        GamePadLeft,
        GamePadRight,
        GamePadUp,
        GamePadDown,
        GamePadLeftStick,
        GamePadRightStick,
        GamePadStart,
        GamePadBack,
        GamePadLeftShoulder,
        GamePadRightShoulder,
        GamePadLeftTrigger,
        GamePadRightTrigger,
        GamePadLeftStickPressed,
        GamePadRightStickPressed,
        /// <summary>
        /// None is 18, not 0, so a default or zeroed GamePadButton reads as GamePadA rather than
        /// None.
        /// </summary>
        None
    }
}
