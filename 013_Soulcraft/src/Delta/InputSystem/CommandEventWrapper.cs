namespace Delta.InputSystem
{
    /// <summary>
    /// Names the event of a command that code raises itself instead of a device, for example
    /// "Click" when a gamepad button presses the focused button of a scene.
    /// </summary>
    public class CommandEventWrapper
    {
        public string EventName { get; private set; }

        public CommandEventWrapper(string eventName)
        {
            EventName = eventName;
        }
    }
}
