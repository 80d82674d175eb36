/*
 * Confirmation popup for giving up a level, which turns its two buttons into events for the
 * caller. The left button raises GiveUpVerified and the back action raises Cancelled. Both events
 * are invoked directly, so a handler must be subscribed before either button is used. Open
 * rebuilds the card row with a selected surrender hint followed by the reward tiles, which show
 * the GiveUp-style bonus summary.
 */
using Delta;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Scenes.Popups.Game
{
    public class InGameGiveUpPopup : InGameBasePopup
    {
        private SoulcraftLabel popupDescription;
        public event ControlEvent GiveUpVerified;
        public event ControlEvent Cancelled;

        public InGameGiveUpPopup() : this(false) { }
        public InGameGiveUpPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.GlobalAction)
        {
            contentName = "InGamePausedReallyGiveUp";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            // This layout's card row is ScrollablePanel1, unlike the other in-game popups.
            cardPanel = GetChild<ScrollablePanel>("ScrollablePanel1", true);
            popupHeader = GetChild<Label>("Headline", true);
            popupDescription = GetChild<SoulcraftLabel>("HelpTextLabel0", true);

            popupHeader.Text = Localization.Get("popuphead_ingame_surrender");
            popupDescription.Text = Localization.Get("popuptext_ingame_youlose");

            if (characterPanel != null)
                characterPanel.Visible = false;

            if (buttonBar[0] != null)
            {
                // Attached once here, when the references are assigned, not on every Open.
                buttonBar[0].Released += OnVerifyReleased;
                buttonBar[0].ActionState = Soulcraft.UI.Buttons.ActionButtonState.Giveup;
            }
            if (buttonBar[3] != null)
                buttonBar[3].ActionState = Soulcraft.UI.Buttons.ActionButtonState.Back;
        }

        public override void Open()
        {
            base.Open();

            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            tileCache.MoveFromScrollablePanel(cardPanel);

            HintTile soulcraftTile = tileCache.Get<HintTile>();
            soulcraftTile.SarielsHintText = Localization.Get("popuptext_ingame_surrender");
            soulcraftTile.ShowDetailsButton = false;
            soulcraftTile.Active = true;
            activeTile = soulcraftTile;

            cardPanel.AddContent(soulcraftTile);

            AddRewardTiles(tileCache);

            if (buttonBar[0] != null)
                buttonBar[0].ButtonLabel.Text = Localization.Get("button_give_up_confirm");

            if (buttonBar[3] != null)
                buttonBar[3].ButtonLabel.Text = Localization.Get("button_resume");

            // Refreshed after the button texts change, so the gamepad context follows the new
            // labels.
            Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
        }

        void OnVerifyReleased(BaseControl sender)
        {
            GiveUpVerified(sender);
        }

        /// <summary>
        /// Replaces the base back behaviour: the resume button only raises Cancelled and does not
        /// close the popup, which is left to the subscriber.
        /// </summary>
        public override void OnBack(BaseControl sender)
        {
            Cancelled(sender);
        }
    }
}
