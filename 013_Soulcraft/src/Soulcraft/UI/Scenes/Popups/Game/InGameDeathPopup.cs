/*
 * Revive popup shown after the player dies, with a give-up button on the left and a revive button
 * on the right. AssignReferences finds the controls and sets the fixed texts. It also hides the
 * character's name, XP and soul displays, leaving the gold price label. Open shows the account's
 * gold and rebuilds the card row with a selected hint tile followed by the reward tiles. It then
 * labels the revive button by GoldCost and finally refreshes the gamepad button context.
 */
using Soulcraft.Entities.Units.Player;
using Soulcraft.Level;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using BralaVan;
using Soulcraft.Multiplayer;
using Soulcraft.Engine;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Base;
using Soulcraft.UI.Buttons;

namespace Soulcraft.UI.Scenes.Popups.Game
{
    public class InGameDeathPopup : InGameBasePopup
    {
        private Delta.UserInterface.Controls.Label instructionLabel;
        private Delta.UserInterface.Controls.Label characterGoldLabel;
    
        /// <summary>
        /// The revive price in gold. Zero makes the revive button free and drops the amount from
        /// its label.
        /// </summary>
        public Delta.Utilities.Datatypes.AntiHack.SecureLong GoldCost { get; set; }

        public InGameDeathPopup() : this(false) { }
        public InGameDeathPopup(bool construcFromContent) : base(construcFromContent, ButtonFlags.GlobalAction)
        {
            contentName = "InGameDeathRevive";
        }

        public override void GetPreloadData(BasePreloadData data)
        {
            base.GetPreloadData(data);

            // Adds the Revive effect to what the base preloads.
            data.AddEffect("Revive", 1);
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            cardPanel = GetChild<ScrollablePanel>("ScrollablePanel0", true);
            popupHeader = GetChild<Label>("Headline", true);
            instructionLabel = GetChild<Label>("InstructionLabel", true);

            popupHeader.Text = Localization.Get("popuphead_ingame_revive");
            instructionLabel.Text = Localization.Get("popuptext_ingame_youlose");

            if (characterNameLabel != null)
                characterNameLabel.Visible = false;

            if (characterExperiencePanel != null)
                characterExperiencePanel.Visible = false;

            if (characterSoulPanel != null)
                characterSoulPanel.Visible = false;

            if (characterGoldPanel != null)
            {
                characterGoldLabel = characterGoldPanel.GetChild<Delta.UserInterface.Controls.Label>("GoldPrice", true);
            }

            if (buttonBar[0] != null)
                buttonBar[0].ActionState = Soulcraft.UI.Buttons.ActionButtonState.Giveup;
            
            if (buttonBar[3] != null)
                buttonBar[3].ActionState = Soulcraft.UI.Buttons.ActionButtonState.Gold;
        }

        public override void Open()
        {
            base.Open();

            // Detaches OnBack from the revive button, so releasing it does not run the back
            // handler.
            if (buttonBar[3] != null)
                buttonBar[3].Released -= OnBack;

            if (characterGoldLabel != null)
                characterGoldLabel.Text = rootScene.AccountData.Gold.ToString();

            // Without a root scene, the card row and the button labels are left as they are.
            if (Program.RootScene == null)
                return;

            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            // Tiles left in cardPanel from an earlier opening go into the cache first, so the Get
            // calls below can hand them out again.
            tileCache.MoveFromScrollablePanel(cardPanel);

            HintTile soulcraftTile = tileCache.Get<HintTile>();
            soulcraftTile.SarielsHintText = Localization.Get("popuptext_ingame_revive");
            soulcraftTile.ShowDetailsButton = false;
            soulcraftTile.Active = true;
            activeTile = soulcraftTile;

            cardPanel.AddContent(soulcraftTile);

            // Because this is a death popup, the reward row gets the GiveUp-style result tile,
            // which holds bonus amounts only.
            AddRewardTiles(tileCache);

            if (buttonBar[0] != null)
            {
                buttonBar[0].ButtonLabel.Text = Localization.Get("button_give_up");
                buttonBar[0].Enable = true;
            }

            if (buttonBar[3] != null)
            {
                string buttonText = "";
                // A GoldCost of 150 puts 150 into the revive label with the Gold state. A cost of
                // 0 passes an empty string and uses the Free state.
                if ((long)GoldCost != 0)
                {
                    buttonText = GoldCost.ToString();
                    buttonBar[3].ActionState = Soulcraft.UI.Buttons.ActionButtonState.Gold;
                }
                else
                    buttonBar[3].ActionState = Soulcraft.UI.Buttons.ActionButtonState.Free;

                buttonBar[3].ButtonLabel.Text = Localization.Get("button_revive", new string[] { buttonText });

                // Multiplayer clients get no revive button.
                if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client)
                    buttonBar[3].Visible = false;
            }

            Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
        }
    }
}
