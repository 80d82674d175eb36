/*
 * Shows a defeat popup that points the player at ways to recover. Open fills the advert sections
 * with localized text and images and wires up four buttons; each closes the popup and switches to
 * a different page tab. Open adds the Released handlers and Close removes the same ones, so the
 * two must stay paired or reopening would fire a handler more than once.
 */
using Delta.UserInterface.Controls;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Tracker;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [UICache]
    public class DefeatInfoPopup : BaseDetailPopup
    {        
        /// <summary>
        /// Label, detail label and picture for each advert section; Open null-checks the quest and
        /// potion ones before setting them.
        /// </summary>
        private Label questLabel;
        private Label questLabelSmall;
        private Panel questPicture;

        private Label shopLabel;
        private Label shopLabelSmall;
        private Panel shopPicture;

        private Label potionLabel;
        private Label potionLabelSmall;
        private Panel potionPicture;

        public DefeatInfoPopup() : this(false) { }

        public DefeatInfoPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Right)
        {
            contentName = "DefeatInfoPopup";
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            questLabel = this.GetChild<Label>("QuestLabel", true);
            questLabelSmall = this.GetChild<Label>("QuestLabelSmall", true);
            questPicture = this.GetChild<Panel>("QuestPicture", true);

            shopLabel = this.GetChild<Label>("ShopLabel", true);
            shopLabelSmall = this.GetChild<Label>("ShopLabelSmall", true);
            shopPicture = this.GetChild<Panel>("ShopPicture", true);

            potionLabel = this.GetChild<Label>("PotionLabel", true);
            potionLabelSmall = this.GetChild<Label>("PotionLabelSmall", true);
            potionPicture = this.GetChild<Panel>("PotionPicture", true);
        }

        public override void Open()
        {
            // Records the defeat with the tracker before the base setup runs, passing the player's
            // level; the other arguments are fixed values.
            Tracker.Instance.TrackEvent(21, this.Player.Level, 0, 10, 0, "");
            base.Open();

            HeaderText = Localization.Get("popuphead_defeat_hearts");

            if (questLabel != null)
            {
                questLabel.Text = Localization.Get("popuptext_defeat_potions_hearts");
            }

            if (questLabelSmall != null)
            {
                questLabelSmall.Text = Localization.Get("popuptext_defeat_potions_details_hearts");
            }

            if (questPicture != null)
            {
                // The picture's look is chosen by material name, so changing an advert image means
                // changing this string.
                questPicture.DefaultMaterial.Name = "TryAgainAdvertise";
            }

            if (potionLabel != null)
            {
                potionLabel.Text = Localization.Get("popuptext_defeat_targas_hearts");
            }

            if (potionLabelSmall != null)
            {
                potionLabelSmall.Text = Localization.Get("popuptext_defeat_targas_details_hearts");
            }

            if (potionPicture != null)
            {
                potionPicture.DefaultMaterial.Name = "DailyQuestAdvertise";
            }

            // Slots from left to right: daily quest, upgrade, potion pack and continue. Each slot
            // is null-checked before it is set up and given a handler.
            if (buttonBar[0] != null)
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Daily, 0L);
                buttonBar[0].Released += OnTargas;
            }

            if (buttonBar[1] != null)
            {
                rootScene.SetupButton(buttonBar[1], ActionButtonState.Upgrade, 0L);
                buttonBar[1].Released += OnEquipment;
            }

            if (buttonBar[2] != null)
            {
                buttonBar[2].Visible = true;
                buttonBar[2].IconMaterial.Name = "PotionPack";
                buttonBar[2].Released += OnPotions;
            }

            if (buttonBar[3] != null)
            {
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Continue, 0L, true);
                // Continue does more than dismiss: OnNoThanks sends the player to Sariel's offer
                // page.
                buttonBar[3].Released += OnNoThanks;
            }
        }

        /// <summary>
        /// Detaches exactly the handlers Open attached, one per slot, with the same null checks.
        /// </summary>
        public override void Close()
        {
            base.Close();

            if (buttonBar[0] != null)
            {
                buttonBar[0].Released -= OnTargas;
            }

            if (buttonBar[1] != null)
            {
                buttonBar[1].Released -= OnEquipment;
            }

            if (buttonBar[2] != null)
            {
                buttonBar[2].Released -= OnPotions;
            }

            if (buttonBar[3] != null)
            {
                buttonBar[3].Released -= OnNoThanks;
            }
        }

        /// <summary>
        /// Each handler closes the popup first and then switches to its tab; this one goes to the
        /// daily quest page under the play page.
        /// </summary>
        private void OnTargas(BaseControl sender)
        {
            rootScene.ClosePopupScene();
            rootScene.SwitchTab(typeof(PlayPage), typeof(PlayDailyQuestPage));
        }

        private void OnEquipment(BaseControl sender)
        {
            rootScene.ClosePopupScene();
            rootScene.SwitchTab(typeof(ItemsPage), typeof(ItemsWeaponsPage));
        }

        private void OnPotions(BaseControl sender)
        {
            rootScene.ClosePopupScene();
            rootScene.SwitchTab(typeof(ElixirPage), typeof(ElixirPotionsPage));
        }

        private void OnNoThanks(BaseControl sender)
        {
            rootScene.ClosePopupScene();
            rootScene.SwitchTab(typeof(SarielsShopPage), typeof(SarielsOfferPage));
        }
    }
}
