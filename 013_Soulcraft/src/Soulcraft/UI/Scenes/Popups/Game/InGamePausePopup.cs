/*
 * Pause popup listing what the run has earned so far. AssignReferences finds the card row, header
 * and description and hides the character panel. Each Open refills the row with a selected pause
 * hint and the reward tiles, where the pause type gets the Win-style result tile with base plus
 * bonus amounts. Open then labels the buttons as give up and resume.
 */
using Delta;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Scenes.Popups.Game
{
    public class InGamePausePopup : InGameBasePopup
    {
        private Label popupDescription;

        public InGamePausePopup() : this(false) { }
        public InGamePausePopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.GlobalAction)
        {
            contentName = "InGamePaused";
        }

        public override void Open()
        {
            base.Open();

            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            tileCache.MoveFromScrollablePanel(cardPanel);

            HintTile soulcraftTile = tileCache.Get<HintTile>();
            soulcraftTile.SarielsHintText = Localization.Get("popuptext_ingame_pause");
            soulcraftTile.ShowDetailsButton = false;
            soulcraftTile.Active = true;
            activeTile = soulcraftTile;

            cardPanel.AddContent(soulcraftTile);

            AddRewardTiles(tileCache);

            if (buttonBar[0] != null)
            {
                buttonBar[0].ButtonLabel.Text = Localization.Get("button_give_up");
                // The give-up button is enabled again on every opening.
                buttonBar[0].Enable = true;
            }

            if (buttonBar[3] != null)
                buttonBar[3].ButtonLabel.Text = Localization.Get("button_resume");
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            // These control names must exist in the InGamePaused content, which the
            // waiting-for-players popup also loads.
            cardPanel = GetChild<ScrollablePanel>("ScrollablePanel0", true);
            popupHeader = GetChild<Label>("Headline", true);
            popupDescription = GetChild<Label>("Label0", true);

            popupHeader.Text = Localization.Get("popuphead_ingame_pause");
            popupDescription.Text = Localization.Get("popuptext_ingame_rewards");

            if (characterPanel != null)
                characterPanel.Visible = false;
        }
    }
}
