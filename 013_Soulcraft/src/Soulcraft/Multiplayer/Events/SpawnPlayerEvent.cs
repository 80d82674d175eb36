/*
 * Replicates placing a player at a position facing a direction. The player is identified by its
 * network id, and the two vectors follow the base data in the order position, direction. Execute
 * resolves the player from the first id, teleports it and then sets its direction. If no player is
 * found under that id, the event is ignored.
 */
using System.IO;
using Soulcraft.Entities.Units.Player;
using Vector = Delta.Utilities.Datatypes.Vector;

// ReSharper disable once CheckNamespace
namespace Soulcraft.Multiplayer.Events
{
    public class SpawnPlayerEvent : BaseNetworkWithIdEvent
    {
        #region Private Variables

        private BasePlayer player;

        private Vector position;

        private Vector direction;

        #endregion


        #region Public Constructors

        public SpawnPlayerEvent()
            : this(null, Vector.Zero, Vector.Zero)
        {
        }

        public SpawnPlayerEvent(BasePlayer player, Vector position, Vector direction)
        {
            this.player = player;
            this.position = position;
            this.direction = direction;

            if (player != null)
            {
                MultiplayerSystem.Instance.ObjectManager.Register(player);

                NetworkIdList.Add(player.NetworkId);
            }
        }

        #endregion


        #region Public Methods

        public override void Execute()
        {
            player = MultiplayerSystem.Instance.ObjectManager.Get<BasePlayer>(NetworkIdList[0]);

            if (player != null)
            {
                // Teleport is used to move the player to the transmitted position, and the
                // direction is set only after the move.
                player.Teleport(position);

                player.Direction = direction;
            }
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            position.Save(writer);
            // This order must match ReadFromStream: position first, then direction.
            direction.Save(writer);
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            position = Vector.LoadProperty(reader);
            direction = Vector.LoadProperty(reader);
        }

        #endregion
    }
}
