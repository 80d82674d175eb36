/*
 * Removes an entity from the current level on the other side. The constructor registers the entity
 * and stores its id, and Execute resolves the id and removes the entity from
 * Program.RootScene.Level.
 */
using Soulcraft.Entities;

namespace Soulcraft.Multiplayer.Events
{
    public class RemoveFromLevelEvent : BaseNetworkWithIdEvent
    {
        private BaseEntity entityToRemove;

        public RemoveFromLevelEvent()
            : this(null)
        {
        }

        public RemoveFromLevelEvent(BaseEntity entityToRemove)
        {
            this.entityToRemove = entityToRemove;

            if (entityToRemove != null)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(entityToRemove);
                NetworkIdList.Add(entityToRemove.NetworkId);
            }
        }

        public override void Execute()
        {
            // If the id is missing or unknown, the entity is null and nothing is removed.
            entityToRemove = NetworkIdList.Count > 0 ? MultiplayerSystem.Instance.ObjectManager.Get<BaseEntity>(NetworkIdList[0]) : null;
            if (entityToRemove != null)
            {
                Program.RootScene.Level.Remove(entityToRemove);
            }
        }
    }
}
