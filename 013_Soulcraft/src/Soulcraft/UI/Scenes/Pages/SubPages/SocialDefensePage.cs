/*
 * Shows the player's social defense setup as a column of tiles: an intro hint, the defense level,
 * the player tile for buying health potions, and one tile per defense wave slot. Opening the page
 * rebuilds the tiles, and SetupButtons then fits the action bar to the selected tile. The click
 * handlers use that bar to buy potions, to open the upgrade or replace popup for a slot's wave
 * index, or to start a test fight against the own defense. In tutorial mode, SetupPageTutorial
 * steps through social tutorial states 3 to 5 and limits input and highlights to one tile and
 * button.
 */
using System;
using System.Collections.Generic;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Progress;
using Soulcraft.Social;
using Soulcraft.Social.LadderSystem;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Notifications.Tutorial;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    [HideFromEditor]
    [UICacheAttribute]
    public class SocialDefensePage : BaseSocialPage
    {
        /// <summary>
        /// Number of wave slot tiles built. It also caps potion purchases, because the potion
        /// buttons are only set up while SocialModePotions is below it.
        /// </summary>
        private const int MaxWaveCount = 5;

        /// <summary>
        /// Both prices are computed in SetupButtons and read again by the click handlers, so a
        /// purchase charges the price from the last SetupButtons run.
        /// </summary>
        private SecureLong potionGoldPrice;
        private SecureLong potionDPPrice;
        /// <summary>
        /// playerTile and firstUnitTile are kept so the tutorial can select them.
        /// </summary>
        private SocialPlayerTile playerTile = null;
        private DefenseEnemyTile firstUnitTile = null;
        /// <summary>
        /// Set when the player starts a test fight against the own defense: the preparation for
        /// that fight then starts with the defense hint.
        /// </summary>
        private bool addDefenseTestHint = false;

        public SocialDefensePage() : this(false) {}

        /// <summary>
        /// Registering with HookManager makes this page reachable under the SocialDefensePage
        /// identifier.
        /// </summary>
        public SocialDefensePage(bool constructFromContent) : base(constructFromContent)
        {
            contentName = "CardPanel";
            TitleIdentifier = "tab_social3";
            HookManager.RegisterElement(UIElementIdentifier.SocialDefensePage, this);
        }

        public override void Open()
        {
            base.Open();
            // Content is rebuilt on every open, so tiles reflect the current defense units and
            // potion count.
            RefreshPageContent();
        }

        public override void RefreshPageContent()
        {
            base.RefreshPageContent();
            // Tiles now in the card panel are moved into the cache, and cache.Get hands tiles back
            // out for the rebuild below.
            TileCache<BaseTile> cache = new TileCache<BaseTile>();
            cache.MoveFromScrollablePanel(cardPanel);

            // Create Introduction tile
            HintTile introHintTile = cache.Get<HintTile>();
            introHintTile.Title = Localization.Get("tilehead_sariel_social_defense");
            introHintTile.SarielsHintText = Localization.Get("tilecontent_sariel_social_defense");
            introHintTile.SarielsPopupHeaderText = Localization.Get("popuphead_defense_shop");
            introHintTile.SarielsPopupLongText = Localization.Get("popuptext_defense_shop");
            cardPanel.AddContent(introHintTile);

            BasePlayer player = rootScene.Player;

            SarielsForgeTile levelTile = cache.Get<SarielsForgeTile>();
            levelTile.Level = player.DefenseLevel;
            levelTile.Title = Localization.Get("tilehead_level_social_defense");
            levelTile.TextLabel.Text = Localization.Get("tilecontent_level_social_defense");
            levelTile.UseSpecialNotifications = false;
            levelTile.ShowDetailsButton = false;
            cardPanel.AddContent(levelTile);

            // Each refresh sets the owned wave count to the full five slots.
            player.OwnedDefenseWaveCount = MaxWaveCount;

            // Create Player tile
            playerTile = cache.Get<SocialPlayerTile>();
            playerTile.ShowHintLabel = true;
            playerTile.DefensePotions = true;
            playerTile.ShowRankScores = false;
            playerTile.Refresh();
            cardPanel.AddContent(playerTile);

            firstUnitTile = null;
            // Exactly MaxWaveCount slot tiles are built. EnemyIndex is the wave index that
            // ButtonAction later hands to the popups. Slots past DefenseUnits.Count show as empty.
            for (int i = 0; i < MaxWaveCount; i++)
            {
                DefenseEnemyTile unitTile = cache.Get<DefenseEnemyTile>();
                unitTile.EnemyIndex = i;
                unitTile.Unit = null;
                
                unitTile.Title = Localization.Get("defense_open_slot");

                if (i < player.DefenseUnits.Count)
                {
                    DefenseEnemy defenseEnemy = player.DefenseUnits[i];
                    Type enemyType = defenseEnemy.EnemyType;
                    BaseEnemy enemy = null;
                    // The enemy is created by reflection from its stored type, so that type needs
                    // a parameterless constructor. Doubling the stats, applying the level and
                    // ticking happen before the tile reads the unit.
                    enemy = (BaseEnemy) Activator.CreateInstance(enemyType);
                    enemy.StatMultiplier = 2;
                    enemy.UpdateValuesByLevel(defenseEnemy.Level);
                    enemy.Tick();
                    ProgressData enemyData = ProgressManager.Instance.GetProgressData(enemyType);
                    unitTile.Unit = enemy;
                    // The title joins the elite prefix and the name with the literal characters
                    // \n, while the popup header uses a space.
                    unitTile.Title = Localization.Get("tilehead_elite") + "\\n" + Localization.Get(enemyData.TitleI18nIdentifier);
                    unitTile.PopupHeader = Localization.Get("tilehead_elite") + " " + Localization.Get(enemyData.TitleI18nIdentifier);
                    unitTile.ShowEquipped(enemyData.IconName, player.DefenseUnits[i].Level);
                }
                else
                {
                    unitTile.ShowEmpty();
                }
                unitTile.Refresh();
                cardPanel.AddContent(unitTile);

                // Keeps the tile for slot 0, which is the one the tutorial selects.
                if (firstUnitTile == null)
                {
                    firstUnitTile = unitTile;
                }
            }

            // With the player tile selected first, the potion buttons are what the bar shows after
            // a refresh.
            SetActiveTile(playerTile);
            SetupButtons();
            if (TutorialMode)
            {
                SetupPageTutorial();
            }
        }

        // Sets the visibility of the buttons, according to the currently selected tile.
        protected override void SetupButtons()
        {
            // Before a fight, in the pre-play state, the base page owns the button bar.
            if (playPageState == PlayPageState.PrePlayState)
            {
                base.SetupButtons();
                return;
            }

            // Every button is hidden first, so only the buttons set up below for the selected tile
            // stay visible.
            for (int i = 0; i < buttonBar.Count; i++)
            {
                buttonBar[i].Visible = false;
            }
            DefenseEnemyTile defenseTile = activeTile as DefenseEnemyTile;
            if (defenseTile != null)
            {
                // An occupied slot gets Upgrade on button 0 and Replace on button 1. An empty slot
                // gets a single Replace action on button 0, priced at the tile's SoulPrice and
                // labelled as equip.
                if (defenseTile.EquippedVisible)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Upgrade, 0, false);
                    buttonBar[0].ButtonLabel.Text = Localization.Get("button_upgrade", "");
                    rootScene.SetupButton(buttonBar[1], ActionButtonState.Replace, 0, false);
                }
                else
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Replace, defenseTile.SoulPrice, false);
                    buttonBar[0].ButtonLabel.Text = Localization.Get("button_equip");
                }
            }
            // Potion prices grow with the number already bought, n. Gold is GoldPrice*2*2^n and
            // defense points are SoulPrice*3^n. For example, with n=2, GoldPrice 100 and SoulPrice
            // 10, gold is 100*2*4=800 and points are 10*9=90. At n=5 these buttons stay hidden.
            if (activeTile is SocialPlayerTile && rootScene.Player.SocialModePotions < MaxWaveCount)
            {
                BasePlayer player = rootScene.Player;

                PotionItem potion = new PotionItem(false, player.Level, 0);
                potionGoldPrice = (long)potion.GoldPrice * 2L * (long)new SecureLong((long)Math.Pow(2, player.SocialModePotions));
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Gold, potionGoldPrice, true);
                buttonBar[0].ButtonLabel.Text = Localization.Get("social_healthbuff") + " " + potionGoldPrice;
                potionDPPrice = new SecureLong((long)(potion.SoulPrice.GetValue() * Math.Pow(3, player.SocialModePotions)));
                rootScene.SetupButton(buttonBar[1], ActionButtonState.DefensePoints, potionDPPrice, true);
                buttonBar[1].ButtonLabel.Text = Localization.Get("social_healthbuff") + " " + potionDPPrice;
                // The defense point button is disabled while the player has fewer points than the
                // price.
                buttonBar[1].Enable = (long)player.DefensePoints >= (long)potionDPPrice;
            }
            // Outside the pre-play state, the fourth button always offers the test fight.
            rootScene.SetupButton(buttonBar[3], ActionButtonState.Play, 0, false);
            buttonBar[3].ButtonLabel.Text = Localization.Get("button_test_defense");
        }

        protected override void Button1Clicked(BaseControl sender)
        {
            ActionButton actionButton = sender as ActionButton;
            if (actionButton != null)
            {
                switch (actionButton.ActionState)
                {
                    case ActionButtonState.Gold:
                        // On a successful gold purchase, the potion count is incremented, account
                        // data is flagged for saving and the tile is refreshed.
                        if (rootScene.BuyForGold(potionGoldPrice, 32, 0))
                        {
                            rootScene.Player.SocialModePotions += 1;
                            rootScene.SaveAccountData = true;
                            activeTile.Refresh();
                        }
                        break;
                    case ActionButtonState.Free:
                        // The Free state is only put on a button by tutorial step 5. It grants one
                        // potion at no cost and moves the tutorial to state 6. The following
                        // SetupPageTutorial call reaches its default case and ends tutorial mode.
                        if (TutorialMode && rootScene.AccountData.GetTutorialState(DynamicTutorialId.Social) == 5)
                        {
                            rootScene.AccountData.SetTutorialState(DynamicTutorialId.Social, 6);
                            rootScene.Player.SocialModePotions += 1;
                            rootScene.SaveAccountData = true;
                            activeTile.Refresh();
                            SetupPageTutorial();
                        }
                        break;
                    case ActionButtonState.Close:
                        // Closing and reopening rebuilds the whole page.
                        Close();
                        Open();
                        break;
                }
                // After the base handler, ButtonAction opens the Upgrade or Replace popup.
                // SetupButtons then recomputes prices so they match the new potion count.
                base.Button1Clicked(sender);

                ButtonAction(actionButton.ActionState);
                SetupButtons();
            }
        }

        protected override void Button2Clicked(BaseControl sender)
        {
            // Unlike the first button, the base handler runs before the purchase here.
            base.Button2Clicked(sender);
            ActionButton buttonActionButton = sender as ActionButton;
            if (buttonActionButton != null)
            {
                switch (buttonActionButton.ActionState)
                {
                    case ActionButtonState.DefensePoints:
                        // A successful defense point purchase is handled the same way as the gold
                        // one.
                        if (rootScene.BuyForDefensePoints(potionDPPrice, 32, 0))
                        {
                            rootScene.Player.SocialModePotions += 1;
                            rootScene.SaveAccountData = true;
                            activeTile.Refresh();
                        }
                        break;
                }
                ButtonAction(buttonActionButton.ActionState);
                SetupButtons();
            }
        }

        protected override void Button3Clicked(BaseControl sender)
        {
            base.Button3Clicked(sender);
            ActionButton buttonActionButton = sender as ActionButton;
            if (buttonActionButton != null)
            {
                ButtonAction(buttonActionButton.ActionState);

                // This checks the state of the third bar button, not the sender. ActiveTileChanged
                // puts Detail there for hint tiles and occupied slots.
                if (buttonBar[2].ActionState == ActionButtonState.Detail)
                {
                    activeTile.OpenDetails(this);
                    activeTile.Refresh();
                }
            }
        }

        protected override void Button4Clicked(BaseControl sender)
        {
            // The test opponent tile is built from the own ladder entry, with its shape updated to
            // the player's current shape.
            currentEnemyTile = rootScene.GetClonedTile<SocialLeagueEnemyTile>();
            
            rootScene.LadderContainer.OwnLadderPlayer.Shape =
                (byte) rootScene.Player.ShapeId;

            currentEnemyTile.SocialPlayer = rootScene.LadderContainer.OwnLadderPlayer;
            // Sets the flag that GeneratePrePlayTiles reads and clears when the fight preparation
            // is built.
            addDefenseTestHint = true;
            base.Button4Clicked(sender);
        }

        protected override void GeneratePrePlayTiles(TileCache<BaseTile> tileCache, bool potions = true, bool boosters = true, bool items = true)
        {
            if (addDefenseTestHint)
            {
                // Clearing the flag first means the hint is added only to the next preparation
                // screen.
                addDefenseTestHint = false;
                HintTile testHintTile = tileCache.Get<HintTile>();
                testHintTile.Title = Localization.Get("tilehead_sariel_social_defense");
                testHintTile.SarielsHintText = Localization.Get("tilecontent_sariel_social_defense");
                cardPanel.AddContent(testHintTile);
            }

            base.GeneratePrePlayTiles(tileCache, potions, boosters, items);
        }

        private void PlayTest()
        {
            // Sets the own ladder entry as the current opponent. If no entry matches, an opponent
            // set earlier stays in place, and only a null one is replaced by a new LadderPlayer.
            foreach (LadderPlayer ladderPlayer in rootScene.LadderContainer.LadderPlayers)
            {
                if (rootScene.LadderContainer.IsOwnPlayer(ladderPlayer))
                {
                    rootScene.LadderContainer.CurrentOpponent = ladderPlayer;
                }
            }
            if (rootScene.LadderContainer.CurrentOpponent == null)
            {
                rootScene.LadderContainer.CurrentOpponent = new LadderPlayer();
            }
            rootScene.StartOwnDefenseTest();
        }

        private void ButtonAction(ActionButtonState buttonState)
        {
            // Only a selected defense slot tile reacts. Its EnemyIndex tells the popup which wave
            // to upgrade or replace.
            if (activeTile is DefenseEnemyTile)
            {
                DefenseEnemyTile defenseEnemyTile = activeTile as DefenseEnemyTile;
                int waveIndex = defenseEnemyTile.EnemyIndex;
                switch (buttonState)
                {
                    case ActionButtonState.Upgrade:
                        DefenseCraftingPopup defenseCraftingPopup = rootScene.GetUIInstance<DefenseCraftingPopup>();
                        defenseCraftingPopup.WaveId = waveIndex;
                        rootScene.OpenPopupScene(defenseCraftingPopup);
                        break;
                    case ActionButtonState.Replace:
                        DefenseReplacePopup defenseReplacePopup = rootScene.GetUIInstance<DefenseReplacePopup>();
                        defenseReplacePopup.ReplaceId = waveIndex;
                        rootScene.OpenPopupScene(defenseReplacePopup);
                        break;
                }
            }
        }

        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            base.ActiveTileChanged(active, wasActive, changedOnAdding);
            SetupButtons();

            // Runs after SetupButtons has hidden the bar, and re-enables the Detail button for
            // hint tiles and occupied slots only.
            if (activeTile is HintTile || (activeTile is DefenseEnemyTile && ((DefenseEnemyTile)activeTile).Unit != null))
            {
                rootScene.SetupButton(buttonBar[2], ActionButtonState.Detail, 0, false);
            }
        }

        protected override void StartPlaying()
        {
            // The play flow of the base page ends in the own defense test instead of a normal
            // fight.
            PlayTest();
        }

        private void SetupPageTutorial()
        {
            // The tutorial hint, finger, highlights and input restrictions are cleared first, so
            // each tutorial state starts from a blank overlay.
            rootScene.TutorialHint.Close();
            rootScene.TutorialFinger.Stop();
            BaseElement.HighlightElements = null;
            BaseElement.ActiveInputElements = null;
            int tutorialState = rootScene.AccountData.GetTutorialState(DynamicTutorialId.Social);
            switch (tutorialState)
            {
                case 3:
                    // If a defender already exists, this step is skipped: the state becomes 4 and
                    // the method runs again for that state.
                    if (rootScene.Player.DefenseUnits.Count > 0)
                    {
                        rootScene.AccountData.SetTutorialState(DynamicTutorialId.Social, 4);
                        SetupPageTutorial();
                    }
                    else
                    {
                        // Selects slot 0 before the highlight list is built, so activeTile is
                        // expected to refer to that tile when it is added. Only button 0 accepts
                        // input.
                        cardPanel.SetSelectedElement(firstUnitTile);
                        BaseElement.HighlightElements = new List<BaseElement>();
                        BaseElement.ActiveInputElements = new List<BaseElement>();
                        BaseElement.HighlightElements.Add(activeTile);
                        BaseElement.HighlightElements.Add(buttonBar[0]);
                        BaseElement.ActiveInputElements.Add(buttonBar[0]);
                        rootScene.TutorialHint.Show(Localization.Get("tutorial_social_defender"));
                        rootScene.TutorialFinger.Point(buttonBar[0]);
                        BaseElement.HighlightElements.Add(rootScene.TutorialHint);
                        BaseElement.HighlightElements.Add(rootScene.TutorialFinger);
                    }
                    break;
                case 4:
                    cardPanel.SetSelectedElement(firstUnitTile);
                    BaseElement.HighlightElements = new List<BaseElement>();
                    BaseElement.ActiveInputElements = new List<BaseElement>();
                    rootScene.TutorialHint.Show(Localization.Get("tutorial_social_defender_upgrade"));
                    rootScene.TutorialFinger.Point(buttonBar[0]);
                    BaseElement.HighlightElements.Add(activeTile);
                    BaseElement.HighlightElements.Add(buttonBar[0]);
                    BaseElement.ActiveInputElements.Add(buttonBar[0]);
                    BaseElement.HighlightElements.Add(rootScene.TutorialFinger);
                    BaseElement.HighlightElements.Add(rootScene.TutorialHint);
                    break;
                case 5:
                    BaseElement.HighlightElements = new List<BaseElement>();
                    BaseElement.ActiveInputElements = new List<BaseElement>();
                    // Selects the player tile and turns button 0 into the free potion offer that
                    // Button1Clicked handles.
                    if (playerTile != null)
                    {
                        cardPanel.SetSelectedElement(playerTile);
                    }
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, 0, false);
                    buttonBar[0].ButtonLabel.Text = Localization.Get("button_buy", "0");
                    rootScene.TutorialHint.Show(Localization.Get("tutorial_social_healthbuff"));
                    rootScene.TutorialFinger.Point(buttonBar[0]);
                    BaseElement.HighlightElements.Add(activeTile);
                    BaseElement.HighlightElements.Add(buttonBar[0]);
                    BaseElement.ActiveInputElements.Add(buttonBar[0]);
                    BaseElement.HighlightElements.Add(rootScene.TutorialFinger);
                    BaseElement.HighlightElements.Add(rootScene.TutorialHint);
                    break;
                default:
                    // Any state other than 3, 4 or 5 ends tutorial mode on this page.
                    TutorialMode = false;
                    break;
            }
            // The gamepad context is refreshed last, after the highlighted and active elements
            // have changed.
            rootScene.GamepadInputHandler.UpdateGamepadButtonContext();
        }
    }
}
