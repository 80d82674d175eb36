/*
 * Holds a list of network ids and a callback that receives the matching objects, all looked up in
 * the multiplayer object manager when Execute runs.
 */
using Soulcraft.Helpers;
using System.Collections.Generic;

namespace Soulcraft.Multiplayer.Messages
{
    public class AssignReferenceListContainer<T> where T : INetworkObject
    {
        public IList<int> NetworkIdList { get; private set; }
        public AssignReferenceListCallback<T> AssignCallback { get; private set; }

        public AssignReferenceListContainer(IList<int> networkIdList, AssignReferenceListCallback<T> assignCallback)
        {
            NetworkIdList = networkIdList;
            AssignCallback = assignCallback;
        }

        public void Execute()
        {
            IList<T> objId = new List<T>();
            // The result keeps the order of NetworkIdList with one entry per id, so duplicate ids
            // give duplicate entries and an empty list passes an empty list to the callback.
            foreach (int id in NetworkIdList)
            {
                objId.Add(MultiplayerSystem.Instance.ObjectManager.Get<T>(id));
            }
            AssignCallback(objId);
        }
    }
}
