using Delta;

namespace Soulcraft.Multiplayer
{
    /// <summary>
    /// Specifies the different multiplayer message types.
    /// </summary>
    public enum MultiplayerMessage
    {
        /// <summary>
        /// Sent by the client to establish servers the new client connection.
        /// </summary>
        ClientConnect,//0
        /// <summary>
        /// Sent from anyone to anybody to simply transfer text data.
        /// </summary>
        TextMessage,//1
        /// <summary>
        /// Sent from the server to all clients to update their network objects with the current information.
        /// </summary>
        ServerUpdateObjects,//2
        /// <summary>
        /// Sent by anyone to create a network event on all other network objects.
        /// </summary>
        Event//3
    }
}
