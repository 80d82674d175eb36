/*
 * Suggests an equipment package as a horizontal row of tiles and lets the player buy it for gold
 * or decline it. Open rebuilds the row each time from a TileCache filled with the panel's current
 * tiles: a SarielTile, a hint tile whose text depends on Type, an optional potion tile, and one
 * ItemTile per package item. If no Package was assigned, one is built from the player and Type.
 * IsInterstitial changes the tracking event, which bar slots hold buy and decline, and the second
 * argument passed to BuyForGold. activeTile is the selection shared by the radio group callback,
 * gamepad next/previous navigation, centring scroll and the gamepad details mapping.
 */
using Delta.InputSystem.Buttons;
using Delta.UserInterface.Base;
using Delta.UserInterface.Commands;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Controls.Groups;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Tracker;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Button = Delta.UserInterface.Controls.Button;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
    [Delta.Utilities.Helpers.Preloading.UICache]
    public class PackageSuggestionPopup : BasePopupScene
    {
        private ScrollablePanel cardPanel;
        private RadioGroup radioGroup;
        /// <summary>
        /// The currently selected tile. The radio group callback and SelectNextCard/SelectPrevCard
        /// write it; ScrollToActiveTile and RegisterGamepadHandlers read it.
        /// </summary>
        private BaseTile activeTile;

        private Panel characterPanel;
        private Label characterNameLabel;
        private Panel characterExperiencePanel;
        private Label characterSoulLabel;
        private Label characterGoldLabel;

        /// <summary>
        /// The package that is shown and sold. When it is null, Open creates it and keeps it, so
        /// later openings reuse the same package unless Package is assigned again.
        /// </summary>
        private EquipmentPackage package;

        public SuggestionType Type { get; set; }
        public EquipmentPackage Package
        {
            get { return package; }
            set { package = value; }
        }
        /// <summary>
        /// When true, Open sends an interstitial tracking event and the buttons swap to the "no
        /// thanks" arrangement.
        /// </summary>
        public bool IsInterstitial { get; set; }

        public PackageSuggestionPopup() : this(false) { }
        public PackageSuggestionPopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.ALL) { }
        public PackageSuggestionPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags)
        {
            contentName = "ForgePopup";
            CloseOnDoubleClick = false;
        }

        public override void AssignReferences()
        {
            base.AssignReferences();
            cardPanel = GetChild<ScrollablePanel>("ScrollablePanel", true);
            if (cardPanel != null)
            {
                cardPanel.UseOverscrolling = false;
                // Selection changes inside the tile row are reported through this radio group's
                // ActiveChanged event.
                radioGroup = cardPanel.GetChild<RadioGroup>("ScrollPanel");
                if (radioGroup != null)
                    radioGroup.ActiveChanged += ActiveTileChanged;
            }

            // The reused "ForgePopup" layout has labels this popup doesn't use. Those are hidden,
            // and only the soul and gold labels of the character panel stay visible for Open to
            // fill.
            Label colonLabel = GetChild<Label>("Label0", true);
            if (colonLabel != null)
                colonLabel.Visible = false;

            characterPanel = GetChild<Panel>("CharacterPanel");
            if (characterPanel != null)
            {
                characterNameLabel = characterPanel.GetChild<Label>("CharacterName", true);
                if (characterNameLabel != null) characterNameLabel.Visible = false;
                characterExperiencePanel = characterPanel.GetChild<Panel>("XPPanel", true);
                if (characterExperiencePanel != null) characterExperiencePanel.Visible = false;
                characterSoulLabel = characterPanel.GetChild<Label>("SoulPanel", true);
                characterGoldLabel = characterPanel.GetChild<Label>("GoldPanel", true);
            }

            Label itemNameLabel = GetChild<Label>("ItemNameLabel", true);
            if (itemNameLabel != null) itemNameLabel.Visible = false;

            Label itemUnitsLabel = GetChild<Label>("InstructionLabel", true);
            if (itemUnitsLabel != null) itemUnitsLabel.Visible = false;
        }

        public override void Open()
        {
            if (IsInterstitial)
            {
                Tracker.Instance.TrackEvent((int)Soulcraft.Tracking.TrackingEventType.InterstitialOpened, Player.Level, 0, (int)Soulcraft.Tracking.TrackingMainCategory.ItemPackageInterstititial);
            }
            
            base.Open();

            // The player's current gold and souls are refreshed on every opening.
            if (characterGoldLabel != null) characterGoldLabel.Text = ValueHelper.GetValue(rootScene.AccountData.Gold.GetValue(), 2);
            if (characterSoulLabel != null) characterSoulLabel.Text = ValueHelper.GetValue(rootScene.Player.Souls.GetValue(), 2);

            HeaderText = Localization.Get("popuphead_suggestion");

            TileCache<BaseTile> cache = new TileCache<BaseTile>();
            // The tiles already in cardPanel go into a fresh cache and are handed back out by Get.
            // Each opening therefore rebuilds the row in this order: suggestion, hint, potions,
            // items.
            cache.MoveFromScrollablePanel(cardPanel);

            SarielTile suggestion = cache.Get<SarielTile>();
            cardPanel.AddContent(suggestion);

            HintTile hint = cache.Get<HintTile>();
            // The text key is built from Type's name in lower case. For example, Type Premium
            // gives "tilecontent_sariel_suggestion_popup_premium".
            hint.SarielsHintText = Localization.Get("tilecontent_sariel_suggestion_popup_" + Type.ToString().ToLower());
            hint.ShowDetailsButton = false;
            hint.Active = false;
            cardPanel.AddContent(hint);

            // A package is only built when none was assigned. It is generated for the current
            // player and Type.
            if (package == null) package = new EquipmentPackage(rootScene.Player, Type);
            if (package != null)
            {
                // A potion tile appears only when the package actually contains potions.
                if (package.PotionAmount > 0)
                {
                    PackagePotionTile potionTile = cache.Get<PackagePotionTile>();
                    potionTile.PotionAmount = package.PotionAmount;
                    potionTile.PackagePopup = this;
                    potionTile.Refresh();
                    cardPanel.AddContent(potionTile);
                }

                foreach (Item item in package.ItemList)
                {
                    ItemTile itemTile = cache.Get<ItemTile>();
                    // Items are marked mythical only for the Premium suggestion type.
                    itemTile.IsMythical = Type == SuggestionType.Premium;
                    itemTile.Item = item;
                    itemTile.SetFooterInvisible();
                    itemTile.IsSarielPackage = true;
                    itemTile.PackagePopup = this;
                    cardPanel.AddContent(itemTile);
                }
            }

            // As an interstitial, slot 0 is a "no thanks" close and slot 3 buys. Otherwise slot 0
            // buys and slot 3 is Back. Both layouts decline through OnNoThanks.
            if (IsInterstitial)
            {
                if (buttonBar[0] != null)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Close, 0, true);
                    buttonBar[0].ButtonLabel.Text = Localization.Get("button_no_thanks");
                    buttonBar[0].RemoveAllEventHandlers();
                    buttonBar[0].Released += OnNoThanks;
                }

                if (buttonBar[3] != null)
                {
                    rootScene.SetupButton(buttonBar[3], ActionButtonState.Gold, package.PackagePrice, true);
                    buttonBar[3].RemoveAllEventHandlers();
                    buttonBar[3].Released += OnBuy;
                }
            }
            else
            {
                if (buttonBar[0] != null)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, package.PackagePrice, true);
                    buttonBar[0].RemoveAllEventHandlers();
                    buttonBar[0].Released += OnBuy;
                }

                if (buttonBar[3] != null)
                {
                    rootScene.SetupButton(buttonBar[3], ActionButtonState.Back, 0, true);
                    buttonBar[3].RemoveAllEventHandlers();
                    buttonBar[3].Released += OnNoThanks;
                }
            }
        }

        private void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changeOnAdding)
        {
            // A null or non-tile element clears activeTile and leaves the radio selection and
            // gamepad context untouched.
            activeTile = active as BaseTile;
            if (activeTile != null)
                SetActiveTile(activeTile);
        }

        /// <summary>
        /// Keeps the radio group's selection in step with activeTile and refreshes the gamepad
        /// button context, which rebuilds the details-button mapping through
        /// RegisterGamepadHandlers.
        /// </summary>
        private void SetActiveTile(BaseTile active)
        {
            activeTile = active;
            radioGroup.SetSelectedElement(active);
            rootScene.GamepadInputHandler.UpdateGamepadButtonContext();
        }

        private void OnBuy(BaseControl sender)
        {
            if (package != null)
            {
                // The interstitial and regular purchases differ only in the second BuyForGold
                // argument. The package Type is passed as the third in both cases. A failed
                // payment leaves the popup open.
                if (IsInterstitial)
                {
                    if (rootScene.BuyForGold(package.PackagePrice, 18, (int)package.Type))
                    {
                        SuccessfulPurchase();
                    }
                }
                else
                {
                    if (rootScene.BuyForGold(package.PackagePrice, 17, (int)package.Type))
                    {
                        SuccessfulPurchase();
                    }
                }
            }
        }

        /// <summary>
        /// Runs only after payment succeeds. It grants the package to the player, flags the account
        /// for saving, closes the popup and shows the offer page.
        /// </summary>
        private void SuccessfulPurchase()
        {
            package.BuyForGold(rootScene.Player);
            rootScene.SaveAccountData = true;

            rootScene.ClosePopupScene();

            rootScene.SwitchTab(typeof(SarielsShopPage), typeof(SarielsOfferPage));
        }

        private void OnNoThanks(BaseControl sender)
        {
            // Declining closes the popup and lands on the pack page instead of the offer page.
            rootScene.ClosePopupScene();

            rootScene.SwitchTab(typeof(SarielsShopPage), typeof(SarielsPackPage));
        }

        public void ScrollToActiveTile()
        {
            if (activeTile != null)
            {
                // Scrolls so the tile's centre sits mid-panel, never below 0. For example, a tile
                // at left 400 with width 200 in a 600-wide panel gives 400 + 100 - 300 = 200. A
                // first tile at left 0 gives -200, which is clamped to 0.
                float pos = System.Math.Max(0, activeTile.Margin.Left + activeTile.Size.WidthHalf - cardPanel.DrawArea.Width * 0.5f);
                cardPanel.ScrollTo(pos);
            }
        }

        /// <summary>
        /// Walks the row in order. After passing activeTile it moves to the first selectable tile
        /// that follows and returns false to stop the walk. If activeTile is not found, or nothing
        /// selectable follows it, the selection stays as it is.
        /// </summary>
        public override void SelectNextCard()
        {
            if (cardPanel != null)
            {
                bool foundOld = false;
                cardPanel.ForEachContentElement((sender) =>
                {
                    BaseTile tile = sender as BaseTile;
                    if (tile != null)
                    {
                        if (tile == activeTile)
                        {
                            foundOld = true;
                        }
                        else if (foundOld && tile.Selectable)
                        {
                            activeTile.Active = false;
                            tile.Active = true;
                            activeTile = tile;
                            ScrollToActiveTile();
                            return false;
                        }
                    }
                    return true;
                });
            }
        }

        /// <summary>
        /// Remembers the last selectable tile seen before activeTile. When the walk reaches
        /// activeTile it moves there and stops.
        /// </summary>
        public override void SelectPrevCard()
        {
            if (cardPanel != null)
            {
                bool foundOld = false;
                BaseTile prevTile = null;
                cardPanel.ForEachContentElement((sender) =>
                {
                    BaseTile tile = sender as BaseTile;
                    if (tile != null)
                    {
                        if (tile == activeTile)
                        {
                            foundOld = true;
                        }
                        else if (tile.Selectable)
                        {
                            prevTile = tile;
                        }

                        if (foundOld)
                        {
                            if (prevTile != null)
                            {
                                tile.Active = false;
                                prevTile.Active = true;
                                activeTile = prevTile;
                                ScrollToActiveTile();
                            }
                            return false;
                        }
                    }
                    return true;
                });

                // No earlier selectable tile was found, for example when the first tile is active.
                // The panel is refreshed and scrolled back to the start instead.
                if (prevTile == null)
                {
                    cardPanel.ForcePanelUpdate();
                    cardPanel.ScrollPosition = 0;
                }
            }
        }

        public override void RegisterGamepadHandlers()
        {
            base.RegisterGamepadHandlers();

            // The left-stick press is mapped to the active tile's details button, with an
            // on-screen hint, only when that tile shows its details button.
            if (activeTile != null)
            {
                Button detailsButton = activeTile.GetChild<Button>("Details", true);
                if (detailsButton != null && activeTile.ShowDetailsButton)
                {
                    CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadLeftStickPressed, detailsButton);
                    BaseElement.InputNotificationElements.Add(detailsButton, UIGamepadHandler.ActionButtonMaterials[4]);
                }
            }
        }
    }
}
