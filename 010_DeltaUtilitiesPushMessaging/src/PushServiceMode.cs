/*
 * Lists the push services that a command or registration can target, each sent as one byte.
 */
namespace Delta.Utilities.PushMessaging
{
    public enum PushServiceMode
    {
        Unknown = 0,
        Android,
        Apple,
        Windows,
        WindowsPhone,
        WindowsDev
    }
}
