/*
 * Lists pointer and game pad event kinds; the type name matches Delta.InputSystem.InputState, so
 * qualify it where both are imported.
 */
namespace Delta.UserInterface.Commands
{
    public enum InputState
    {
        Move,

        Pressed,

        Released,

        Drag,

        DragReleased,

        DragStart,
        GamePadReleased,
        GamePadPressed,
    }
}
