/*
 * Holds a network id and a callback, so that the object with that id can be looked up later in the
 * multiplayer object manager and passed to the callback.
 */
using Soulcraft.Helpers;

namespace Soulcraft.Multiplayer.Messages
{
    public class AssignReferenceContainer<T> where T : INetworkObject
    {
        public int NetworkId { get; private set; }
        public AssignReferenceCallback<T> AssignCallback { get; private set; }

        public AssignReferenceContainer(int networkId, AssignReferenceCallback<T> assignCallback)
        {
            NetworkId = networkId;
            AssignCallback = assignCallback;
        }

        public void Execute()
        {
            // The lookup runs when Execute is called, not when the container is built.
            AssignCallback(MultiplayerSystem.Instance.ObjectManager.Get<T>(NetworkId));
        }
    }
}
