/*
 * Identifies an input device kind; None is 0 and the default.
 */
namespace Delta.InputSystem.Devices
{
    public enum DeviceType
    {
        None,
        Mouse,
        Keyboard,
        GamePad,
        Touch
    }
}
