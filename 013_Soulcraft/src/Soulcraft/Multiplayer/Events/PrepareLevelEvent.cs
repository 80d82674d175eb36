/*
 * Carries the host's level and player character to a joining client, which then starts that level.
 * ObjectHelper writes the level identifier and then the player, and ReadFromStream reads them back
 * in the same order.
 */
using System.IO;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Level;

namespace Soulcraft.Multiplayer.Events
{
    // Workflow:
    // The first player, the host, starts the game with the level intro
    // Other player joins
    // Host sends PrepareLevelEvent to the player containing the current level-information
    // Receiving player starts the LoadingScene, which will load the level and inform the host as soon as ready
    // Receiving player notifies the host an wait for the continue event
    // GetLevelEntities makes the host send the initial level entities
    // Receiving player deserializes the level-entities and notifies the host as soon as done loading
    // Host sends ContinuePreloadLevelEvent to both players
    // Client stops waiting and just loads his character while host contiues loading the remaining stuff

    public class PrepareLevelEvent : BaseNetworkEvent
    {
        /// <summary>
        /// Identifies the level to start; GetMetaLevel and GetCampaignLevel supply two of the
        /// arguments to TryStartLevel.
        /// </summary>
        private UniqueLevelIdentifier level;
        /// <summary>
        /// The host's player, handed to SetMultiplayerCharacter on the receiving side.
        /// </summary>
        private BasePlayer player;

        public PrepareLevelEvent()
            : this(null, null)
        {
        }

        public PrepareLevelEvent(UniqueLevelIdentifier level, BasePlayer player)
        {
            this.level = level;
            this.player = player;
        }

        public override void Execute()
        {
            // The character is set even when level is null, so it is already in place before any
            // level starts.
            MultiplayerSystem.Instance.SetMultiplayerCharacter(player);

            if (level != null)
            {
                Program.RootScene.TryStartLevel(level.GetMetaLevel(), level.GetCampaignLevel(), true);
            }
        }

        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            // The level must be written before the player, matching ReadFromStream.
            ObjectHelper.WriteToStream(writer, mode, level);
            ObjectHelper.WriteToStream(writer, mode, player);
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            level = ObjectHelper.ReadFromStream<UniqueLevelIdentifier>(reader, mode);
            player = ObjectHelper.ReadFromStream<BasePlayer>(reader, mode);
        }
    }
}
