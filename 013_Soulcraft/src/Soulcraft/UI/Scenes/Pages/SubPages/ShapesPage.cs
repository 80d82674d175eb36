/*
 * Builds the hero shape page: a scrolling card panel of tiles for shapes and related offers, with
 * a four-slot button bar whose actions depend on the selected tile. UpdatePageContent moves the
 * current tiles into a TileCache and refills the panel in one of two modes, chosen by the initial
 * tutorial state. In tutorial mode only the starting shapes can be picked and the rest are greyed
 * out. In normal mode the lottery, backup, reward, pack and shape tiles are added in a fixed
 * order. UpdateButtons sets up the bar each time the active tile changes or content refreshes, and
 * every click goes through PerformButtonAction, which acts on the button's ActionState and then
 * refreshes the tiles and buttons.
 */
using System.Collections.Generic;
namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    /// <summary>
    /// This page shows all available heroes and offers some functionality towards them
    /// </summary>

    using System;
    using System.Collections.Generic;
    using System.Linq;
    
    using Delta;
    using Delta.Graphics;

    using Delta.Utilities.Datatypes.AntiHack;
    using Delta.UserInterface;
    using Delta.UserInterface.Base;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.Scenes;
    using Delta.UserInterface.I18n;
    
    using Soulcraft.Skills.Shapes;
    using Soulcraft.UI;
    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Hooks;
    using Soulcraft.UI.Scenes.Popups.Base;
    using Soulcraft.UI.Scenes.Popups.Menu;
    using Soulcraft.UI.Scenes.Tiles;
    using Soulcraft.UI.Tiles;
    using Soulcraft.UI.Scenes.Pages.MainPages;
    using Soulcraft.UI.Notifications.Tutorial;
    using Soulcraft.UI.Notifications.GoldRewards;
    
    using Delta.Utilities.Helpers.Preloading;

    /// <summary>
    /// The main hero page aka shop page
    /// </summary>
    [UICacheAttribute]
    [HideFromEditor]
    public class ShapesPage : BaseSubPage
    {
        /// <summary>
        /// The tile holding the lottery button
        /// </summary>
        LotteryTile lotteryTile = null;

        /// <summary>
        /// The tile holding the refresh free things button
        /// </summary>
        GoldRewardTile rewardTile = null;

        /// <summary>
        /// Wether the tutorial setup for it is in progress
        /// </summary>
        public bool IsTutorialSetup
        {
            // Set by UpdatePageContent from the initial tutorial state on every rebuild; read by
            // ShowTutorialHint and by the Continue/Detail action to decide whether to close the
            // tutorial hint.
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapesPage"/> class.
        /// </summary>
        public ShapesPage()
            : this(false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapesPage"/> class.
        /// </summary>
        /// <param name="constructFromContent">If set to <c>true</c> construct from content.</param>
        public ShapesPage(bool constructFromContent)
            : base(constructFromContent)
        {
            contentName = "CardPanel";
            
            this.TitleIdentifier = "tab_skins1";
            
            // Runs on every construction, including the parameterless constructor, which passes
            // false to this one, so each new instance registers itself under
            // UIElementIdentifier.ShapesMainPage_Shapes.
            HookManager.RegisterElement(UIElementIdentifier.ShapesMainPage_Shapes, this);
        }

        /// <summary>
        /// Opens the page
        /// </summary>
        public override void Open()
        {
            base.Open();
            
            // Content is rebuilt after base.Open, and the post-tutorial popup is requested only
            // after that, so the tiles and buttons already exist when it appears.
            UpdatePageContent();
            ShapeManager.Instance.OpenPopupAfterTutorial();
        }
        
        /// <summary>
        /// Initializes the tutorial shape tiles
        /// </summary>
        /// <param name="tileCache">The tile cache to use</param>
        void InitializeTutorialShapes(TileCache<BaseTile> tileCache)
        {
            // Two passes. The first adds each tutorial starting shape as a selectable tile with
            // its bottom hidden, whether or not that shape is enabled. The second adds every other
            // enabled shape as a greyed, non-selectable tile without a details button.
            List<ShapeData> shapes = ShapeManager.Instance.GetTutorialStartingShapes();
            
            foreach (ShapeData shape in shapes)
            {
                // Tiles come from the cache that UpdatePageContent filled from the panel's
                // previous content.
                ShapeTile tile = tileCache.Get<ShapeTile>();
                
                tile.ShowBottom = false;
                tile.Data = shape;
                tile.Selectable = true;

                cardPanel.AddContent(tile);
            }

            foreach (ShapeData shape in ShapeManager.Instance.ShapeDataList)
            {
                // Shapes already in the starting list are skipped, so no shape appears twice; for
                // example, 3 starting shapes among 10 enabled ones give 3 selectable tiles
                // followed by 7 greyed tiles.
                if (shape.Enabled && !shapes.Contains(shape))
                {
                    ShapeTile tile = tileCache.Get<ShapeTile>();
                    
                    tile.ShowDetailsButton = false;
                    tile.GreyscaleOnly = true;
                    tile.Data = shape;
                    tile.Selectable = false;

                    cardPanel.AddContent(tile);
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole panel on every call; the local tile records which tile becomes active
        /// at the end, and later assignments replace earlier ones.
        /// </summary>
        public override void UpdatePageContent()
        {
            base.UpdatePageContent();

            BaseTile tile = null;
            // Cleared on each pass so that a reward tile from an earlier rebuild is not added
            // again by the late lottery block when this pass prepared none.
            rewardTile = null;
            
            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            // Moves the panel's current tiles into the fresh cache so that the Get calls below
            // draw from them while the panel is refilled.
            tileCache.MoveFromScrollablePanel(cardPanel);

            // A tutorial state below 1 selects tutorial mode; for example, state 0 gives true,
            // while state 1 or higher gives the normal shop layout.
            IsTutorialSetup = rootScene.AccountData.GetTutorialState(DynamicTutorialId.Initial) < 1;
            
            // The hint tile is added first in both modes, so it always heads the panel.
            HintTile hint = tileCache.Get<HintTile>();
            
            hint.Title = Localization.Get("tilehead_sariel_shape");
            // Tutorial mode asks the player to pick a shape; normal mode shows the general choice
            // text.
            hint.SarielsHintText = IsTutorialSetup ? Localization.Get("tilecontent_sariel_shape") : Localization.Get("tilecontent_sariel_shape_choice");
            hint.SarielsPopupHeaderText = Localization.Get("popuphead_sariel_shape");
            hint.SarielsPopupLongText = Localization.Get("popuptext_sariel_shape");
            
            cardPanel.AddContent(hint);

            if (IsTutorialSetup)
            {
                // This state is shown if you havent played the game once and are asked which shape you want to pick
                
                hint.ShowDetailsButton = false;

                // IsTutorialSetup was just set to true, so this call shows the character-choice
                // tutorial text.
                ShowTutorialHint();

                this.InitializeTutorialShapes(tileCache);
                
                // Starting shapes were added first, so index 0 is the first tile from
                // GetTutorialStartingShapes.
                List<ShapeTile> shapeTiles = cardPanel.GetContent<ShapeTile>();
                
                // Select the first tile if available (legion warrior)
                if (shapeTiles.Count > 0)
                {
                    // That first starting shape becomes the initially active tile.
                    tile = shapeTiles[0];
                }
                else
                {
                    // If it "crashes" we atleast show the hint
                    tile = hint;
                }
            }
            else
            {            	
            	// Hides the tutorial hint once the initial tutorial state has reached 1.
            	if (rootScene.AccountData.GetTutorialState(DynamicTutorialId.Initial) >= 1)
                {
                	rootScene.TutorialHint.Visible = false;
                }
            	
                hint.ShowDetailsButton = true;
                
                // Fetched and refreshed even when it is not added here, because the later block
                // may add it after the locked shapes when hero randomization is not allowed.
                lotteryTile = tileCache.Get<LotteryTile>();
                lotteryTile.Refresh();
                
                // With randomization allowed, the lottery tile follows the hint directly and
                // becomes the active candidate unless an equipped shape replaces it below.
                if (rootScene.AccountData.AllowHeroRandomization)
                {
                    cardPanel.AddContent(lotteryTile);
                    tile = lotteryTile;
                    
                    // The Contains check keeps the tile from being entered twice in
                    // NotifiedElements across rebuilds.
                    if (!NotifiedElements.Contains(lotteryTile))
                    {
                        NotifiedElements.Add(lotteryTile);
                    }
                }
                
                // Fetched unconditionally so that the late check near the end of this branch can
                // refer to it.
                BackupShapeTile backupTile = tileCache.Get<BackupShapeTile>();
                // Only a non-empty BackupShape is parsed; Enum.Parse throws ArgumentException if
                // the string is not a SkinId name.
                if (!rootScene.Player.BackupShape.Equals(""))
                {
                    backupTile.BackupShapeId = (SkinId) Enum.Parse(typeof(SkinId), rootScene.Player.BackupShape);
                    
                    // An available backup shows the Previous layout without a timer; an
                    // unavailable one shows the Info layout with a timer. UpdateButtons uses
                    // ShowTimer to decide whether to offer the switch button.
                    if (rootScene.AccountData.IsShapeBackupAvailable)
                    {
                        backupTile.Layout = BackupShapeTile.LayoutStyle.Previous;
                    }
                    else
                    {
                        backupTile.Layout = BackupShapeTile.LayoutStyle.Info;
                    }
                    backupTile.ShowTimer = !rootScene.AccountData.IsShapeBackupAvailable;
                    
                    backupTile.Refresh();
                    
                    cardPanel.AddContent(backupTile);
                }

                // Show Gold rewards hero lottery
                if (rootScene.AccountData.GetClaimedRewardLevel(RewardCategory.HeroLottery) < 1)
                {
                    GoldReward rew = GoldRewardManager.Instance.GetReward(RewardCategory.HeroLottery, 1);
                    if (rew != null)
                    {
                        rewardTile = tileCache.Get<GoldRewardTile>();
                        rewardTile.Reward = rew;
                        // A fulfilled reward is Unlocked, which lets UpdateButtons offer the Free
                        // button.
                        rewardTile.LockState = rew.IsFulfilled() ? GoldRewardTile.ClaimState.Unlocked : GoldRewardTile.ClaimState.Locked;
                        
                        // Added here only when randomization is allowed; otherwise it can be added
                        // later after the lottery tile, subject to that block's condition.
                        if (rootScene.AccountData.AllowHeroRandomization)
                        {
                            cardPanel.AddContent(rewardTile);
                        }
                    }
                }
                
                // Add the shape pack tile
                ShapePackTile shapePackTile = tileCache.Get<ShapePackTile>();
                shapePackTile.ShowDetailsButton = true;
                shapePackTile.Refresh();
                // The pack tile follows the hint, lottery, backup and reward tiles, and comes
                // before any shape tile.
                cardPanel.AddContent(shapePackTile);
                
                // Setup owned, locked and current shapes
                
                List<ShapeTile> ownedShapes = new List<ShapeTile>();
                List<ShapeTile> lockedShapes = new List<ShapeTile>();
                ShapeTile currentLotteryShape = null;
                
                // Each enabled shape gets one tile and falls into the first matching group:
                // equipped (added at once), owned, current free hero, then locked. For example,
                // equipped A, owned B and C, free D and other E give the order A, B, C, D, E.
                foreach (ShapeData shapeData in ShapeManager.Instance.ShapeDataList)
                {
                    if (shapeData.Enabled)
                    {
                        ShapeTile shapeTile = tileCache.Get<ShapeTile>();
                        
                        shapeTile.Data = shapeData;
                        shapeTile.ShowBottom = true;
                        
                        shapeTile.Refresh();
                        
                        // The equipped shape replaces any earlier active candidate, such as the
                        // lottery tile.
                        if (shapeData.Type == rootScene.Player.ShapeId)
                        {
                            // This is the current equipped hero
                            
                            tile = shapeTile;
                            
                            cardPanel.AddContent(shapeTile);
                        }
                        else if (rootScene.AccountData.OwnedShapeSet.Contains(shapeData.Type.ToString()))
                        {
                            // Ownership is checked with the shape type's ToString name against
                            // OwnedShapeSet.
                            ownedShapes.Add(shapeTile);
                        }
                        else if (rootScene.Player.CurrentFreeHero == shapeData.Type)
                        {
                            // This is the current free one, it has to go to the end
                            
                            currentLotteryShape = shapeTile;
                        }
                        else
                        {
                            lockedShapes.Add(shapeTile);
                        }
                        
                        // Every enabled shape tile is selectable in normal mode, including locked
                        // ones.
                        shapeTile.Selectable = true;
                    }
                }
                
                // Add owned shapes
                foreach (ShapeTile ownedShape in ownedShapes)
                {
                    cardPanel.AddContent(ownedShape);
                }
                
                // Add current free shape
                if (currentLotteryShape != null)
                {
                    cardPanel.AddContent(currentLotteryShape);
                }
                
                // Add locked shapes
                foreach (ShapeTile lockedShape in lockedShapes)
                {
                    cardPanel.AddContent(lockedShape);
                }
                
                // Add lottery tile and timed tile (if the are not already)
                
                if (!rootScene.AccountData.UnlockedAllShapes && rootScene.AccountData.OwnedShapeSet.Count < ShapeManager.Instance.NumberOfAvailableShapes)
                {
                    // Without randomization, the lottery tile and any prepared reward tile go
                    // after the locked shapes rather than near the top.
                    if (!rootScene.AccountData.AllowHeroRandomization)
                    {
                        cardPanel.AddContent(lotteryTile);
                        
                        // When gold rewards do allow hero lottery
                        if (rewardTile != null)
                        {
                            cardPanel.AddContent(rewardTile);
                        }
                    }
                    
                    // Adds the backup tile at the end only while the backup is unavailable and a
                    // backup shape is set; the Contains check keeps it from being added twice.
                    if (!rootScene.AccountData.IsShapeBackupAvailable && !rootScene.Player.BackupShape.Equals("") && !cardPanel.GetContent<BackupShapeTile>().Contains(backupTile))
                    {
                        cardPanel.AddContent(backupTile);
                    }
                }
            }
            
            if (tile != null)
            {
                // If no candidate was chosen, the previous active tile is left as it is.
                this.SetActiveTile(tile);
            }

            // Buttons follow activeTile, which is the tile just set or the previously active one.
            UpdateButtons(activeTile);
        }
        
        #region controls

        /// <summary>
        /// Changes the activeTile. Add additional functionality (read: button updates), because this "wierd" or "special" behavior.
        /// </summary>
        /// <param name="active">Active tile</param>
        /// <param name="wasActive">Was active tile</param>
        /// <param name="changedOnAdding">If set to <c>true</c> the tile was selected when it first appeared</param>
        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            base.ActiveTileChanged (active, wasActive, changedOnAdding);
            // The base handling runs first, then the bar is set up for the newly active tile.
            UpdateButtons(active);
        }
        
        /// <summary>
        /// Updates the buttons.
        /// </summary>
        /// <param name="active">Active tile</param>
        void UpdateButtons(BaseControl active)
        {
            // Each call starts by hiding every button and resetting slot 0's layout, so settings
            // from the previously active tile do not carry over.
            this.HideAllButtons();
            
            buttonBar[0].SetLayout(ActionButton.LayoutType.Preset);
            
            // Read again from account data instead of IsTutorialSetup, so the buttons follow the
            // current tutorial state.
            bool inTutorial = rootScene.AccountData.GetTutorialState(DynamicTutorialId.Initial) < 1;
            
            // Set back default button color
            if (!inTutorial)
            {
                // Outside the tutorial, slot 3 defaults to Play; tile-specific branches below only
                // overwrite slots 0 to 2, or slot 3 while in the tutorial.
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Play, 0);
            }

            if (active is ShapeTile)
            {
                ShapeTile shapeTile = active as ShapeTile;
                
                // Greyed tutorial tiles get no buttons.
                if (!shapeTile.GreyscaleOnly)
                {
                    // A shape counts as owned if all shapes are unlocked or if its type name is in
                    // OwnedShapeSet.
                    bool owned = rootScene.AccountData.UnlockedAllShapes || rootScene.AccountData.OwnedShapeSet.Contains(shapeTile.Data.Type.ToString());
                    bool current = shapeTile.Data.Type == rootScene.Player.ShapeId;
                    
                    if (owned)
                    {
                        rootScene.SetupButton(buttonBar[1], ActionButtonState.Equip, 0);
                        
                        if (current)
                        {
                            // Equip stays visible but is disabled for the shape already in use.
                            buttonBar[1].Enable = false;
                        }
                    }
                    else
                    {
                        // The current free hero can be equipped without owning it; once it is
                        // equipped, the slot offers buying it for gold at its shape cost instead.
                        if (shapeTile.Data.Type == rootScene.Player.CurrentFreeHero) 
                        {
                            if (current)
                            {
                                rootScene.SetupButton(buttonBar[1], ActionButtonState.Gold, ShapeManager.Instance.GetShapeCost(shapeTile.Data.Type));
                            }
                            else
                            {
                                rootScene.SetupButton(buttonBar[1], ActionButtonState.Equip, 0);
                            }
                        }
                        else if (inTutorial)
                        {
                            // In the tutorial, an unowned starting shape gets a Continue button
                            // labelled select in slot 3, which opens the shape's details through
                            // PerformButtonAction.
                            rootScene.SetupButton(buttonBar[3], ActionButtonState.Continue, 0);
                            buttonBar[3].ButtonLabel.Text = Localization.Get("button_select");
                        }
                        else
                        {
                            rootScene.SetupButton(buttonBar[1], ActionButtonState.Gold, ShapeManager.Instance.GetShapeCost(shapeTile.Data.Type));
                        }
                    }
                    
                    // Outside the tutorial, slot 0 offers a tryout (Retry state) and slot 2 the
                    // details.
                    if (!inTutorial)
                    {
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Retry, 0);
                        buttonBar[0].ButtonLabel.Text = Localization.Get("button_tryout");
                        buttonBar[0].SoundName = "choose_map";
                        
                        // Tryout is disabled when the shape's LevelFilename is an empty string.
                        buttonBar[0].Enable = !shapeTile.Data.LevelFilename.Equals("");
                        
                        rootScene.SetupButton(buttonBar[2], ActionButtonState.Detail, 0);
                    }
                }
            }
            
            // The pack tile offers all heroes in slot 0 only while not every shape is unlocked.
            if (active is ShapePackTile && !rootScene.AccountData.UnlockedAllShapes)
            {
            	rootScene.SetupButton(buttonBar[0], ActionButtonState.Elitediscount, 0, false, Localization.Get("button_all_heroes"));
            }
            
            // The lottery button shows outside the tutorial but is disabled when hero
            // randomization is not allowed.
            if (!inTutorial && active is LotteryTile)
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Refresh, 0);
                buttonBar[0].ButtonLabel.Text = Localization.Get("button_start_lottery");
                
                if (!rootScene.AccountData.AllowHeroRandomization)
                {
                    buttonBar[0].Enable = false;
                }
            }
            
            GoldRewardTile rew = active as GoldRewardTile;
            
            // Only an unlocked reward tile gets the Free button; a locked one leaves slot 0
            // hidden.
            if (rew != null && rew.LockState == GoldRewardTile.ClaimState.Unlocked)
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, 0);
            }
            
            if (active is BackupShapeTile)
            {
                BackupShapeTile backupShape = active as BackupShapeTile;
                
                // A backup tile without a timer, meaning the backup is available, gets a
                // switch-hero button. Its Retry state leads PerformButtonAction to the backup
                // tile's details.
                if (!backupShape.ShowTimer)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Retry, 0);
                    buttonBar[0].ButtonLabel.Text = Localization.Get("button_switch_hero");
                }
            }
        }
        
        /// <summary>
        /// Button 1 clicked
        /// </summary>
        /// <param name="sender">Sender button</param>
        protected override void Button1Clicked(BaseControl sender)
        {
            // All four click handlers run the base handler, then pass only ActionButton senders to
            // PerformButtonAction, so the outcome depends on the button's ActionState rather than
            // its slot.
            base.Button1Clicked (sender);

            ActionButton button = sender as ActionButton;
            if (button != null)
            {
                this.PerformButtonAction(button);
            }
        }
        
        /// <summary>
        /// Button 2 clicked
        /// </summary>
        /// <param name="sender">Sender button</param>
        protected override void Button2Clicked(BaseControl sender)
        {
            base.Button2Clicked (sender);
            
            ActionButton button = sender as ActionButton;
            if (button != null)
            {
                this.PerformButtonAction(button);
            }
        }
        
        /// <summary>
        /// Button 3 clicked
        /// </summary>
        /// <param name="sender">Sender button</param>
        protected override void Button3Clicked(BaseControl sender)
        {
            base.Button3Clicked (sender);

            ActionButton button = sender as ActionButton;
            if (button != null)
            {
                this.PerformButtonAction(button);
            }
        }
        
        /// <summary>
        /// Button 4 clicked
        /// </summary>
        /// <param name="sender">Sender button</param>
        protected override void Button4Clicked(BaseControl sender)
        {
            base.Button4Clicked (sender);

            ActionButton button = sender as ActionButton;
            if (button != null)
            {
                this.PerformButtonAction(button);
            }
        }
        
        /// <summary>
        /// Performs the action associated with the button
        /// </summary>
        /// <param name="sender">The button</param>
        void PerformButtonAction(ActionButton sender)
        {
            // The button's ActionState picks the action; a state with no case only triggers the
            // refresh at the end.
            switch (sender.ActionState)
            {
                // Buy
                case ActionButtonState.Gold:
                    ShapeTile tile = activeTile as ShapeTile;
                    if (tile != null)
                    {
                        // After a purchase, if every shape is now owned or unlocked, the page is
                        // rebuilt through SwitchTiles so that the lottery and backup tiles are
                        // dropped.
                        tile.Buy();
                        
                        if (rootScene.AccountData.UnlockedAllShapes || rootScene.AccountData.OwnedShapeSet.Count == ShapeManager.Instance.NumberOfAvailableShapes)
                        {
                            this.SwitchTiles(UpdatePageContent);
                        }
                    }
                    break;
                // Equip
                case ActionButtonState.Equip:
                    if (this.activeTile is ShapeTile)
                    {
                        (this.activeTile as ShapeTile).Apply();
                    }
                    break;
                // Shape Lottery
                case ActionButtonState.Refresh:
                    // The lottery tile's notification entry is removed before the rotation popup
                    // opens.
                    if (NotifiedElements.Contains(this.activeTile))
                    {
                        NotifiedElements.Remove(this.activeTile);
                    }
                    
                    ShapeRotationPopup msg = rootScene.GetUIInstance<ShapeRotationPopup>();
                    
                    rootScene.OpenPopupScene(msg);
                    break;
                // Tutorial continue button
                case ActionButtonState.Continue:
                // Continue in the tutorial and Detail outside it both open the shape's details;
                // the tutorial hint is closed first during tutorial setup.
                case ActionButtonState.Detail:
                    ShapeTile shapeTile2 = activeTile as ShapeTile;
                    
                    if (shapeTile2 != null)
                    {
                        if (this.IsTutorialSetup)
                        {
                            this.rootScene.TutorialHint.Close();
                        }
                        
                        shapeTile2.OpenDetails(sender);
                    }
                    break;
                // All shapes
                case ActionButtonState.Elitediscount:
                    ShapePackTile shapePack = activeTile as ShapePackTile;
                    
                    if (shapePack != null)
                    {
                        shapePack.OpenDetails(sender);
                    }
                    break;
                // Start tutorial (Start tryout button)
                case ActionButtonState.Play:
                    ShapeTile shapeTile = activeTile as ShapeTile;
                    
                    // Play starts the shape tutorial only when a shape tile is active and the
                    // initial tutorial is not finished; otherwise it does nothing.
                    if (shapeTile != null && rootScene.AccountData.GetTutorialState(DynamicTutorialId.Initial) < 1)
                    {
                        ShapeManager.Instance.StartShapeTutorial(shapeTile.Data);
                    }
                    break;
                // Tryout
                case ActionButtonState.Retry:
                    ShapeTile shapeTile3 = activeTile as ShapeTile;
                    
                    // Retry means a tryout for a shape tile; for a backup tile it opens the backup
                    // details with this page as the sender.
                    if (shapeTile3 != null)
                    {
                        ShapeManager.Instance.StartShapeTutorial(shapeTile3.Data);
                    }
                    else
                    {
                        BackupShapeTile backupTile = activeTile as BackupShapeTile;
                        
                        if (backupTile != null)
                        {
                            backupTile.OpenDetails(this);
                        }
                    }
                    break;
                // Switch to get free items
                case ActionButtonState.Free:
                    if (activeTile is GoldRewardTile)
                    {
                        // Switches to the gold rewards sub-page of the gold tab so the reward can
                        // be claimed there.
                        rootScene.SwitchTab(typeof(GoldPage), typeof(GoldRewardsPage));
                    }
                    break;
            }
            
            // Every action ends with a tile refresh and a button update, since buying or equipping
            // changes ownership and the current shape.
            RefreshAllTiles();
            
            if (this.activeTile != null)
            {
                UpdateButtons(activeTile);
            }
        }
        
        /// <summary>
        /// Remove the greyscale of all tiles (after the tutorial)
        /// </summary>
        public void EnableShapesAfterTutorial()
        {
            // Clears greyscale on every shape tile in the panel and refreshes them; Selectable is
            // left as it is.
            foreach (BaseTile i in cardPanel.GetContent<ShapeTile>())
            {
                i.GreyscaleOnly = false;
            }
            
            RefreshAllTiles();
        }
        
        /// <summary>
        /// Refreshs the shown content. Additionally updates the buttons.
        /// </summary>
        public override void RefreshPageContent()
        {
            base.RefreshPageContent();
            
            // The base refresh runs first, then the buttons are set up again for the active tile.
            UpdateButtons(activeTile);
        }
        /// <summary>
        /// Closes the page
        /// </summary>
        public override void Close()
        {
            base.Close();
            
            // Closing removes button slot 2 from NotifiedElements if it is there.
            if(NotifiedElements.Contains(buttonBar[2]))
            {
                NotifiedElements.Remove(buttonBar[2]);
            }
        }
        
        /// <summary>
        /// Beautifies the tutorial text and displays it inside the hint tutorial
        /// </summary>
        public void ShowTutorialHint()
        {
            // Shows the text only during tutorial setup; otherwise the call does nothing.
            if (this.IsTutorialSetup)
            {
                rootScene.TutorialHint.Show(Localization.Get("tutorial_initial_character_choice"));
            }
        }
        #endregion
    }
}
