/*
 * Lists UI input sources; unlike DeviceType, Touch is 3 and Gamepad is 4, so a cast between the
 * two swaps them.
 */
namespace Delta.UserInterface.Commands
{
    public enum InputDevice
    {
        None,
        Mouse,
        Keyboard,
        Touch,
        Gamepad
    }
}
