
namespace Soulcraft.Engine.Network
{
    /// <summary>
    /// Represents the basic message types.
    /// </summary>
    public enum BasicMessageTypes : byte
    {
        /// <summary>
        /// Connect
        /// </summary>
        Connect, //0
        /// <summary>
        /// Text message
        /// </summary>
        TextMessage, //1
    }
}
