/*
 * Runs the screen where the player picks a level and tier within one location and then starts that
 * level. The screen's fifteen tier buttons form three rows of five. The row gives the tier within
 * the current chapter, and the column gives the level and its game type. Open, the chapter
 * navigation handlers and Update all rebuild that grid the same way: clamp the chapter, recompute
 * enabled, done, locked and challenge flags, preselect a button, then refresh the play button and
 * labels. The play handler turns the selection into a MetaLevel, which StartLevel hands to a new
 * LoadingScene. Update also locks the whole screen while the progress widget is expanded and
 * restores it when the widget collapses.
 */
using System;
using System.Linq;
using Delta.Scenes.BaseUI;
using Soulcraft.UI.Buttons;
using Delta.InputSystem;
using Soulcraft.Level;
using Soulcraft.Equipment;
using Soulcraft.Entities.Units;
using GameType = Soulcraft.UI.Buttons.GameType;

namespace Soulcraft.Scenes
{
    /// <summary>
    /// This is the location scene.
    /// It lets the player select chapter, level and tier of a location and starts the level.
    /// </summary>
    public class LocationScene : SoulcraftScene
    {
        #region constants

            #region levels

            /// <summary>
            /// Price to unlock one tier.
            /// </summary>
            private const int UnlockPrice = 13;

            /// <summary>
            /// Count of level buttons for each tier.
            /// </summary>
            private const int LevelCount = 5;

            /// <summary>
            /// Count of tier buttons.
            /// </summary>
            private const int TiersCount = 3;

            /// <summary>
            /// Maximum tier of a location.
            /// </summary>
            private const int LocationTier = 60;

            #endregion

        #endregion

        #region local variables

            #region controls

            /// <summary>
            /// Button for taking events of the screen surface.
            /// </summary>
            private UI.Buttons.Button screenControl;

            /// <summary>
            /// Levels of the location.
            /// </summary>
            private Soulcraft.Level.MetaLevel[] metaLevels;

            /// <summary>
            /// Tier buttons of the level.
            /// </summary>
            private LocationButton[] tierButtons;

            /// <summary>
            /// Currently selected chapter.
            /// </summary>
            int chapter;

            /// <summary>
            /// Index into tierButtons of the highlighted button, or -1 when nothing is selected.
            /// TierSelection_Clicked and PreselectLevel write it; the status label, play button
            /// state and GetSelectedLevel read it.
            /// </summary>
            int selectedButtonIndex;

        #endregion

        #region screen objects

            /// <summary>
            /// Play button
            /// </summary>
            private Soulcraft.UI.Buttons.Button playButton;

            /// <summary>
            /// Navigation up button.
            /// </summary>
            private Soulcraft.UI.Buttons.UpButton prevButton;

            /// <summary>
            /// Navigation down button.
            /// </summary>
            private Soulcraft.UI.Buttons.DownButton nextButton;

            /// <summary>
            /// Current chapter label.
            /// </summary>
            private Soulcraft.UI.Labels.Label chapterLabel;

            /// <summary>
            /// Tier labels.
            /// </summary>
            private Soulcraft.UI.Labels.Label[] difficultyLabels;

            /// <summary>
            /// Status label.
            /// </summary>
            private Soulcraft.UI.Labels.Label statusLabel;

            /// <summary>
            /// Store notification state of next button
            /// </summary>
            private bool nextButtonNotified;

            /// <summary>
            /// Side widget showing player progress. Clicking anywhere on screenControl collapses
            /// its large view.
            /// </summary>
            Soulcraft.UI.Widgets.ProgressDataWidgets.ProgressDataSideWidget progressWidget;
            /// <summary>
            /// Last LargeVisible value seen by Update, so the enable or disable pass runs only when
            /// the visibility actually changes, not every frame.
            /// </summary>
            bool progressWidgetLastVisibility;

        #endregion

        #endregion

        #region properties

        /// <summary>
        /// Location id used for every MetaLevelData and progress lookup. It is -1 after
        /// construction, so it must be set before Open. Location 0 takes the special auto-play path
        /// in Open.
        /// </summary>
        public int Location { get; set; }

        /// <summary>
        /// Exposes the chapter-forward (down) button to outside code.
        /// </summary>
        public Soulcraft.UI.Buttons.Button NextButton
        {
            get { return this.nextButton; }
        }

