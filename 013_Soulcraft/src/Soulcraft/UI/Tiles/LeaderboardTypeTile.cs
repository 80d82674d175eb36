/*
 * Tile for one leaderboard: Refresh sets a shared localized title and picks the picture from
 * LeaderboardId. ShowOverlay makes the achievement API given by Type the active one, then asks
 * AchievementManager for the overlay of that leaderboard.
 */
using System;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Engine.Achievements;
using Soulcraft.UI.Scenes.Pages;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles
{
    [UICache]
    [HideFromEditor()]
    public class LeaderboardTypeTile : BaseTile
    {
        private Panel picturePanel;

        public AchievementAPIType Type { get; set; }
        /// <summary>
        /// This value picks the picture in Refresh, and its enum member name is the id sent to the
        /// overlay.
        /// </summary>
        public SoulcraftLeaderboard LeaderboardId { get; set; }

        public LeaderboardTypeTile() : this(false) { }

        public LeaderboardTypeTile(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "SarielTile";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            picturePanel = GetChild<Panel>("SarielPicture");
        }

        public override void Refresh()
        {
            base.Refresh();

            Title = Localization.Get("tilehead_sariel_leaderboard");
            // A LeaderboardId not listed here leaves the picture material as it was.
            switch (LeaderboardId)
            {
                case SoulcraftLeaderboard.HighestCharacterLevel:
                    picturePanel.DefaultMaterial.Name = "HighestCharacterLevel";
                    break;
                case SoulcraftLeaderboard.MostSoulsCollected:
                    picturePanel.DefaultMaterial.Name = "MostSoulsCollected";
                    break;
                case SoulcraftLeaderboard.MostTimePLayed:
                    picturePanel.DefaultMaterial.Name = "MostTimePLayed";
                    break;
                case SoulcraftLeaderboard.EnemiesKilled:
                    picturePanel.DefaultMaterial.Name = "HeartBroken";
                    break;
            }
        }

        public void ShowOverlay()
        {
            // The active API is set before the overlay call, so the overlay request follows the
            // Type of this tile.
            AchievementManager.SetActiveAPI(Type);
            // ToString on the enum gives the member name, such as "MostSoulsCollected", which is
            // used as the leaderboard id.
            AchievementManager.ShowLeaderboardOverlay(LeaderboardId.ToString());
        }
    }
}
