/*
 * Builds and drives the gold rewards page, a list of tiles rebuilt on each UpdatePageContent from
 * the account data and GoldRewardManager. The order is a hint tile, a redeem-code tile, an
 * optional vault tile, unlocked reward tiles, then locked reward tiles. One of these becomes the
 * active tile, and UpdateButtons sets the button bar from its type and claim state. Both buttons
 * go through PerformButtonAction, which acts on the button's ActionState and not on which button
 * was pressed. Claiming a reward calls the manager first and then morphs the tile into a claimed
 * copy, and the morph callbacks refresh the buttons.
 */
using System;
using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Notifications.GoldRewards;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using BralaVan;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    [UICache]
    [HideFromEditor]
    public class GoldRewardsPage : BaseSubPage
    {
        #region Constructors

        public GoldRewardsPage() :
            this(false)
        {
        }

        public GoldRewardsPage(bool constructFromContent) :
            base(constructFromContent)
        {
            // The page's tiles live in the panel named here, which every method reaches through
            // cardPanel.
            contentName = "CardPanel";
            TitleIdentifier = "tab_gold3";

            // Registers this page with the hook manager under the rewards identifier, so other UI
            // code can find it while it exists.
            HookManager.RegisterElement(UIElementIdentifier.GoldPage_Rewards, this);
        }

        #endregion

        /// <summary>
        /// Refreshes data.
        /// </summary>
        public override void Open()
        {
            base.Open();

            // Rebuilds the tiles after the base page has opened, so the list reflects claims made
            // since the page was last shown.
            UpdatePageContent();
        }

        public override void UpdatePageContent()
        {
            base.UpdatePageContent();

            // Holds the tile that will become active. It starts null, may become the vault tile,
            // and may then be replaced by a reward tile.
            BaseTile activeTileCache = null;
            var tileCache = new TileCache<BaseTile>();
            // Moves the panel's current tiles into the cache, so the Get calls below reuse tiles
            // of the same type before creating new ones.
            tileCache.MoveFromScrollablePanel(cardPanel);
            var hintTile = tileCache.Get<HintTile>();
            hintTile.SarielsHintText = Localization.Get("tilecontent_gold_rewards");
            hintTile.SarielsPopupHeaderText = Localization.Get("popuphead_gold_rewards");
            hintTile.SarielsPopupLongText = Localization.Get("popuptext_gold_rewards");
            cardPanel.AddContent(hintTile);

            var codeTile = tileCache.Get<RedeemCodeTile>();
            codeTile.Refresh();
            cardPanel.AddContent(codeTile);

            // Shows the vault for non-premium accounts, and for premium accounts only while the
            // vault still holds gold. A premium account with zero vault gold gets no vault tile.
            if (!rootScene.AccountData.Premium || rootScene.AccountData.VaultGold != 0)
            {
                var vaultTile = tileCache.Get<VaultTile>();
                vaultTile.Refresh();
                cardPanel.AddContent(vaultTile);
                activeTileCache = vaultTile;
            }
            
            var unlockedRewardsList = new List<GoldRewardTile>();
            var lockedRewardsList = new List<GoldRewardTile>();

            // Each category can add up to two tiles: the unlocked reward at its unlocked level,
            // and the next locked reward.
            foreach (RewardCategory control in Enum.GetValues(typeof(RewardCategory)))
            {
                var claimedLevel = rootScene.AccountData.GetClaimedRewardLevel(control);
                var unlockedLevel = rootScene.AccountData.GetUnlockedRewardLevel(control);

                // Equal levels mean everything unlocked in this category has been claimed, so no
                // unlocked tile is offered for it.
                if (claimedLevel != unlockedLevel)
                {
                    var rewardData = GoldRewardManager.Instance.GetReward(control, unlockedLevel);

                    if (rewardData != null)
                    {
                        var unlockedTile = tileCache.Get<GoldRewardTile>();
                        unlockedTile.Reward = rewardData;
                        unlockedTile.LockState = GoldRewardTile.ClaimState.Unlocked;

                        unlockedRewardsList.Add(unlockedTile);

                        // reward tiles can be preselected
                        if (rootScene.GoldRewardToPreselect != null && rewardData.Name.Equals(rootScene.GoldRewardToPreselect.Name))
                        {
                            // A reward whose name matches the scene's preselect request always
                            // becomes active, even over an earlier reward tile.
                            activeTileCache = unlockedTile;
                        }
                        // default fallback for preselect below VaultTile, if existing
                        else if (activeTileCache == null || activeTileCache is VaultTile)
                        {
                            // Otherwise only the first unlocked reward takes over from null or the
                            // vault. For example, with categories A and B both unlocked and B
                            // preselected, A becomes active first and B then replaces it. With A
                            // preselected, A stays active because B finds a GoldRewardTile already
                            // active.
                            activeTileCache = unlockedTile;
                        }
                    }
                }

                // Hidden categories get no locked preview, but they can still offer an unlocked
                // reward above.
                if (!GoldRewardManager.Instance.IsHidden(control))
                {
                    var lockedReward = GoldRewardManager.Instance.GetNextReward(control, unlockedLevel);

                    if (lockedReward != null)
                    {
                        var lockedTile = tileCache.Get<GoldRewardTile>();
                        lockedTile.Reward = lockedReward;
                        lockedTile.LockState = GoldRewardTile.ClaimState.Locked;
                        lockedRewardsList.Add(lockedTile);
                    }
                }
            }

            // add unlocked rewards first, then locked ones
            foreach (var tile in unlockedRewardsList)
            {
                // Only unlocked tiles go into NotifiedElements. A claimed tile is removed from it
                // again in PerformButtonAction.
                cardPanel.AddContent(tile);
                // and register them
                NotifiedElements.Add(tile);
            }
            foreach (var tile in lockedRewardsList)
            {
                cardPanel.AddContent(tile);
            }

            // ensure that active tile is not null
            if (activeTileCache != null)
            {
                // With no vault and no unlocked reward, nothing is set active here and the current
                // active tile is kept.
                SetActiveTile(activeTileCache);
            }

            // update buttons
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            // Both buttons are hidden first, so a button set up for the previous active tile does
            // not stay shown. Only the unlocked-reward branch sets Visible back to true
            // explicitly.
            buttonBar[0].Visible = false;
            buttonBar[1].Visible = false;

            var activeGoldRewardTile = activeTile as GoldRewardTile;

            if (activeGoldRewardTile != null)
            {
                if (activeGoldRewardTile.LockState == GoldRewardTile.ClaimState.Unlocked)
                {
                    buttonBar[0].Visible = true;
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Free);
                    buttonBar[0].SoundName = "card_get_goodie";
                }
                else if (activeGoldRewardTile.LockState == GoldRewardTile.ClaimState.Locked)
                {
                    // A locked reward cannot be claimed, so the button becomes a go-to action that
                    // PerformButtonAction turns into a tab switch.
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Continue);
                    buttonBar[0].ButtonLabel.Text = Localization.Get("button_goto");
                }
            }
            else if (activeTile is VaultTile)
            {
                rootScene.SetupButton(buttonBar[1], ActionButtonState.Detail);

                // A premium account gets the Free state, which opens vault details. Other accounts
                // get the Goldmember state, which also opens the vault dialog.
                if (rootScene.AccountData.Premium)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Free);
                }
                else
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Goldmember);
                }
            }
            else if (activeTile is RedeemCodeTile)
            {
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Detail);
                buttonBar[0].ButtonLabel.Text = Localization.Get("button_redeem");
            }
        }

        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            base.ActiveTileChanged(active, wasActive, changedOnAdding);

            UpdateButtons();
        }

        protected override void Button1Clicked(BaseControl sender)
        {
            // The base click handling runs first, then both buttons share one dispatcher that acts
            // on the button's ActionState.
            base.Button1Clicked(sender);

            PerformButtonAction(sender);
        }

        protected override void Button2Clicked(BaseControl sender)
        {
            base.Button2Clicked(sender);

            PerformButtonAction(sender);
        }

        private void PerformButtonAction(BaseControl sender)
        {
            // Clicks from controls that are not ActionButtons are ignored.
            var btn = sender as ActionButton;

            if (btn == null)
            {
                return;
            }

            if (btn.ActionState == ActionButtonState.Free)
            {
                var activeGoldRewardTile = activeTile as GoldRewardTile;

                if (activeGoldRewardTile != null)
                {
                    // this does the "official" claiming
                    GoldRewardManager.Instance.ClaimRewardsUpTo(activeGoldRewardTile.Reward.Category, activeGoldRewardTile.Reward.Level);

                    // this just does the fancy morphing
                    ClaimRewardTileWithMorph(activeGoldRewardTile);

                    // Removes the tile from the notified set once its reward is claimed.
                    BaseElement.NotifiedElements.Remove(activeGoldRewardTile);
                }
                else if (activeTile is VaultTile)
                {
                    (activeTile as VaultTile).OpenDetails(this);                    
                }
            }
            else if (btn.ActionState == ActionButtonState.Goldmember && (activeTile != null) && (activeTile is VaultTile))
            {
                // open vault dialog
                (activeTile as VaultTile).OpenDetails(this);
            }
            else if (btn.ActionState == ActionButtonState.Detail && activeTile != null)
            {
                if (activeTile is VaultTile)
                {
                    (activeTile as VaultTile).OpenDetails(this);
                }
                else if (activeTile is RedeemCodeTile)
                {
                    (activeTile as RedeemCodeTile).OpenDetails(this);
                }
            }
            else if (btn.ActionState == ActionButtonState.Continue)
            {
                var activeGoldRewardTile = activeTile as GoldRewardTile;

                if (activeGoldRewardTile != null)
                {
                    // Each category maps to the page where that reward is earned. DailySurvival
                    // has no target, so clicking does nothing for it.
                    switch (activeGoldRewardTile.Reward.Category)
                    {
                        case RewardCategory.Campaign:
                            rootScene.SwitchTab(typeof(PlayPage), typeof(PlayCampaignPage));
                            break;
                        case RewardCategory.DailySurvival:
                            break;
                        case RewardCategory.SoulQuest:
                            rootScene.SwitchTab(typeof(PlayPage), typeof(PlayDailyQuestPage));
                            break;
                        case RewardCategory.Social:
                            rootScene.SwitchTab(typeof(SocialPage), typeof(SocialLeaguePage));
                            break;
                        case RewardCategory.HeroLottery:
                            rootScene.SwitchTab(typeof(ShapesMainPage), typeof(ShapesPage));
                            break;
                        case RewardCategory.ConnectionFacebook:
                            Application.Window.OpenWebsite("https://social.example/game-page");

                            // The two connection categories open an external site, set the account
                            // flag, ask the manager to re-check that category's rewards and
                            // rebuild the page so the newly unlocked reward appears.
                            rootScene.AccountData.LikeOnFacebook = true;
                            GoldRewardManager.Instance.CheckRewards(RewardCategory.ConnectionFacebook);
                            UpdatePageContent();
                            break;
                        case RewardCategory.ConnectionGoogle:
                            Application.Window.OpenWebsite("https://social.example/game-posts");

                            rootScene.AccountData.GooglePlusLike = true;
                            GoldRewardManager.Instance.CheckRewards(RewardCategory.ConnectionGoogle);
                            UpdatePageContent();
                            break;
                    }
                }
            }
        }

        //Claims a reward and morphs the GoldRewardTile to a claimed GoldRewardTile.
        //Does not use real claim logic!
        private void ClaimRewardTileWithMorph(GoldRewardTile tile)
        {
            // The replacement is a cloned tile carrying the same reward in the Claimed state. The
            // actual claim has already been made by the caller before the morph.
            var newTile = rootScene.GetClonedTile<GoldRewardTile>();
            newTile.Reward = tile.Reward;
            newTile.LockState = GoldRewardTile.ClaimState.Claimed;

            // The old tile is swapped for the new one when OnMorphDownCompleted runs.
            MorphTile(tile, newTile, 0.33f);
        }

        protected override void OnMorphDownCompleted(BaseTile source, BaseTile dest)
        {
            // remove source tile and add destination tile
            if (source != null)
            {
                cardPanel.RemoveContent(source);
            }

            if (dest != null)
            {
                // Index 2 is the slot right after the hint and code tiles in the order
                // UpdatePageContent builds, so the claimed tile lands ahead of the vault and
                // reward tiles.
                cardPanel.AddContentAtPosition(dest, 2);
            }

            cardPanel.Update();
            RefreshAllTiles();
            SetActiveTile(dest);
            // Called explicitly so that UpdateButtons runs for the new claimed tile. No branch
            // matches the claimed state, so both buttons stay hidden.
            ActiveTileChanged(dest, null, false);
        }

        protected override void OnMorphUpCompleted()
        {
            base.OnMorphUpCompleted();

            // Re-runs the button setup for whatever tile is active once the morph finishes.
            ActiveTileChanged(activeTile, null, false);
        }
    }
}