        #endregion

	    #region constructor

	    /// <summary>
		/// Constructor for the play scene.
		/// </summary>
		public LocationScene()
            : base(Soulcraft.Scenes.Scenes.LocationScene)
		{
            // Invisible button covering the whole screen area, with no backgrounds and an empty
            // click sound. Its only job is to catch clicks that collapse the progress widget.
            this.screenControl = new UI.Buttons.Button()
            {
                Design = new Delta.Scenes.BaseUI.UIElementDesign() { Background = null, Hover = null, DisabledBackground = null },
                LocalArea = BralaVan.Screen.Area,
                ClickSoundName = ""
            };
            this.screenControl.Clicked += ScreenControlClicked;
            this.Add(this.screenControl);

			// The GetChild lookups below resolve names in this loaded layout, so they must come
			// after this call.
			this.Load("LevelScene");
            // All three start at -1 as "not set" markers. Open assigns a real chapter, and
            // PreselectLevel or a tier click sets the selection.
            this.Location = -1;
            this.chapter = -1;
            this.selectedButtonIndex = -1;
            this.metaLevels = new MetaLevel[LevelCount];
            // 15 buttons laid out as TiersCount rows of LevelCount columns. A button's index is
            // row * 5 + column.
            this.tierButtons = new LocationButton[LevelCount * TiersCount];
            this.difficultyLabels = new Soulcraft.UI.Labels.Label[TiersCount];

            // play button
            this.playButton = this.GetChild("Button1") as Soulcraft.UI.Buttons.Button;
            // Each child is fetched with an "as" cast, so a missing name or the wrong type gives
            // null.
            this.playButton.Clicked += new ControlInputEvent(this.PlayButton_Clicked);

            // difficulty selection navigation buttons
            this.prevButton = this.GetChild("UpButton") as Soulcraft.UI.Buttons.UpButton;
            this.prevButton.Clicked += new ControlInputEvent(this.PrevButton_Clicked);
            this.nextButton = this.GetChild("DownButton") as Soulcraft.UI.Buttons.DownButton;
            this.nextButton.Clicked += new ControlInputEvent(this.NextButton_Clicked);

            // labels
            this.difficultyLabels[0] = this.GetChild("tier01Label") as UI.Labels.Label;
            this.difficultyLabels[1] = this.GetChild("tier02Label") as UI.Labels.Label;
            this.difficultyLabels[2] = this.GetChild("tier03Label") as UI.Labels.Label;
            this.statusLabel = this.GetChild("statusLabel") as UI.Labels.Label;

            // tier buttons
            this.tierButtons[0] = this.GetChild("LocationButton") as LocationButton;
            this.tierButtons[1] = this.GetChild("LocationButton1") as LocationButton;
            this.tierButtons[2] = this.GetChild("LocationButton2") as LocationButton;
            this.tierButtons[3] = this.GetChild("LocationButton3") as LocationButton;
            this.tierButtons[4] = this.GetChild("LocationButton4") as LocationButton;
            this.tierButtons[5] = this.GetChild("LocationButton5") as LocationButton;
            this.tierButtons[6] = this.GetChild("LocationButton6") as LocationButton;
            this.tierButtons[7] = this.GetChild("LocationButton7") as LocationButton;
            this.tierButtons[8] = this.GetChild("LocationButton8") as LocationButton;
            this.tierButtons[9] = this.GetChild("LocationButton9") as LocationButton;
            this.tierButtons[10] = this.GetChild("LocationButton10") as LocationButton;
            this.tierButtons[11] = this.GetChild("LocationButton11") as LocationButton;
            this.tierButtons[12] = this.GetChild("LocationButton12") as LocationButton;
            this.tierButtons[13] = this.GetChild("LocationButton13") as LocationButton;
            this.tierButtons[14] = this.GetChild("LocationButton14") as LocationButton;
            // Every one of the fifteen names must resolve to a LocationButton, or this subscribe
            // loop throws on the null entry.
            for (int i = 0; i < this.tierButtons.Length; i++)
            {
                this.tierButtons[i].Clicked += TierSelection_Clicked;
            }

            this.chapterLabel = this.GetChild("ChapterLabel") as Soulcraft.UI.Labels.Label;

            progressWidget = new Soulcraft.UI.Widgets.ProgressDataWidgets.ProgressDataSideWidget();
            progressWidget.Position = new Delta.Utilities.Datatypes.Point(0.025390625f, 0.34179688f);
            progressWidget.Layer = (Delta.Rendering.Enums.RenderLayer)2;
            this.Add(progressWidget);
            progressWidgetLastVisibility = false;
		}

