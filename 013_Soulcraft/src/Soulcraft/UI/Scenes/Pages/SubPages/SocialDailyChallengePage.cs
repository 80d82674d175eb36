/*
 * Builds the social daily survival page: when online it creates the upcoming match from the latest
 * seed, then fills the card panel with an explanation tile, the hero card, gold reward tiles, the
 * player's own results and one tile per befriended friend. Tiles are drawn from a cache filled
 * with the panel's previous contents, so instances are reused across refreshes. The hero card
 * built during the current-state pass is stored in a field and reused when pre-play tiles are
 * generated. Button setup depends on which tile is active. Starting play hands the upcoming match
 * to the root scene as a SocialSurvival level.
 */
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Skills.Shapes;
using Soulcraft.Social.LadderSystem;
using Soulcraft.SurvivalMode;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Notifications.GoldRewards;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes.AntiHack;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Helpers.Threading;
using System.Collections.Generic;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    /// <summary>
    /// This page displays a daily-challenge to play. It also syncs the players in its clan to display threir results.
    /// </summary>
    [HideFromEditor]
    [UICache]
    public class SocialDailyChallengePage : SurvivalChallengePage
    {
        public SocialDailyChallengePage() : this(constructFromContent: false) { }

        public SocialDailyChallengePage(bool constructFromContent) : base(constructFromContent)
        {
            // The constructor sets the content panel name and the title key, then registers this
            // instance with the hook manager under the SocialSurvivalPage identifier.
            contentName = "CardPanel";

            TitleIdentifier = "tab_social5";

            BaseElement.HookManager.RegisterElement(UIElementIdentifier.SocialSurvivalPage, this);
        }

        private bool ongoingUpdate = false;

        /// <summary>
        /// Set in UpdateCurrentStateTiles, and GeneratePrePlayTiles re-adds this same instance to
        /// the panel, so that method relies on it having been assigned here first.
        /// </summary>
        private SocialChallengeHeroTile heroTile;

        public override void Open()
        {
            ongoingUpdate = false;

            // A friends-and-messages request goes out only when the container reports it needs a
            // sync and the authenticator permits network operations; base.Open runs in either
            // case.
            if (rootScene.FriendsContainer.NeedSync && rootScene.Authenticator.AllowNetworkOperation())
            {
                rootScene.FriendsContainer.GenericCommand(new Command<Popups.Menu.FriendCommandType>(Popups.Menu.FriendCommandType.GetFriendsAndMessages));
            }

            base.Open();
        }

        protected override void RefreshChallenge()
        {
            // Replaces UpcomingMatch with a match built from the latest seed; the hero card, the
            // start levels on result tiles and the try-out and play actions all read from it.
            UpcomingMatch = SurvivalMatchData.CreateFromLatestSeed();
        }

        protected override string GetHintText()
        {
            return Localization.Get("tilecontent_social_survival");
        }

        public override void UpdatePageContent()
        {
            // Moves the tiles currently in the card panel into a cache, so the branches below take
            // instances from it with Get instead of building new ones each update.
            TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
            tileCache.MoveFromScrollablePanel(cardPanel);

            // handle no internet connection
            if (!NetworkHelper.IsOnline())
            {
                // Offline path: only this hint tile is added, and RefreshChallenge and the base
                // update are skipped, so UpcomingMatch keeps its previous value.
                HintTile hintTile = tileCache.Get<HintTile>();
                hintTile.Title = Localization.Get("tilehead_league_fail_offline");
                hintTile.SarielsHintText = Localization.Get("tilecontent_league_fail_offline");
                hintTile.ShowDetailsButton = false;
                cardPanel.AddContent(hintTile);
            }
            else
            {
                // The match is refreshed before the base update so that the base content is built
                // against the match from the latest seed.
                RefreshChallenge();

                base.UpdatePageContent();
            }
        }

        protected override void UpdateCurrentStateTiles(TileCache<BaseTile> tileCache)
        {
            // Second gate: the device can be online while the authenticator still refuses network
            // operations, and in that case the same offline hint replaces all challenge content.
            if (!rootScene.Authenticator.AllowNetworkOperation())
            {
                HintTile hintTile = tileCache.Get<HintTile>();
                hintTile.Title = Localization.Get("tilehead_league_fail_offline");
                hintTile.SarielsHintText = Localization.Get("tilecontent_league_fail_offline");
                hintTile.ShowDetailsButton = false;
                cardPanel.AddContent(hintTile);
            }
            else
            {
                SocialChallengeExplanationTile challengeExplanationTile = tileCache.Get<SocialChallengeExplanationTile>();
                challengeExplanationTile.Refresh();
                cardPanel.AddContent(challengeExplanationTile);

                // player challenge tile

                // hero card
                heroTile = tileCache.Get<SocialChallengeHeroTile>();
                // The hero card previews the upcoming match: the hero level, the match's shape id
                // cast to SkinId, and the initial unit level; ShowResult false keeps it as a
                // preview rather than a score card.
                heroTile.HeroName = Localization.Get("daily_challenge_hero");
                heroTile.HeroLevel = UpcomingMatch.PlayerCharacterLevel;
                heroTile.HeroShape = (SkinId)UpcomingMatch.PlayerCharacterShapeId;
                heroTile.ChallengeStartLevel = UpcomingMatch.InitialUnitLevel;
                heroTile.ShowResult = false;
                heroTile.Refresh();
                cardPanel.AddContent(heroTile);

                // A claimed level below the unlocked level means a reward is waiting. For example,
                // claimed 2 and unlocked 3 gives an unlocked tile for level 3 and a locked tile
                // for level 4. Claimed 3 and unlocked 3 shows only the locked level 4 tile. A null
                // reward from the manager simply omits that tile.
                int claimedRewardLevel = rootScene.AccountData.GetClaimedRewardLevel(Soulcraft.UI.Notifications.GoldRewards.RewardCategory.DailySurvival);
                int unlockedRewardLevel = rootScene.AccountData.GetUnlockedRewardLevel(Soulcraft.UI.Notifications.GoldRewards.RewardCategory.DailySurvival);
                int nextRewardLevel = unlockedRewardLevel + 1;

                if (claimedRewardLevel < unlockedRewardLevel)
                {
                    GoldReward claimableReward = GoldRewardManager.Instance.GetDailyChallengeReward(unlockedRewardLevel);
                    if (claimableReward != null)
                    {
                        GoldRewardTile claimableAwardTile = tileCache.Get<GoldRewardTile>();
                        claimableAwardTile.Reward = claimableReward;
                        claimableAwardTile.LockState = GoldRewardTile.ClaimState.Unlocked;
                        cardPanel.AddContent(claimableAwardTile);
                    }
                }

                GoldReward goldReward = GoldRewardManager.Instance.GetDailyChallengeReward(nextRewardLevel);
                if (goldReward != null)
                {
                    GoldRewardTile goldRewardTile = tileCache.Get<GoldRewardTile>();
                    goldRewardTile.Reward = goldReward;
                    goldRewardTile.LockState = GoldRewardTile.ClaimState.Locked;
                    cardPanel.AddContent(goldRewardTile);
                }

                // own results
                DailyChallengeFriend own = null;
                List<DailyChallengeFriend> clanResults = new List<DailyChallengeFriend>();
                // Splits the clan's daily results into the player's own entry, matched by user id,
                // and everyone else's; if the id appears more than once, the last match becomes
                // the own entry.
                foreach (DailyChallengeFriend result in Program.RootScene.ClanContainer.DailyChallengeFriends)
                {
                    if (result.UserId == Program.RootScene.AccountData.UserId)
                    {
                        own = result;
                    }
                    else
                    {
                        clanResults.Add(result);
                    }
                }

                if (own != null)
                {
                    string ownPictureMaterialName = "";
                    // Without an available profile picture, the material name falls back to "Hero"
                    // plus the ladder player's shape as a SkinId plus "Face"; otherwise the
                    // profile picture's material name is used.
                    if (!rootScene.ProfilePictureManager.ProfilePictureAvailable(rootScene.LadderContainer.OwnLadderPlayer.PictureData))
                    {
                        ownPictureMaterialName = "Hero" + (SkinId)rootScene.LadderContainer.OwnLadderPlayer.Shape + "Face";
                    }
                    else
                    {
                        ownPictureMaterialName = rootScene.ProfilePictureManager.GetPictureMaterialName(rootScene.LadderContainer.OwnLadderPlayer.PictureData);
                    }

                    SocialChallengeHeroTile currentTile = tileCache.Get<SocialChallengeHeroTile>();
                    currentTile.HeroName = Localization.Get("tilehead_league_current");
                    currentTile.ChallengeStartLevel = UpcomingMatch.InitialUnitLevel;
                    currentTile.ShowResult = true;
                    currentTile.Score = own.Score;
                    currentTile.Seconds = own.Seconds;
                    currentTile.RankPercentage = own.RankPercentage;
                    currentTile.PicturePanel.DefaultMaterial.Name = ownPictureMaterialName;
                    currentTile.IsRewardPageResult = true;
                    currentTile.IsOwnResult = true;
                    currentTile.Refresh();
                    cardPanel.AddContent(currentTile);

                    // The yesterday tile appears only when both YesterdayRank and
                    // YesterdayRankCount are positive. It hides the result block and shows the
                    // RankPercentage from the same entry used by the current tile.
                    if (own.YesterdayRank > 0 && own.YesterdayRankCount > 0)
                    {
                        SocialChallengeHeroTile yesterdayTile = tileCache.Get<SocialChallengeHeroTile>();
                        yesterdayTile.HeroName = Localization.Get("tilehead_league_yesterday");
                        yesterdayTile.ChallengeStartLevel = UpcomingMatch.InitialUnitLevel;
                        yesterdayTile.ShowResult = true;
                        yesterdayTile.ShowResultBlock = false;
                        yesterdayTile.RankPercentage = own.RankPercentage;
                        yesterdayTile.PicturePanel.DefaultMaterial.Name = ownPictureMaterialName;
                        yesterdayTile.IsOwnResult = true;
                        yesterdayTile.Refresh();
                        cardPanel.AddContent(yesterdayTile);
                    }
                }

                // the friends going viral
                foreach (var friend in rootScene.FriendsContainer.Friends)
                {
                    // Only befriended friends get a tile. Each one is searched by user id in
                    // clanResults, which excludes the own entry, so the cost grows with the number
                    // of friends times the number of clan results.
                    if (friend.State == Delta.Utilities.Friends.FriendState.Befriended)
                    {
                        // check if data is available
                        bool hasResult = false;
                        DailyChallengeFriend dcFriend = null;
                        foreach (var result in clanResults)
                        {
                            if (result.UserId == friend.UserId)
                            {
                                hasResult = true;
                                dcFriend = result;
                                break;
                            }
                        }

                        if (hasResult)
                        {
                            SocialChallengeHeroTile currentTile = tileCache.Get<SocialChallengeHeroTile>();
                            currentTile.HeroName = Localization.Get("tilehead_league_friend");
                            currentTile.ChallengeStartLevel = UpcomingMatch.InitialUnitLevel;
                            currentTile.ShowResult = true;
                            currentTile.Score = dcFriend.Score;
                            currentTile.Seconds = dcFriend.Seconds;
                            currentTile.RankPercentage = dcFriend.RankPercentage;
                            // The picture material is set only when the friend's picture is
                            // available; otherwise the tile keeps the material name it already
                            // has.
                            if (rootScene.ProfilePictureManager.ProfilePictureAvailable(friend.PictureData))
                            {
                                currentTile.PicturePanel.DefaultMaterial.Name = rootScene.ProfilePictureManager.GetPictureMaterialName(friend.PictureData);
                            }
                            currentTile.IsRewardPageResult = true;
                            currentTile.Refresh();
                            cardPanel.AddContent(currentTile);
                        }
                        else
                        {
                            // A befriended friend without an entry in the clan results still gets
                            // a tile, flagged as having no daily survival result.
                            FriendTile friendTile = tileCache.Get<FriendTile>();
                            friendTile.DisplayFriend = friend;
                            friendTile.HasNoDailySurvivalResult = true;
                            friendTile.Refresh();
                            cardPanel.AddContent(friendTile);
                        }
                    }
                }
            }
        }

        protected override void SetupButtons()
        {
            base.SetupButtons();

            // Buttons are rewired only in the default state. Slot 3 becomes Play and slot 0 is
            // hidden, then slot 0 is set up as Free when the active tile is an unlocked gold
            // reward. When the active tile is the explanation or a hero tile and a match exists,
            // slot 0 becomes Retry, labelled as a try-out.
            if (playPageState == PlayPageState.Default)
            {
                // hide eval button
                buttonBar[0].Visible = false;
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Play, 0, false);

                GoldRewardTile rewardTile = activeTile as GoldRewardTile;
                if (rewardTile != null && rewardTile.LockState == GoldRewardTile.ClaimState.Unlocked)
                {
                    rootScene.SetupButton(buttonBar[0], ActionButtonState.Free, 0, false);
                }

                // generate shapes-button
                bool showButton = false;

                // Explanation and hero tiles both enable the try-out button. The local heroTile
                // below is the active tile cast, not the field, and if both reward and try-out
                // conditions hold, the Retry setup comes last and wins.
                SocialChallengeExplanationTile explTile = activeTile as SocialChallengeExplanationTile;
                if (explTile != null)
                {
                    showButton = true;
                }

                SocialChallengeHeroTile heroTile = activeTile as SocialChallengeHeroTile;
                if (heroTile != null)
                {
                    showButton = true;
                }

                if (showButton)
                {
                    if (UpcomingMatch != null)
                    {
                        rootScene.SetupButton(buttonBar[0], ActionButtonState.Retry, 0, false);

                        buttonBar[0].ButtonLabel.Text = Localization.Get("button_tryout");

                        buttonBar[0].SoundName = "choose_map";
                    }
                }
            }
        }

        protected override void GeneratePrePlayTiles(TileCache<BaseTile> tileCache, bool potions = true, bool boosters = true, bool items = true)
        {
            // Puts the stored hero card at the top of the pre-play tiles, then calls the base with
            // potions and boosters enabled and items disabled, whatever arguments were passed in.
            cardPanel.AddContent(heroTile);
            base.GeneratePrePlayTiles(tileCache, true, true, false);
        }

        protected override void Button1Clicked(BaseControl sender)
        {
            // The base handler runs first. Then Free switches to the gold rewards subpage, and
            // Retry marks the shape tutorial as launched from survival and starts it with the
            // shape data for the match's hero shape.
            base.Button1Clicked(sender);

            ActionButton button = sender as ActionButton;
            if (button != null)
            {
                switch (button.ActionState)
                {
                    case ActionButtonState.Free:
                        rootScene.SwitchTab(typeof(GoldPage), typeof(GoldRewardsPage));
                        break;
                    case ActionButtonState.Retry:
                        if (UpcomingMatch != null)
                        {
                            rootScene.IsShapeTutorialFromSurvival = true;
                            SkinId newShape = (SkinId)UpcomingMatch.PlayerCharacterShapeId;
                            ShapeData newShapeData = ShapeManager.Instance.GetShapeData(newShape);
                            ShapeManager.Instance.StartShapeTutorial(newShapeData);
                        }
                        break;
                }
            }
        }

        protected override void StartPlaying()
        {
            base.StartPlaying();

            // After the base play setup, the root scene is asked to start the upcoming match as a
            // SocialSurvival level.
            rootScene.TryStartSurvivalChallenge(UpcomingMatch, LevelType.SocialSurvival);
        }
    }
}
