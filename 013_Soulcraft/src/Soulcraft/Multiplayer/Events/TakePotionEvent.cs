/*
 * Replicates a player drinking a potion. Only the player's network id travels, because the stream
 * methods are not overridden. Execute resolves the player from the first id and calls UsePotion.
 * An unresolved id makes the event a no-op.
 */
using Soulcraft.Entities.Units.Player;

// ReSharper disable once CheckNamespace
namespace Soulcraft.Multiplayer.Events
{
    public class TakePotionEvent : BaseNetworkWithIdEvent
    {
        #region Private Variables

        private BasePlayer player;

        #endregion


        #region Public Constructors

        public TakePotionEvent()
            : this(null)
        {
        }

        public TakePotionEvent(BasePlayer player)
        {
            this.player = player;

            if (player != null)
            {
                // Registering the player gives it a network id, which is stored as the event's
                // only id.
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
                player.UsePotion(true);
            }
        }

        #endregion
    }
}
