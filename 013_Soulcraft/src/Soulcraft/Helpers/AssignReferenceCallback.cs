using Soulcraft.Multiplayer;
using System.Collections.Generic;

namespace Soulcraft.Helpers
{
    /// <summary>
    /// Represents a generic callback used to notify network packets that a reference is already set.
    /// </summary>
    /// <typeparam name="T">The type of the object that should be cast after the packet receipt.</typeparam>
    /// <param name="networkObject">The network object.</param>
    public delegate void AssignReferenceCallback<T>(T networkObject) where T : INetworkObject;

    /// <summary>
    /// Like AssignReferenceCallback but delivers a list of network objects; T must implement
    /// INetworkObject.
    /// </summary>
    public delegate void AssignReferenceListCallback<T>(IList<T> networkObjectList) where T : INetworkObject;
}
