/*
 * Maps network ids to objects and moves object state between peers. Register hands out ids, and
 * events use Get to turn received ids back into objects. StoreUpdateObjects buffers incoming
 * updates, and Process applies them later and then runs the queued reference callbacks. Send
 * pushes queued creations to every client and, on the host only, sends changed objects at a
 * throttled rate. Each shared list has its own lock, taken both by producers and by Process or
 * Send.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Networking;
using Soulcraft.Entities;
using Soulcraft.Entities.Trigger;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Multiplayer.Events;
using Soulcraft.Skills;
using Soulcraft.UI.Scenes.Popups.Menu;

namespace Soulcraft.Multiplayer.Messages;

public class ObjectManager : BaseManager
{
    /// <summary>
    /// Every registered object, keyed by network id; Get, updates and removals all look objects up
    /// here.
    /// </summary>
    private Dictionary<int, INetworkObject> networkObjectMap;
    private List<byte[]> storedUpdateList;
    /// <summary>
    /// The next id to hand out; it starts at 0, and Dispose resets it to 0.
    /// </summary>
    private int nextNetworkId;

    private List<INetworkObject> sendCreateList;
    /// <summary>
    /// Entities tracked for a joining client; SendCreateLevelEntites queues all of them for
    /// creation.
    /// </summary>
    private List<BaseEntity> levelObjects;
    /// <summary>
    /// Deferred callbacks that assign references by id; Process runs them and then empties the
    /// list.
    /// </summary>
    private List<AssignReferenceContainer<INetworkObject>> assignReferenceList;
    private List<AssignReferenceListContainer<INetworkObject>> assignReferenceListList;

    public ObjectManager()
    {
        nextNetworkId = 0;

        networkObjectMap = new Dictionary<int, INetworkObject>();
        storedUpdateList = new List<byte[]>();

        sendCreateList = new List<INetworkObject>();
        levelObjects = new List<BaseEntity>();
        assignReferenceList = new List<AssignReferenceContainer<INetworkObject>>();
        assignReferenceListList = new List<AssignReferenceListContainer<INetworkObject>>();
    }

    public void Register(INetworkObject networkObject)
    {
        lock (networkObjectMap)
        {
            // Only a negative id counts as unassigned, so an object that already has an id keeps
            // it. Example: with the counter at 4, the object gets id 4 and the counter moves to 5.
            if (networkObject.NetworkId < 0)
            {
                int nextNetworkId = this.nextNetworkId++;

                networkObject.NetworkId = nextNetworkId; 
            }

            // A second registration under the same id is ignored, and the first object keeps the
            // slot.
            if (!networkObjectMap.ContainsKey(networkObject.NetworkId))
            {
                networkObjectMap.Add(networkObject.NetworkId, networkObject);
            }
        }
    }

    /// <summary>
    /// Returns default(T) with a warning for an unknown id; an object of another type makes the
    /// cast throw InvalidCastException.
    /// </summary>
    public T Get<T>(int networkId)
    {
        INetworkObject networkObject = null;
        if (networkObjectMap.TryGetValue(networkId, out networkObject))
        {
            return (T)networkObject;
        }

        Log.Warning("Get: Unknown networkId: " + networkId);
        return default(T);
    }

    public void StoreUpdateObjects(BinaryReader data)
    {
        // Reads up to the stream's full length from the current position, so bytes already
        // consumed make the copy shorter. The copy lets the data be applied later by Process.
        byte[]       bytes = data.ReadBytes((int)data.BaseStream.Length);
        lock (storedUpdateList)
        {
            storedUpdateList.Add(bytes);
        }
    }

    public override void Process()
    {
        // The lock is held for the whole drain, so StoreUpdateObjects waits until every stored
        // buffer has been applied and the list cleared.
        lock (storedUpdateList)
        {
            foreach (byte[] bytes in storedUpdateList)
            {
                MemoryStream memoryStream = new MemoryStream(bytes);
                BinaryReader data = new BinaryReader(memoryStream);

                // Buffer layout: an int record count, then for each record an int network id and a
                // mode byte, followed by that mode's payload. A Create record still carries an id,
                // which is not used; a Remove record has no payload.
                int count = data.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    int networkId = data.ReadInt32();
                    UpdateMode mode = (UpdateMode)data.ReadByte();
                    switch (mode)
                    {
                        case UpdateMode.UpdateFull:
                            UpdateObject(networkId, data, ReadWriteMode.Full);
                            break;
                        case UpdateMode.UpdatePartial:
                            UpdateObject(networkId, data, ReadWriteMode.Partial);
                            break;
                        case UpdateMode.Create:
                            CreateObject(data);
                            break;
                        case UpdateMode.Remove:
                            RemoveObject(networkId);
                            break;
                        default:
                            Log.Warning("Unknown update mode: " + mode);
                            break;
                    }
                }

                memoryStream.Close();
            }

            storedUpdateList.Clear();
        }

        // Reference callbacks run only after every stored buffer in this pass has been applied,
        // and each list is cleared so a callback fires only once.
        lock (assignReferenceList)
        {
            foreach (AssignReferenceContainer<INetworkObject> container in assignReferenceList)
            {
                container.Execute();
            }
            assignReferenceList.Clear();
        }

        lock (assignReferenceListList)
        {
            foreach (AssignReferenceListContainer<INetworkObject> container in assignReferenceListList)
            {
                container.Execute();
            }
            assignReferenceListList.Clear();
        }
    }

    private void UpdateObject(int networkId, BinaryReader reader, ReadWriteMode mode)
    {
        INetworkObject networkObject = null;
        if (networkObjectMap.TryGetValue(networkId, out networkObject))
        {
            // The object reads its own payload, so it must consume exactly what was written for
            // this record; otherwise the next record's id is read from the wrong place.
            networkObject.ReadFromStream(reader, mode);
        }
        else
        {
            Log.Warning("UpdateObject: Unknown networkId: " + networkId);
        }
    }

    private void CreateObject(BinaryReader reader)
    {
        // Deserializes the object with ObjectHelper in Full mode; no map entry is added here.
        INetworkObject networkObject = ObjectHelper.ReadFromStream<INetworkObject>(reader, ReadWriteMode.Full);
    }

    private void RemoveObject(int networkId)
    {
        lock (networkObjectMap)
        {
            INetworkObject networkObject = null;
            if (networkObjectMap.TryGetValue(networkId, out networkObject))
            {
                // Resetting the id to -1 lets a later Register give the object a fresh id.
                networkObject.NetworkId = -1;
                networkObjectMap.Remove(networkId);
            }
            else
            {
                Log.Warning("RemoveObject: Unknown networkId: " + networkId);
            }
        }
    }

    public override void Send()
    {
        lock (sendCreateList)
        {
            // Creations are sent before any updates in this pass, and the list is cleared only
            // after every client has received it.
            if (sendCreateList.Count > 0)
            {
                List<ClientData> clientDataList = MultiplayerSystem.Instance.GetClientList();
                foreach (ClientData client in clientDataList)
                {
                    MultiplayerSystem.Instance.SendCreateObjects(client, sendCreateList);
                }
                sendCreateList.Clear();
            }
        }

        // Only the host sends updates, and BralaVan.Time.CheckEvery(0.02f) limits how often this
        // branch runs.
        if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host && BralaVan.Time.CheckEvery(0.02f))
        {
            IList<INetworkObject> sendUpdateList = new List<INetworkObject>();
            lock (networkObjectMap)
            {
                foreach (INetworkObject networkObject in networkObjectMap.Values)
                {
                    if (networkObject.Sync == SyncMode.Full || networkObject.Sync == SyncMode.Partial)
                    {
                        // WantSync is cleared when the object is picked, so it is sent again only
                        // after it is flagged anew. Objects with any other Sync mode are never
                        // sent here.
                        if (networkObject.WantSync)
                        {
                            sendUpdateList.Add(networkObject);
                            networkObject.WantSync = false;
                        }
                    }
                }
            }

            if (sendUpdateList.Count > 0)
            {
                List<ClientData> clientDataList = MultiplayerSystem.Instance.GetClientList();
                foreach (ClientData client in clientDataList)
                {
                    MultiplayerSystem.Instance.SendUpdateObjects(client, sendUpdateList);
                }
            }
        }
    }

    public void SendCreateLevelEntites()
    {
        lock (levelObjects)
        {
            // Every level object is queued for creation, but only those with ClientAddToLevel also
            // get an AddToLevelEvent. Those constructors register each entity, giving it an id if
            // it had none.
            this.AddToCreateList(levelObjects);

            IList<BaseNetworkEvent> eventList = new List<BaseNetworkEvent>();
            foreach (BaseEntity levelObject in levelObjects)
            {
                if (levelObject.ClientAddToLevel)
                {
                    eventList.Add(new AddToLevelEvent(levelObject));
                }
            }
            MultiplayerSystem.Instance.EventManager.AddSendEvent(eventList);
        }
    }

    public void AddToCreateList(INetworkObject networkObject)
    {
        lock (sendCreateList)
        {
            sendCreateList.Add(networkObject);
        }
    }

    public void AddToCreateList<T>(IList<T> networkObjectList)
        where T : INetworkObject
    {
        lock (sendCreateList)
        {
            foreach (T networkObject in networkObjectList)
            {
                sendCreateList.Add(networkObject);
            }
        }
    }

    public void AddToLevelList(BaseEntity entity)
    {
        lock (levelObjects)
        {
            levelObjects.Add(entity);
        }
    }

    public void RemoveFromLevelList(BaseEntity entity)
    {
        lock (levelObjects)
        {
            levelObjects.Remove(entity);
        }
    }

    public void AddAssignReferenceCallback<T>(AssignReferenceContainer<T> assignReferenceContainer)
        where T : INetworkObject
    {
        lock (assignReferenceList)
        {
            // The typed container is wrapped in one over INetworkObject so that all callbacks
            // share one list. The wrapper casts back to T, which throws if the resolved object has
            // another type.
            assignReferenceList.Add(new AssignReferenceContainer<INetworkObject>(assignReferenceContainer.NetworkId, delegate (INetworkObject networkObject)
            {
                assignReferenceContainer.AssignCallback((T)networkObject);
            }));
        }
    }

    public void AddAssignReferenceListCallback<T>(AssignReferenceListContainer<T> assignReferenceListContainer)
        where T : INetworkObject
    {
        lock (assignReferenceListList)
        {
            assignReferenceListList.Add(new AssignReferenceListContainer<INetworkObject>(assignReferenceListContainer.NetworkIdList, delegate (IList<INetworkObject> networkObjectList)
            {
                IList<T> list = new List<T>();
                foreach(INetworkObject networkObject in networkObjectList)
                {
                    list.Add((T)networkObject);
                }

                assignReferenceListContainer.AssignCallback(list);
            }));
        }
    }

    public void Dispose()
    {
        // Every registered object gets id -1 and the counter restarts at 0, so the next session
        // hands out ids from 0 again.
        foreach (var networkObject in networkObjectMap.Values)
        {
            networkObject.NetworkId = -1;
        }
        networkObjectMap.Clear();
        levelObjects.Clear();
        nextNetworkId = 0;
    }
}
