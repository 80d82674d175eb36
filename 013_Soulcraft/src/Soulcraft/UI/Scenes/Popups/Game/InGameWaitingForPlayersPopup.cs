/*
 * Popup shown while the game waits for another player, reusing the pause popup's content layout.
 * Open fills the card row with an inactive waiting hint and a running progress tile, hides the
 * left button, turns the right one into Cancel and clears ClientIsReady. The owner calls
 * ClientConnected to show the joining player's name and ClientReady to mark readiness and close.
 * Cancel instead calls CloseDelegate and then closes.
 */
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Tiles;
using Delta.UserInterface.Base;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Scenes.Popups.Game
{
    public class InGameWaitingForPlayersPopup : InGameBasePopup
    {
        /// <summary>
        /// Reset to false on every Open and set only by ClientReady.
        /// </summary>
        public bool ClientIsReady { get; set; }

        public InGameWaitingForPlayersPopup() : this(false) { }

        public InGameWaitingForPlayersPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Right)
        {
            contentName = "InGamePaused";
        }

        public override void Open()
        {
            base.Open();

            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            tileCache.MoveFromScrollablePanel(cardPanel);

            HintTile hintTile = tileCache.Get<HintTile>();
            hintTile.SarielsHintText = Localization.Get("tilecontent_ingame_wait");
            hintTile.ShowDetailsButton = false;
            // No tile is made active and activeTile is not set here, so the card selection methods
            // have no starting tile.
            hintTile.Active = false;
            cardPanel.AddContent(hintTile);

            ProgressIndicatorTile loadingTile = tileCache.Get<ProgressIndicatorTile>();
            loadingTile.Refresh();
            loadingTile.State = ProgressTileState.Running;
            cardPanel.AddContent(loadingTile);

            if (buttonBar[3] != null)
            {
                buttonBar[3].ButtonLabel.Text = Localization.Get("button_cancel");
                buttonBar[3].Enable = true;
                buttonBar[3].Released += Button3Clicked;
                buttonBar[3].Visible = true;
            }

            if (buttonBar[0] != null)
            {
                buttonBar[0].Visible = false;
            }

            ClientIsReady = false;
        }

        protected void Button3Clicked(BaseControl sender)
        {
            // CloseDelegate, when set, is told before the popup closes.
            if (CloseDelegate != null)
                CloseDelegate(this);

            Close();
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            Identifier = "InGameWaitingForPlayersPopup";

            cardPanel = GetChild<ScrollablePanel>("ScrollablePanel0", true);
            popupHeader = GetChild<Label>("Headline", true);
            descriptionLabel = GetChild<Label>("Label0", true);

            popupHeader.Text = Localization.Get("popuphead_ingame_host");
            descriptionLabel.Text = Localization.Get("popuptext_ingame_wait");

            if (characterPanel != null)
                characterPanel.Visible = false;
        }

        public void ClientConnected(string username)
        {
            // Only the description changes; the popup stays open until ClientReady or Cancel.
            descriptionLabel.Text = Localization.Get("popuptext_ingame_connected", new string[] { username });
        }

        public void ClientReady()
        {
            ClientIsReady = true;

            Close();
        }
    }
}
