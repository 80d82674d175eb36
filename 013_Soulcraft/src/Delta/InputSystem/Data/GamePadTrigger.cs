/*
 * Selects the left (0) or right (1) game pad trigger.
 */
namespace Delta.InputSystem.Data
{
    public enum GamePadTrigger
    {
        LeftTrigger,
        RightTrigger
    }
}
