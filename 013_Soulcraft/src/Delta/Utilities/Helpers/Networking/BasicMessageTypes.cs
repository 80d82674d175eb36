/*
 * Byte-backed basic message kinds: Connect is 0 and TextMessage is 1.
 */
namespace Delta.Utilities.Helpers.Networking
{
    public enum BasicMessageTypes:byte
    {
        Connect,
        TextMessage,
    }
}
