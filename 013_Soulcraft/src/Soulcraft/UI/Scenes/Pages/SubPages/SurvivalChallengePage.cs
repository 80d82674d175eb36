/*
 * Serves as the base page for survival challenges. It keeps the upcoming match and whether it has
 * been played, and it rebuilds the card panel each time the page opens or refreshes.
 * RefreshChallenge creates a new random match when needed and publishes it to
 * SurvivalMatchData.LatestInstance. UpdatePageContent shows either the subclass's tiles or an
 * unlock info tile, depending on the player's level. Tile changes re-run SetupButtons, which shows
 * the play button only when a challenge can be played.
 */
using Soulcraft.Level;
using Delta.UserInterface.Controls;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Soulcraft.Helpers;
using Soulcraft.SurvivalMode;
using Soulcraft.UI.Buttons;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;
using BralaVan;
using Soulcraft.UI.Notifications.GoldRewards;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
    [HideFromEditor]
    [UICache]
    public class SurvivalChallengePage : BasePlayPage
    {
        #region Protected Members

        /// <summary>
        /// Null until RefreshChallenge first runs. It is replaced whenever a new challenge is
        /// generated.
        /// </summary>
        public SurvivalMatchData UpcomingMatch;

        //Determines if the current challenge was played already.
        protected bool hasPlayedCurrentChallenge;

        #endregion

        #region Constructors

        public SurvivalChallengePage() :
            this(false)
        {
        }

        public SurvivalChallengePage(bool constructFromContent) :
            base(constructFromContent)
        {
            contentName = "CardPanel";
            TitleIdentifier = "tab_play8";
        }

        #endregion

        public override void Open()
        {
            base.Open();
            UpdatePageContent();
        }

        public override void Close()
        {
            base.Close();
        }

        public override void UpdatePageContent()
        {
            base.UpdatePageContent();

            // Refreshes the match before any tiles are built, so the subclass tiles read the
            // current UpcomingMatch.
            RefreshChallenge();

            var tileCache = new TileCache<BaseTile>();
            // Recycles the panel's existing tiles through the cache, so a rebuild reuses them.
            tileCache.MoveFromScrollablePanel(cardPanel);

            //Survival mode is unlocked.
            if (rootScene.Player.Level >= DifficultyHelper.GetUnlockLevel(GenericInfoTile.InfoType.UnlockSurvival))
            {
                // The player's level must reach the unlock level. For example, with an unlock
                // level of 5, a level 4 player gets the info tile and a level 5 player gets the
                // subclass tiles.
                UpdateCurrentStateTiles(tileCache);
            }
            else
            {
                var unlockTile = tileCache.Get<GenericInfoTile>();
                unlockTile.InfoLayout = GenericInfoTile.InfoType.UnlockSurvival;
                unlockTile.ShowDetailsButton = false;
                cardPanel.AddContent(unlockTile);
            }
        }

        //Adds the tiles for the current state, overridden in subclasses.
        protected virtual void UpdateCurrentStateTiles(TileCache<BaseTile> tileCache)
        {
        }

        /// <summary>
        /// Refreshes the page content.
        /// </summary>
        public override void RefreshPageContent()
        {
            base.RefreshPageContent();
            UpdatePageContent();
        }

        protected override void Button4Clicked(BaseControl sender)
        {
            base.Button4Clicked(sender);

            //If there is no challenge yet and board info is shown, then generate challenge.
            if (playPageState == PlayPageState.Default && UpcomingMatch == null)
            {
                // Generates a challenge on demand when the page is in its default state and no
                // match exists yet.
                RefreshChallenge();
            }
        }

        protected override void TryStart()
        {
            // Goes straight to StartPlaying with no tutorial handling.
            StartPlaying();
        }

        #region Gameplay Methods

        protected override void StartPlaying()
        {
            // Marks the current match as used, so RefreshChallenge replaces it next time.
            hasPlayedCurrentChallenge = true;
        }

        #endregion

        #region UI Methods

        protected override void SetupButtons()
        {
            base.SetupButtons();

            //Hides unavailable buttons.
            var genericInfoTile = activeTile as GenericInfoTile;            
            if (genericInfoTile != null)
            {
                // An info tile means survival is still locked, so button index 3 is hidden.
                buttonBar[3].Visible = false;
            }

            //Sets up normal play button only if a challenge can be played right now.
            if (playPageState == PlayPageState.Default && genericInfoTile == null)
            {
                // Only the default state without an info tile gets the play button. Other states
                // keep the base setup.
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Play);
            }
        }

        #endregion

        /// <summary>
        /// Generates a new challenge.
        /// </summary>
        protected virtual void RefreshChallenge()
        {
            //Generate challenge here.
            if (rootScene.Player.CharacterChange || UpcomingMatch == null || hasPlayedCurrentChallenge)
            {
                // The flag is cleared here so that a character change forces only one new match.
                rootScene.Player.CharacterChange = false;

                // A new match is created from the player's current level, and the played flag is
                // reset for it.
                UpcomingMatch = SurvivalMatchData.CreateRandomForLevel(rootScene.Player.Level);
                hasPlayedCurrentChallenge = false;
            }

            // Publishes the match even when it was not regenerated, so LatestInstance always holds
            // the page's current match.
            SurvivalMatchData.LatestInstance = UpcomingMatch;
        }

        protected virtual string GetHintText()
        {
            return Localization.Get("gamemode_survival_desc");
        }

        #region Events

        protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
        {
            // Buttons depend on the active tile, so they are rebuilt after every change.
            base.ActiveTileChanged(active, wasActive, changedOnAdding);

            // setup buttons
            SetupButtons();
        }
        #endregion
    }
}
