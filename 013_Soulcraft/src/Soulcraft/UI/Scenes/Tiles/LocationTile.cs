/*
 * Custom-game tile for one location: the game-mode arrows cycle LevelId through 1 to 5, and the
 * difficulty arrows step DifficultyLevel between 1 and the player level plus MaximumLevelIncrease.
 * Each click reruns Refresh and then updates the gamepad context. Refresh works out the lock state
 * from ownership and the required player level, and maps DifficultyLevel to a DifficultyType
 * through the player's row of the level-to-difficulty table. It then shows one of three layouts:
 * unlock price, required-level notice, or the playable view with the reward. The Logic methods
 * move the location into the player's owned set after a successful purchase or a free claim, and
 * mark account data for saving.
 */
using System;
using Delta.InputSystem.Buttons;
using Delta.UserInterface.Base;
using Delta.UserInterface.Commands;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Tiles
{
	[UICache]
	[HideFromEditor()]
    public class LocationTile : PlayTile
    {
        /// <summary>
        /// True while either the location is not owned or the player level is below the level's
        /// required level.
        /// </summary>
        public bool IsLocked
        {
            get { return IsLocationLocked || IsLevelLocked; }
        }
        /// <summary>
        /// Both flags start true in the constructor and only Refresh recomputes them, so the tile
        /// counts as locked until a Refresh runs with a player and valid ids.
        /// </summary>
        public bool IsLocationLocked { get; private set; }
        public bool IsLevelLocked { get; private set; }
        /// <summary>
        /// Refresh sets it to 100 per player level still missing to the location's
        /// CustomUnlockLevel: unlock level 15 at player level 12 gives 300. It is 0 once the player
        /// reaches that level.
        /// </summary>
        public SecureLong LocationGoldPrice { get; set; }
        public SecureLong LocationSoulPrice { get; set; }
        /// <summary>
        /// Promotional tiles take the price/unlock layout even when the location is owned, and they
        /// do not ask PlayCustomPage to update its buttons.
        /// </summary>
        public bool IsPromotional { get; set; }
        /// <summary>
        /// When false, Refresh hides the game-mode panel, shows the difficulty word instead, and
        /// swaps the picture and title for the random-location variants.
        /// </summary>
        public bool IsGamemodeVisible { get; set; }

        private Button gameModeButtonLeft;
        private Button gameModeButtonRight;

        private Button difficultyButtonLeft;
        private Button difficultyButtonRight;

        private Label difficultyLabel;
		private Label difficultyWordLabel;

        private Panel gameModePanel;
        private Panel levelPanel;

        private Panel unlockPanel;
        private Label unlockLabel;
        private Panel unlockSoulIcon;

        private Panel pricePanel;

        private Panel priceSoulPanel;
        private Panel goldIconPanel;
        private Label goldPriceLabel;
        private Label soulPriceLabel;

        private Label rewardTextLabel;
        private Label rewardAndLabel;
        private Panel rewardXPIconPanel;
        private Panel rewardSoulIconPanel;

        /// <summary>
        /// Upper limit on how far DifficultyLevel can go above the player level; the right
        /// difficulty arrow hides exactly at that limit.
        /// </summary>
        private const int MaximumLevelIncrease = 10;

        public LocationTile() : this(false) { }

        public LocationTile(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "LocationTile";

            IsLocationLocked = true;
            IsLevelLocked = true;
            LevelType = LevelType.Custom;
            IsGamemodeVisible = true;
        }

        public override void AssignReferences()
        {
            base.AssignReferences();

            gameModeButtonLeft = GetChild<Button>("GameModeLeft");
            gameModeButtonLeft.HandleInput = true;
            gameModeButtonLeft.Released += OnPrevGameMode;

            gameModeButtonRight = GetChild<Button>("GameModeRight");
            gameModeButtonRight.HandleInput = true;
            gameModeButtonRight.Released += OnNextGameMode;

            difficultyButtonLeft = GetChild<Button>("LevelLeft");
            difficultyButtonLeft.HandleInput = true;
            difficultyButtonLeft.Released += OnDecreaseDifficulty;

            difficultyButtonRight = GetChild<Button>("LevelRight");
            difficultyButtonRight.HandleInput = true;
            difficultyButtonRight.Released += OnIncreaseDifficulty;

            difficultyLabel = GetChild<Label>("LevelLabel");

            unlockPanel = GetChild<Panel>("UnlockPanel");
            unlockLabel = GetChild<Label>("UnlockLabel");
            unlockSoulIcon = GetChild<Panel>("SoulIcon2");

            soulRewardPanel = GetChild<Panel>("RewardPanel");
            soulRewardLabel = GetChild<Label>("SoulPrice");

            pricePanel = GetChild<Panel>("PricePanel");
            priceSoulPanel = GetChild<Panel>("SoulPanel");
            goldPriceLabel = GetChild<Label>("GoldPrice");
            goldIconPanel = GetChild<Panel>("GoldIcon");
            // soulPriceLabel is looked up inside the price panel, while soulRewardLabel and
            // rewardTextLabel look up the same child name "SoulPrice" on the tile itself.
            if (pricePanel != null)
                soulPriceLabel = pricePanel.GetChild<Label>("SoulPrice");

            gameModePanel = GetChild<Panel>("GameModePanel");
            levelPanel = GetChild<Panel>("LevelPanel");

            rewardTextLabel = GetChild<Label>("SoulPrice");
            rewardAndLabel = GetChild<Label>("AndLabel");
            // The "and" label and the XP reward icon are hidden as soon as references are
            // assigned.
            if (rewardAndLabel != null)
                rewardAndLabel.Visible = false;

            rewardXPIconPanel = GetChild<Panel>("XPIcon");
            if (rewardXPIconPanel != null)
                rewardXPIconPanel.Visible = false;

            rewardSoulIconPanel = GetChild<Panel>("SoulIcon");

            difficultyWordLabel = GetChild<Label>("DiffLabel");

        }

        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();

            // The tile keeps the root scene's LocationDetailPopup instance, which
            // OnOpenDetailsPopup fills in.
            detailsPopup = Program.RootScene.GetUIInstance<LocationDetailPopup>();
        }

        /// <summary>
        /// The up and down difficulty mappings depend on IsLevelLocked as it stood after the last
        /// Refresh, so Refresh should run before this. Up maps to the increase button and down to
        /// the decrease button.
        /// </summary>
        public void RegisterGamepadHandlers()
        {
            CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadLeft, gameModeButtonLeft);
            CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadRight, gameModeButtonRight);
            if (IsLevelLocked == false)
            {
                CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadUp, difficultyButtonRight);
                CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadDown, difficultyButtonLeft);
            }
        }

        public override void Refresh()
        {
            base.Refresh();

            BasePlayer player = Program.RootScene.Player;
            // Without a player, or with LocationId -1 or a LevelId of 0 or less, the method
            // returns after the base refresh, so the lock flags and visuals keep their earlier
            // values.
            if (player == null || this.LocationId == -1 || LevelId <= 0)
                return;

            MetaLocation location = MetaLevelData.Get(LocationId);
            MetaLevel metaLevel = MetaLevelData.Get(LocationId, LevelId);

            IsLocationLocked = !location.IsOwnedLocation(player);
            // Locked when the player level is below the level's required level; being exactly at
            // that level unlocks it.
            IsLevelLocked = player.Level < metaLevel.GetRequiredLevel();

            difficultyLabel.Text = DifficultyLevel.ToString();

            // The row index is player.Level - 1, so a level-1 player reads row 0; the player level
            // must be at least 1 and within the table.
            int[] Table = UnitHelper.LevelToDifficultyTable[player.Level - 1];
            Difficulty = DifficultyType.Easy;

            // Each column index stands for a DifficultyType, and -1 marks an unused column. Later
            // columns overwrite earlier ones, so the highest column whose threshold is at most
            // DifficultyLevel wins. For example, the row {1, 5, -1, 9} with DifficultyLevel 7
            // gives column 1. When no column matches, Difficulty stays Easy.
            for (int i = 0; i < Table.Length; ++i)
            {
                if ((Table[i] != -1) && (DifficultyLevel >= Table[i]))
                    Difficulty = (DifficultyType)i;
            }

            difficultyWordLabel.Text = DifficultyHelper.GetLocalizedDifficulty(Difficulty);
            difficultyWordLabel.FontColor = DifficultyHelper.GetDifficultyColor(Difficulty);
			difficultyWordLabel.Visible = !IsGamemodeVisible;

            // Report and any value not listed both use the report icon.
            switch (player.CustomBonusSelectionType)
            {
                case RewardType.Soul:
                    rewardSoulIconPanel.DefaultMaterial.Name = "MiniSouls";
                    break;
                case RewardType.Xp:
                    rewardSoulIconPanel.DefaultMaterial.Name = "MiniXP";
                    break;
                case RewardType.Report:
                default:
                    rewardSoulIconPanel.DefaultMaterial.Name = "MiniReport";
                    break;
            }

            // A location the player does not own is drawn greyed out, and the game-mode picture is
            // switched to the gold-member image.
            if (IsLocationLocked)
            {
                titleLabel.FontColor = Color.Grey;
                difficultyLabel.FontColor = Color.Grey;
                DefaultMaterial.BlendColor = GreyScaleColor;
                locationPicturePanel.DefaultMaterial.BlendColor = GreyScaleColor;
                gameModeButtonLeft.DefaultMaterial.BlendColor = GreyScaleColor;
                gameModeButtonRight.DefaultMaterial.BlendColor = GreyScaleColor;
                gameModePicturePanel.DefaultMaterial.Name = "Goldmember";
                difficultyButtonLeft.DefaultMaterial.BlendColor = GreyScaleColor;
                difficultyButtonRight.DefaultMaterial.BlendColor = GreyScaleColor;
                rewardTextLabel.FontColor = Color.Grey;
                rewardAndLabel.FontColor = Color.Grey;
                rewardXPIconPanel.DefaultMaterial.BlendColor = GreyScaleColor;
                rewardSoulIconPanel.DefaultMaterial.BlendColor = GreyScaleColor;
            }
            else
            {
                titleLabel.FontColor = Color.White;
                difficultyLabel.FontColor = DifficultyHelper.GetDifficultyColor(Difficulty);
                DefaultMaterial.BlendColor = TileColor_Brown;
                locationPicturePanel.DefaultMaterial.BlendColor = Color.White;
                gameModeButtonLeft.DefaultMaterial.BlendColor = Color.White;
                gameModeButtonRight.DefaultMaterial.BlendColor = Color.White;
                difficultyButtonLeft.DefaultMaterial.BlendColor = Color.White;
                difficultyButtonRight.DefaultMaterial.BlendColor = Color.White;
                rewardTextLabel.FontColor = Color.White;
                rewardAndLabel.FontColor = Color.White;
                rewardXPIconPanel.DefaultMaterial.BlendColor = Color.White;
                rewardSoulIconPanel.DefaultMaterial.BlendColor = Color.White;
            }

            // The price is reset before it is recomputed, so a player who has reached the unlock
            // level gets a gold price of 0.
            LocationGoldPrice = 0;
            if (location.CustomUnlockLevel - player.Level > 0)
                LocationGoldPrice = 100 * (location.CustomUnlockLevel - player.Level);

            LocationSoulPrice = location.GetSoulPrice();

            // The test is equality, which matches the Math.Min clamp in OnIncreaseDifficulty: at
            // player level 12 the right arrow hides at DifficultyLevel 22.
            if (DifficultyLevel == player.Level + MaximumLevelIncrease)
                difficultyButtonRight.Visible = false;
            else
                difficultyButtonRight.Visible = true;

            // The left arrow hides at 1, which matches the Math.Max floor in OnDecreaseDifficulty.
            if (DifficultyLevel == 1)
                difficultyButtonLeft.Visible = false;
            else
                difficultyButtonLeft.Visible = true;

            // The price panel is visible only when the location is locked, so a promotional tile
            // that is already owned shows the unlock text without a price. A gold price of 0 is
            // shown as "free".
            if (IsLocationLocked || IsPromotional)
            {
                pricePanel.Visible = IsLocationLocked;

                if (LocationGoldPrice > 0)
                {
                    goldPriceLabel.Text = LocationGoldPrice.ToString();
                    goldIconPanel.DefaultMaterial.Name = "MiniGold";
                }
                else
                {
                    goldPriceLabel.Text = Localization.Get("tilestate_free");
                    goldIconPanel.DefaultMaterial.Name = "MiniFree";
                }

                priceSoulPanel.Visible = false;
                levelPanel.Visible = false;
                gameModePanel.Visible = false;
                soulRewardPanel.Visible = false;

                unlockLabel.Text = Localization.Get("tilecontent_unlock_level", location.CustomUnlockLevel.ToString());
                unlockPanel.Visible = true;
                unlockSoulIcon.Visible = false;

                // This overrides the background tint set above: brown for an owned promotional
                // tile, blue-gray otherwise.
                if (IsPromotional && !IsLocationLocked)
                    DefaultMaterial.BlendColor = TileColor_Brown;
                else
                    DefaultMaterial.BlendColor = TileColor_BlueGray;
            }
            else if (IsLevelLocked)
            {
                pricePanel.Visible = false;
                unlockPanel.Visible = true;
                unlockSoulIcon.Visible = false;
                levelPanel.Visible = false;
                soulRewardPanel.Visible = false;

                unlockLabel.Text = Localization.Get("tilecontent_unlock_level", metaLevel.GetRequiredLevel().ToString());
            }
            else
            {   
                pricePanel.Visible = false;
                unlockPanel.Visible = false;
                levelPanel.Visible = true;
                gameModePanel.Visible = IsGamemodeVisible;
                soulRewardPanel.Visible = true;
                // Only the fully unlocked layout shows the level panel and the reward panel and
                // sets the reward text.
                SetRewardLabelText();
            }

            if (IsPromotional == false)
            {
                PlayCustomPage page = rootScene.GetUIInstance<PlayCustomPage>();
                if (page != null)
                    page.UpdateButtons();
            }

            // This runs last, so the random-location picture and title override whatever the base
            // refresh and the branches above set.
            if (!IsGamemodeVisible)
            {
                locationPicturePanel.DefaultMaterial.Name = "LocationRandom";
                Title = Localization.Get("popuphead_play_custom_random");
            }
        }

        /// <summary>
        /// The tile shown in the popup is a clone that gets this tile's ids, difficulty and
        /// promotional flag. It is refreshed before it is handed over, so it works out its own lock
        /// state and visuals. The popup's header and detail text use the location name as a key,
        /// and the name plus "_desc" for the description.
        /// </summary>
        protected override void OnOpenDetailsPopup(BaseElement sender)
        {
            LocationTile tileFormDetailPopup = Program.RootScene.GetClonedTile<LocationTile>();
            tileFormDetailPopup.LevelId = LevelId;
            tileFormDetailPopup.Difficulty = Difficulty;
            tileFormDetailPopup.DifficultyLevel = DifficultyLevel;
            tileFormDetailPopup.IsPromotional = IsPromotional;
            tileFormDetailPopup.LocationId = LocationId;
            tileFormDetailPopup.Index = Index;
            tileFormDetailPopup.Refresh();

            MetaLocation location = MetaLevelData.Get(LocationId);

            LocationDetailPopup popup = detailsPopup as LocationDetailPopup;
            popup.HeaderText = Localization.Get(location.Name);
            popup.DetailText = Localization.Get(location.Name + "_desc");

            (detailsPopup as LocationDetailPopup).LeftCard = tileFormDetailPopup;

            popup.IsLocationLocked = IsLocationLocked;
            
            base.OnOpenDetailsPopup(sender);
        }

        /// <summary>
        /// LevelId wraps from 5 back to 1. After Refresh, the gamepad context is updated because
        /// the arrow visibility may have changed, and the release is then passed on to the tile's
        /// own OnReleased.
        /// </summary>
        private void OnNextGameMode(BaseElement sender)
        {
            LevelId = LevelId + 1;
            if (LevelId > 5)
            {
                LevelId = 1;
            }

            dirtyFlag = true;
            this.Refresh();

            Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
            base.OnReleased(sender.Position);
        }

        /// <summary>
        /// LevelId wraps from 1 up to 5, then goes through the same refresh, gamepad update and
        /// release steps as OnNextGameMode.
        /// </summary>
        private void OnPrevGameMode(BaseElement sender)
        {
            LevelId = LevelId - 1;
            if (LevelId < 1)
            {
                LevelId = 5;
            }

            dirtyFlag = true;
            this.Refresh();

            Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
            base.OnReleased(sender.Position);
        }

        private void OnIncreaseDifficulty(BaseElement sender)
        {
            // Without a root scene or player the level stays as it is, but Refresh still runs;
            // otherwise the level is clamped to player level plus MaximumLevelIncrease.
            if(Program.RootScene != null && Program.RootScene.Player != null)
                DifficultyLevel = Math.Min(DifficultyLevel + 1, Program.RootScene.Player.Level + MaximumLevelIncrease);

            Refresh();

            Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
            base.OnReleased(sender.Position);
        }

        private void OnDecreaseDifficulty(BaseElement sender)
        {
            // DifficultyLevel never goes below 1.
            DifficultyLevel = Math.Max(DifficultyLevel - 1, 1);

            Refresh();

            Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
            base.OnReleased(sender.Position);
        }

        #region Logic


        /// <summary>
        /// This charges LocationGoldPrice as the last Refresh computed it. The location moves from
        /// the claimable set to the owned set only when BuyForGold returns true. The next Refresh
        /// then reads it as owned.
        /// </summary>
        public void BuyLocationForGold()
        {
            MetaLocation location = MetaLevelData.Get(LocationId);

            if (rootScene.BuyForGold(LocationGoldPrice, 6, LocationId))
            {
                rootScene.Player.OwnedLocationSet.Add(location.ProgressDataIdentifier);
                rootScene.Player.ClaimableCustomLocation.Remove(location.ProgressDataIdentifier);
                rootScene.SaveAccountData = true;
            }
        }

        /// <summary>
        /// Same flow as the gold purchase, but charging the soul price from the last Refresh
        /// through BuyForSoul.
        /// </summary>
        public void BuyLocationForSoul()
        {
            MetaLocation location = MetaLevelData.Get(LocationId);

            if (rootScene.BuyForSoul(LocationSoulPrice, 6, LocationId))
            {
                rootScene.Player.OwnedLocationSet.Add(location.ProgressDataIdentifier);
                rootScene.Player.ClaimableCustomLocation.Remove(location.ProgressDataIdentifier);
                rootScene.SaveAccountData = true;
            }
        }

        /// <summary>
        /// Grants ownership with no payment or condition check, then marks the account data for
        /// saving.
        /// </summary>
        public void ClaimLocationForFree()
        {
            MetaLocation location = MetaLevelData.Get(LocationId);

            rootScene.Player.OwnedLocationSet.Add(location.ProgressDataIdentifier);
            rootScene.Player.ClaimableCustomLocation.Remove(location.ProgressDataIdentifier);
            rootScene.SaveAccountData = true;
        }

        #endregion
    }
}