        /// <summary>
        /// Forwards preloading to the progress widget as well as the base scene.
        /// </summary>
        public override void Preload()
        {
            base.Preload();
            if (progressWidget != null)
            {
                progressWidget.Preload();
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Works out the starting chapter, fills the level data and button ids, then either
        /// auto-plays location 0 or builds the normal grid and preselects a button.
        /// </summary>
        public override void Open()
        {
            // If no location data is found, the title is left as it was.
            MetaLocation location = MetaLevelData.Get(this.Location);
            if (location != null)
            {
                this.TitleI18nIdentifier = location.Name;
            }

            base.Open();
            
            chapter = 1;
            // A last-played record only counts if it belongs to this location. The starting
            // chapter comes from its tier, for example tier 7 gives (7 - 1) / 3 + 1 = 3. Otherwise
            // the player's level is used, so level 4 gives chapter 2.
            LevelProgress lastPlayedProgress = this.MasterScene.Player.LevelProgressManager.GetLastPlayedLocation(this.Location);
            if (lastPlayedProgress != null && lastPlayedProgress.Location == this.Location)
            {
                chapter = (lastPlayedProgress.Tier - 1) / TiersCount + 1;
            }
            else
            {
                // default to current level of the player
                chapter = (this.MasterScene.Player.Level - 1) / TiersCount + 1;
            }

            // open to a chapter with unfinished challenge mission
            bool tiersChanged = false;
            // When the player's challenge mission is in this location, its chapter overrides the
            // one chosen above. tiersChanged remembers this so the challenge level is preselected
            // later.
            if (this.MasterScene != null && this.MasterScene.Player != null && this.MasterScene.Player.ChallengeLocation >= 1
                && this.Location == this.MasterScene.Player.ChallengeLocation && this.MasterScene.Player.ChallengeLevel >= 1 && Location >= 1)
            {
                int challengeTier = this.MasterScene.Player.LevelProgressManager.GetMaxUnlockedTier(this.MasterScene.Player.Level, this.Location, this.MasterScene.Player.ChallengeLevel);
                chapter = (challengeTier - 1) / TiersCount + 1;
                tiersChanged = true;
            }

            if (this.chapterLabel != null)
            {
                // This label can show a chapter that UpdateNavigationButtons clamps a few lines
                // later. UpdateTierLabels rewrites it on the normal path.
                this.chapterLabel.Text = Soulcraft.Helpers.RomanNumeralsHelper.ToString(this.chapter);
            }
            for (int i = 0; i < this.metaLevels.Length; i++)
            {
                // metaLevels holds levels 1 to 5 of the location, one per column. Ids are stamped
                // onto each entry because GetSelectedLevel and StartLevel read them from these
                // same objects.
                this.metaLevels[i] = MetaLevelData.Get(this.Location, i + 1);
                if (this.metaLevels[i] != null)
                {
                    this.metaLevels[i].LocationId = this.Location;
                    this.metaLevels[i].LevelId = i + 1;
                }
            }
            for (int i = 0; i < this.tierButtons.Length; i++)
            {
                // The game type repeats per column, so all three rows of a column share one type.
                // Id equals the array index, which TierSelection_Clicked stores as the selection.
                this.tierButtons[i].GameType = (GameType)(i % LevelCount);
                this.tierButtons[i].Id = i;
            }
            // Runs before UpdateUnlockedLevel so any clamping of chapter (to 1 at least, 20 at
            // most) is in place before tiers are computed from it.
            this.UpdateNavigationButtons();

            // special case for artifact location 0
            if (this.Location == 0)
            {
                // Button 2 is row 0, column 2. It is forced to an unlocked, enabled Arena button
                // so the preselect below can land on it.
                this.tierButtons[2].GameType = GameType.Arena;
                this.tierButtons[2].Done = false;
                this.tierButtons[2].Locked = false;
                this.tierButtons[2].State = Delta.Scenes.Enums.ControlState.Enabled;

                // PreselectLevel(3, 1) maps to column 2, row 0, which is index 2, the button just
                // prepared. The play handler then starts it at once with null arguments.
                this.PreselectLevel(3, 1);
                this.PlayButton_Clicked(null, null);
            }

            // default levels
            else
            {
                // Normal path: flags must be recomputed before preselection, because
                // PreselectLevel skips disabled, done and locked buttons.
                this.UpdateUnlockedLevel();

                // if challenge level is in scope, then open to mission location
                if (tiersChanged)
                {
                    // The challenge tier may lie in any row. PreselectLevel reduces it with % 3 to
                    // a row within the current chapter.
                    this.PreselectLevel(this.MasterScene.Player.ChallengeLevel, this.MasterScene.Player.LevelProgressManager.GetMaxUnlockedTier(this.MasterScene.Player.Level, Location, this.MasterScene.Player.ChallengeLevel));
                }
                else
                {
                    // With no last-played record, the search starts at level 1, tier 1.
                    this.PreselectLevel(lastPlayedProgress == null ? 1 : lastPlayedProgress.Level, lastPlayedProgress == null ? 1 : lastPlayedProgress.Tier);
                }

                this.UpdateTierLabels();
            }

            // save notification semape
            this.nextButtonNotified = this.nextButton.Notify;

            // Refreshes the progress widget with the current player each time the scene opens.
            progressWidget.SetPlayerLevel(this.MasterScene.Player, true, true);

            // show ads at the bottom left
            Soulcraft.Scenes.MasterScene.ShowAd(MasterScene.AdGravity.Bottom, MasterScene.AdGravity.Left);
        }

        /// <summary>
        /// Acts only when the widget's large view changes. Expanding disables every control.
        /// Collapsing re-enables them all and rebuilds the grid, since the blanket Enabled state
        /// would otherwise ignore the lock rules.
        /// </summary>
        protected override void Update()
        {
            if (progressWidget.LargeVisible != progressWidgetLastVisibility)
            {
                progressWidgetLastVisibility = progressWidget.LargeVisible;
                if (progressWidget.LargeVisible)
                {
                    playButton.State = Delta.Scenes.Enums.ControlState.Disabled;
                    prevButton.State = Delta.Scenes.Enums.ControlState.Disabled;
                    nextButton.State = Delta.Scenes.Enums.ControlState.Disabled;
                    for (int i = 0; i < difficultyLabels.Length; i++)
                    {
                        difficultyLabels[i].State = Delta.Scenes.Enums.ControlState.Disabled;
                    }
                    for (int i = 0; i < tierButtons.Length; i++)
                    {
                        tierButtons[i].State = Delta.Scenes.Enums.ControlState.Disabled;
                    }
                    chapterLabel.State = Delta.Scenes.Enums.ControlState.Disabled;
                }
                else
                {
                    playButton.State = Delta.Scenes.Enums.ControlState.Enabled;
                    prevButton.State = Delta.Scenes.Enums.ControlState.Enabled;
                    nextButton.State = Delta.Scenes.Enums.ControlState.Enabled;
                    for (int i = 0; i < difficultyLabels.Length; i++)
                    {
                        difficultyLabels[i].State = Delta.Scenes.Enums.ControlState.Enabled;
                    }
                    for (int i = 0; i < tierButtons.Length; i++)
                    {
                        tierButtons[i].State = Delta.Scenes.Enums.ControlState.Enabled;
                    }
                    chapterLabel.State = Delta.Scenes.Enums.ControlState.Enabled;

                    // Re-applies per-button states over the blanket Enabled just set, then resets
                    // the selection to the first available button.
                    UpdateUnlockedLevel();
                    PreselectLevel(1, 1);
                    UpdateButtonSates();
                    UpdateTierLabels();
                }
            }
            base.Update();
        }

        /// <summary>
        /// Re-reads the localized play text whenever the language changes.
        /// </summary>
        protected override void UpdateLanguage()
        {
            base.UpdateLanguage();
            this.playButton.Text = I18n.Language.Get("menu_play");
        }

        /// <summary>
        /// Locks all difficultly buttons above the current player level
        /// </summary>
        private void UpdateUnlockedLevel()
        {
            // Without a player or progress manager, the buttons keep their previous flags.
            if (this.MasterScene != null && this.MasterScene.Player != null && this.MasterScene.Player.LevelProgressManager != null)
            {
                int level = this.MasterScene.Player.Level;
                LevelProgressManager manager = this.MasterScene.Player.LevelProgressManager;
                for (int i = 0; i < this.tierButtons.Length; i++)
                {
                    // Every button starts as not done, locked and unchallenged. The checks below
                    // only ever clear Locked or set Done and Challenged.
                    tierButtons[i].Done = false;
                    tierButtons[i].Locked = true;
                    tierButtons[i].Challenged = false;

                    // Column gives the 1-based level. Row plus chapter gives the absolute tier.
                    // For example, in chapter 2, i = 7 is level 3, tier 3 + 2 = 5.
                    int lvl = i % 5 + 1;
                    int tier = (chapter - 1) * TiersCount + (i / LevelCount + 1);
                    if (this.tierButtons[i] != null)
                    {
                        // A button is enabled if the player's level reaches its tier, or if the
                        // same level was finished one tier lower. For tier 1 the second check asks
                        // about tier 0. With player level 4, tier 5 of level 3 is enabled only if
                        // tier 4 of level 3 is done.
                        if (this.MasterScene.Player.Level >= tier || manager.Done(this.Location, lvl, tier - 1))
                        {
                            this.tierButtons[i].State = Delta.Scenes.Enums.ControlState.Enabled;
                        }
                        else
                        {
                            this.tierButtons[i].State = Delta.Scenes.Enums.ControlState.Disabled;
                        }

                        // A finished tier shows as done and unlocked whether or not it is enabled.
                        if (manager.Done(this.Location, lvl, tier))
                        {
                            this.tierButtons[i].Done = true;
                            this.tierButtons[i].Locked = false;
                        }

                        // unlock enabled buttons
                        if (this.tierButtons[i].State == Delta.Scenes.Enums.ControlState.Enabled && !this.tierButtons[i].Done)
                        {
                            // Enabled, unfinished buttons unlock only if their game type is
                            // available at the player's current level.
                            this.tierButtons[i].Locked = !MetaLevelData.UnlockedLevel((Soulcraft.Level.GameType)this.tierButtons[i].GameType, this.MasterScene.Player.Level);
                        }

                        // set challenge flag
                        if (!this.tierButtons[i].Done && this.tierButtons[i].State == Delta.Scenes.Enums.ControlState.Enabled && lvl == this.MasterScene.Player.ChallengeLevel
                            && tier == this.MasterScene.Player.LevelProgressManager.GetMaxUnlockedTier(this.MasterScene.Player.Level, this.Location, this.MasterScene.Player.ChallengeLevel)
                            && this.Location == this.MasterScene.Player.ChallengeLocation)
                        {
                            // Marks the one unfinished, enabled button that matches the challenge
                            // level, its maximum unlocked tier and the challenge location.
                            this.tierButtons[i].Challenged = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the labels for level and game type
        /// </summary>
        private void UpdateTierLabels()
        {
            // update chapter label
            if (this.chapterLabel != null)
            {
                // The chapter is shown as a Roman numeral.
                this.chapterLabel.Text = Soulcraft.Helpers.RomanNumeralsHelper.ToString(chapter);
            }

            // update tier labels
            for (int i = 0; i < this.difficultyLabels.Length; i++)
            {
                // Row labels show absolute tiers, for example chapter 2 gives 4, 5 and 6.
                this.difficultyLabels[i].Text = ((chapter - 1) * TiersCount + (i + 1)).ToString();
            }

            // update status label
            if (this.statusLabel != null && this.selectedButtonIndex > -1)
            {
                // Builds text of the form "<game mode> (<level word> <tier>)". The game mode key
                // is "gamemode_" plus the lower-cased type name, and the tier comes from the
                // selected row. Index 12 in chapter 2 is row 2, so tier 6.
                this.statusLabel.Text = string.Concat(Soulcraft.I18n.Language.Get("gamemode_" + this.tierButtons[this.selectedButtonIndex].GameType.ToString().ToLower()), " (", Soulcraft.I18n.Language.Get("menu_level"), " ", (chapter - 1) * TiersCount + (this.selectedButtonIndex / 5 + 1), ")");
            }
        }

        /// <summary>
        /// Updates the states of the navigation buttons.
        /// </summary>
        private void UpdateNavigationButtons()
        {
            // Also clamps chapter from below, which makes decrementing past 1 harmless.
            if (this.chapter <= 1)
            {
                this.chapter = 1;
                this.prevButton.State = Delta.Scenes.Enums.ControlState.Disabled;
            }
            else
            {
                this.prevButton.State = Delta.Scenes.Enums.ControlState.Enabled;
            }

            // Highest tier unlocked for this location at the player's level. The down button stays
            // enabled only while the whole current chapter is within it and within LocationTier.
            int unlocked = this.MasterScene.Player.LevelProgressManager.GetMaxUnlockedTier(this.MasterScene.Player.Level, this.Location);
            // Example: unlocked tier 5. In chapter 1, 3 > 5 is false, so the button is enabled. In
            // chapter 2, 6 > 5 is true, so it is disabled.
            if (chapter * TiersCount > unlocked || chapter * TiersCount > LocationTier)
            {
                this.nextButton.State = Delta.Scenes.Enums.ControlState.Disabled;

                // 20 chapters times 3 tiers equals LocationTier (60). This is the upper clamp on
                // chapter.
                if (chapter > 20)
                {
                    chapter = 20;
                }
            }
            else
            {
                this.nextButton.State = Delta.Scenes.Enums.ControlState.Enabled;
            }
        }

        /// <summary>
        /// Preselects a level of the scene.
        /// </summary>
        /// <param name="lastplayedLevel">Last played level of user.</param>
        /// <param name="lastplayedTier">Last played tier of user.</param>
        private void PreselectLevel(int lastplayedLevel, int lastplayedTier)
        {
            // Both arguments are 1-based and are converted to 0-based, with values at or below 1
            // becoming 0.
            lastplayedLevel--;
            if (lastplayedLevel < 0)
            {
                lastplayedLevel = 0;
            }
            lastplayedTier--;
            if (lastplayedTier < 0)
            {
                lastplayedTier = 0;
            }

            // unselect old button
            if (this.selectedButtonIndex > -1)
            {
                this.tierButtons[this.selectedButtonIndex].Selected = false;
            }
            this.selectedButtonIndex = -1;

            // try to find next unlocked level button
            int level = lastplayedLevel;
            // Only the tier's row within a chapter matters. Tier 5 (0-based 4) becomes row 1.
            int tier = lastplayedTier % 3;
            // Visits up to all 15 buttons. It steps rows first, then moves to the next column,
            // wrapping past column 4 to 0. For example, starting at level 2, tier 5 it checks
            // indices 6, 11, then 2. It stops at the first button that is not disabled, not done
            // and not locked.
            for (int i = 0; i < this.tierButtons.Length; i++)
            {
                int index = tier * LevelCount + level;
                if (this.tierButtons[index].State != Delta.Scenes.Enums.ControlState.Disabled &&
                    !this.tierButtons[index].Done &&
                    !this.tierButtons[index].Locked)
                {
                    this.selectedButtonIndex = index;
                    break;
                }
                tier++;
                if (tier >= 3)
                {
                    tier = 0;
                    level++;
                    if (level >= 5)
                    {
                        level = 0;
                    }
                }
            }

            // no unlocked and undone level -> select first
            if (this.selectedButtonIndex == -1 && this.tierButtons[0].State != Delta.Scenes.Enums.ControlState.Disabled)
            {
                this.selectedButtonIndex = 0;
            }

            // preselect an unlocked level in the current tier
            if (this.selectedButtonIndex != -1)
            {
                this.tierButtons[this.selectedButtonIndex].Selected = true;
            }
        }
        
        /// <summary>
        /// Switches from current selection to next of tiers and levels.
        /// </summary>
        /// <param name="x">Selected level.</param>
        /// <param name="y">Selected tier.</param>
        /// <returns>Returns the next selected index.</returns>
        private int NextSelection(int x, int y)
        {
            // Uses the same stepping as PreselectLevel's search: next row, and after row 2 the
            // next column, wrapping 4 to 0. Example: (4, 2) gives (0, 0), which is index 0.
            y++;
            if (y >= 3)
            {
                y = 0;
                x++;
                if (x >= 5)
                {
                    x = 0;
                }
            }

            return y * 5 + x;
        }

        /// <summary>
        /// Update play button state
        /// </summary>
        private void UpdateButtonSates()
        {
            // set play button state depending on currend tier button
            if (this.selectedButtonIndex != -1)
            {
                // Play is enabled only when a selection exists and its button is not disabled.
                if (this.tierButtons[this.selectedButtonIndex].State != Delta.Scenes.Enums.ControlState.Disabled)
                {
                    this.playButton.State = Delta.Scenes.Enums.ControlState.Enabled;
                }
                else
                {
                    this.playButton.State = Delta.Scenes.Enums.ControlState.Disabled;
                }
            }
            else
            {
                this.playButton.State = Delta.Scenes.Enums.ControlState.Disabled;
            }
        }

        public override void SetButtonNotifications(Scenes endSceneId, bool notify)
        {
            // disable nothing here or we will lose our location selection 
        }
        #endregion

        #region events

        /// <summary>
        /// Triggered, when a difficulty selection button has been clicked.
        /// </summary>
        /// <param name="sender">Clicked button.</param>
        /// <param name="inputData">Unused.</param>
        private void TierSelection_Clicked(BaseUIElement sender, Command inputData)
        {
            // set mouse input to handled
            inputData.IsHandled = true;
            // Locked buttons and ones with Id -1 ignore clicks. Done or disabled buttons can still
            // be selected here, and the play button state then follows the disabled check.
            LocationButton button = sender as LocationButton;

            // clicked self
            if (button == null || (button != null && (button.Id == -1 || button.Locked)))
            {
                return;
            }

            // unselect old button
            if (this.selectedButtonIndex >= 0 && this.selectedButtonIndex < this.tierButtons.Length)
            {
                this.tierButtons[this.selectedButtonIndex].Selected = false;
            }
            // Id equals the array index set in Open, so it can be used directly as
            // selectedButtonIndex.
            this.selectedButtonIndex = button.Id;
            button.Selected = true;

            // update status display
            this.UpdateTierLabels();
            this.UpdateButtonSates();
        }

        /// <summary>
        /// Triggered, when the navigation up button (select previous chapter)  is clicked.
        /// </summary>
        /// <param name="sender">Clicked button.</param>
        /// <param name="inputData">Unused.</param>
        private void PrevButton_Clicked(BaseUIElement sender, Command inputData)
        {
            // select a chapter down
            this.chapter--;
            // The clamp runs before the unlock pass, so the pass always sees a valid chapter.
            // Selection then restarts at level 1, tier 1 of the new chapter.
            this.UpdateNavigationButtons();
            this.UpdateUnlockedLevel();

            // update level selection
            this.PreselectLevel(1, 1);

            // update status display
            this.UpdateButtonSates();
            this.UpdateTierLabels();

            // set mouse input to handled
            inputData.IsHandled = true;
        }

        /// <summary>
        /// Triggered, when the navigation down button (select next chapter) is clicked.
        /// </summary>
        /// <param name="sender">Clicked button.</param>
        /// <param name="inputData">Unused.</param>
        private void NextButton_Clicked(BaseUIElement sender, Command inputData)
        {
            // select a chapter up
            this.chapter++;
            // Forward navigation can push chapter past what is unlocked only if the button was
            // enabled. The clamp to 20 guards the top.
            this.UpdateNavigationButtons();

            if (this.selectedButtonIndex > -1)
            {
                // The old highlight is cleared before flags change. PreselectLevel would also
                // clear it, since the index is still valid.
                this.tierButtons[this.selectedButtonIndex].Selected = false;
            }
            this.UpdateUnlockedLevel();

            // update level selection
            this.PreselectLevel(1, 1);

            // update status display
            this.UpdateButtonSates();
            this.UpdateTierLabels();

            inputData.IsHandled = true;
        }

        /// <summary>
        /// Triggered, when the play game button is clicked.
        /// </summary>
        /// <param name="sender">Clicked button.</param>
        /// <param name="inputData">Unused.</param>
        private void PlayButton_Clicked(Delta.Scenes.BaseUI.BaseUIElement sender, Delta.InputSystem.Command inputData)
        {
            // inputData is null when Open auto-plays location 0.
            if (inputData != null)
            {
                inputData.IsHandled = true;
            }

            // start tutorial, if not done
            if (this.MasterScene.Player.Level > 1 && !this.MasterScene.Player.LevelProgressManager.Done(0, 2, 1))
            {
                // If the player is past level 1 and location 0, level 2, tier 1 is not done, the
                // player is asked first. Yes starts that level at tier 1. No records the same
                // triple through the progress manager, then starts the selected level.
                string title = Soulcraft.I18n.Language.Get("menu_tut_title");
                string text = Soulcraft.I18n.Language.Get("menu_tut_text");
                Soulcraft.UI.Widgets.MessageButton messageButton = Soulcraft.UI.Widgets.MessageButton.YesNo;
                Soulcraft.UI.Widgets.MessageBox.Show(title, text, messageButton, delegate(Soulcraft.UI.Widgets.MessageResult result)
                {
                    if (result == Soulcraft.UI.Widgets.MessageResult.Yes)
                    {
                        Soulcraft.Level.MetaLevel level = MetaLevelData.Get(0, 2);
                        level.LocationId = 0;
                        level.LevelId = 2;
                        level.Tier = 1;
                        this.StartLevel(level);
                    }
                    else
                    {
                        this.MasterScene.Player.LevelProgressManager.Add(0, 2, 1);
                        this.StartLevel(this.GetSelectedLevel());
                    }
                });
            }

            // start level/gametype
            else
            {
                this.StartLevel(this.GetSelectedLevel());
            }
        }

        /// <summary>
        /// Gets the selected level
        /// </summary>
        /// <returns>Returns the selected level</returns>
        private MetaLevel GetSelectedLevel()
        {
            // No selection gives null, and StartLevel ignores a null level.
            if (this.selectedButtonIndex == -1)
            {
                return null;
            }

            MetaLevel level = null;
            if (this.metaLevels[this.selectedButtonIndex % 5] != null)
            {
                level = this.metaLevels[this.selectedButtonIndex % 5];
                // The MetaLevel in metaLevels is updated in place with the absolute tier of the
                // selected row. For location 0 the tier is replaced by the player's level.
                level.Tier = (chapter - 1) * TiersCount + (this.selectedButtonIndex / 5 + 1);
                if (this.metaLevels[this.selectedButtonIndex % 5].LocationId == 0)
                {
                    // play character level tells player level for tier
                    level.Tier = this.MasterScene.Player.Level;
                }
            }

            return level;
        }

        /// <summary>
        /// Starts a level
        /// </summary>
        /// <param name="level">Level to start</param>
        private void StartLevel(MetaLevel level)
        {
            // A level with an empty file name does not start.
            if (level != null && level.FileName != "")
            {
                // fallback to angel character
                if (this.MasterScene.Player == null)
                {
                    this.MasterScene.Player = new Soulcraft.Entities.Units.Player.Angel(Delta.Utilities.Datatypes.Vector.Zero, Delta.Utilities.Datatypes.Vector.Zero);
                }
                
                // Starts only when the inventory holds at most 24 items. Otherwise the call does
                // nothing.
                if (this.MasterScene.Player.Inventory.Count <= 24)
                {
                    this.MasterScene.DeactivateNfc();
                    this.MasterScene.Player.PrepareStartLevel();
                    LoadingScene loading = new LoadingScene(this.MasterScene, level);
                    
                    // save level as last played
                    if (level.LocationId > 0)
                    {
                        // Only locations above 0 are saved as last played, so Open's chapter
                        // lookup never points at location 0.
                        this.MasterScene.Player.LevelProgressManager.SetLastPlayedLocation(level.LocationId, level.LevelId, level.Tier);
                    }
                    // Closes this scene before the loading scene opens.
                    this.Close();
                    loading.Open();
                }
            }
        }

        /// <summary>
        /// implemented handling of the back button
        /// </summary>
        protected override void BackExecute()
        {
            // Going back returns to the world scene: through the history when it was the previous
            // scene, otherwise by moving forward to it.
            if (this.MasterScene.PreviousScene == Soulcraft.Scenes.Scenes.WorldScene)
            {
                this.MasterScene.Previous();
            }
            else
            {
                this.MasterScene.Next(Scenes.WorldScene);
            }
        }

        /// <summary>
        /// Current location widget hide
        /// </summary>
        /// <param name="sender">Clicked control</param>
        /// <param name="inputData">Command data</param>
        private void ScreenControlClicked(BaseUIElement sender, Command inputData)
        {
            // set mouse input to handled
            inputData.IsHandled = true;
            // Update picks up this change on its next pass and re-enables the screen's controls.
            progressWidget.LargeVisible = false;
        }

        #endregion
    }
}
