/*
 * Tells the other side to put an entity into its current level. The constructor registers the
 * entity and stores its id. Execute looks the entity up, sets its ParentLevel and adds it to
 * Program.RootScene.Level.
 */
using Soulcraft.Entities;
using Soulcraft.Level;

namespace Soulcraft.Multiplayer.Events
{
    public class AddToLevelEvent : BaseNetworkWithIdEvent
    {
        private BaseEntity entityToAdd;

        public AddToLevelEvent()
            : this(null)
        {
        }

        public AddToLevelEvent(BaseEntity entityToAdd)
        {
            this.entityToAdd = entityToAdd;

            if (entityToAdd != null)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(entityToAdd);
                NetworkIdList.Add(entityToAdd.NetworkId);
            }
        }

        public override void Execute()
        {
            // If the id list is empty or the id is unknown locally, the entity is null and nothing
            // is added.
            entityToAdd = NetworkIdList.Count > 0 ? MultiplayerSystem.Instance.ObjectManager.Get<BaseEntity>(NetworkIdList[0]) : null;
            if (entityToAdd != null)
            {
                SoulcraftLevel level = Program.RootScene.Level;
                entityToAdd.ParentLevel = level;
                Program.RootScene.Level.Add(entityToAdd);
            }
        }
    }
}
