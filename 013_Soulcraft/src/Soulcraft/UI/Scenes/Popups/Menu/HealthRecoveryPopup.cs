/*
 * Shows the player's health recovering in the menu and offers ways to speed it up or to leave.
 * Open turns on accelerated healing, builds the detail text, creates a potion item whose gold
 * price is the basis for recovery costs, and wires the four buttons. Each UpdateControl maps
 * MenuHealth (0 to 100) to a HealthState, updates the tile, bar, timer and price, and reconfigures
 * the heal button. During fast recovery it adds 30 health per second until 100, then stamps the
 * save time and ends fast recovery. Leaving through cancel, play or gold member turns accelerated
 * healing off and resets the menu health timer, and OnRecover starts fast recovery after it takes
 * gold or a heart, or nothing for premium accounts.
 */
namespace Soulcraft.UI.Scenes.Popups.Menu
{
    using System;

    using Base;

    using Campaign;
    using Delta.UserInterface.Controls;
    using Delta.UserInterface.I18n;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;
    using Delta.Utilities.Helpers.Preloading;
    using Delta.Utilities.Tracker;

    using Engine;
    using Delta.Utilities.Datatypes.AntiHack;

    using Equipment;

    using Helpers;

    using Level;

    using Soulcraft.UI.Buttons;
    using Soulcraft.UI.Scenes.Pages.MainPages;
    using Soulcraft.UI.Scenes.Pages.SubPages;
    using Soulcraft.UI.Tiles;

    using UI.Tiles;


    /// <summary>
    /// The health recovery box.
    /// </summary>
    [UICache]
    public class HealthRecoveryPopup : BaseDetailPopup
    {
        /// <summary>
        /// Both states start as Dead. UpdateTileAndBar copies the current state into
        /// lastHealthState before recomputing, so the tile is only updated when the state changes.
        /// </summary>
        private HealthState currentHealthState;
        private HealthState lastHealthState;
        #region Constructor

        /// <summary>
        /// The level passed to TryStartLevel when "play now" is pressed; callers set both before
        /// opening.
        /// </summary>
        public MetaLevel PendingMetaLevel { get; set; }

        public CampaignLevel PendingCampaignLevel { get; set; }
        private ProgressBar healthBar;
        private Panel healthBarPanel;
        private Label healthBarLabel;

        private Label hintLabel;

        /// <summary>
        /// Created anew in Open for the player's current level; its GoldPrice is the base for every
        /// recovery price.
        /// </summary>
        private PotionItem potionItem;
        /// <summary>
        /// Set in UpdateTileAndBar from the current state and shown on the heal button when it
        /// charges gold.
        /// </summary>
        private SecureLong recoveryPrice;

        private string buttonHealFreeString;

        private Label healthTimerLabel;

        /// <summary>
        /// This sound is also registered in GetPreloadData. It plays once per opening when health
        /// reaches full, guarded by wasRecoveryCompleteSoundPlayed, which Open resets.
        /// </summary>
        private string soundRecoveryComplete;
        private bool wasRecoveryCompleteSoundPlayed;

        /// <summary>Initializes a new instance of the <see cref="HealthRecoveryPopup" /> class.</summary>
        public HealthRecoveryPopup()
            : this(false)
        {
        }

        /// <summary>Initializes a new instance of the <see cref="HealthRecoveryPopup" /> class.</summary>
        /// <param name="constructFromContent">
        /// Set to <see langword="true" /> to construct the instance from its content
        /// <see cref="string" />; otherwise, <see langword="false" />.
        /// </param>
        public HealthRecoveryPopup(bool constructFromContent)
            : base(constructFromContent, ButtonFlags.Left | ButtonFlags.MidLeft | ButtonFlags.MidRight | ButtonFlags.Right)
        {
            // Names the layout content to load; AssignReferences looks up the bar, labels and
            // timer in it.
            contentName = "StoryPopup";

            // Double clicks do not close this popup.
            CloseOnDoubleClick = false;

            currentHealthState = HealthState.Dead;
            lastHealthState = HealthState.Dead;
            soundRecoveryComplete = "general_level_up_player_angel";
        }

        #endregion

        #region Member Functions

        /// <summary>Assigns the parent-child references of all controls after content loading has finished.</summary>
        public override void AssignReferences()
        {
            base.AssignReferences();

            healthBarPanel = GetChild<Panel>("PanelLoadingBar");
            // These controls are made visible only when found, but UpdateTileAndBar uses the bar,
            // the status label and the timer label without null checks, so the content must
            // provide them.
            if (healthBarPanel != null)
            {
                healthBarPanel.Visible = true;
            }
            healthBar = GetChild<ProgressBar>("LoadingBar");
            if (healthBar != null)
            {
                healthBar.Visible = true;
            }
            healthBarLabel = GetChild<Label>("ContinueLabel");
            if (healthBarLabel != null)
            {
                healthBarLabel.Visible = true;
            }

            hintLabel = GetChild<Label>("HintLabel");

            healthTimerLabel = GetChild<Label>("HPSLabel");

            if (healthTimerLabel != null)
            {
                healthTimerLabel.Visible = true;
            }

        }

        public override void InitializeCustomElements()
        {
            base.InitializeCustomElements();

            // Outside the editor the bar starts empty until the first UpdateTileAndBar sets the
            // real value.
            if (!IsInEditor && healthBar != null)
            {
                healthBar.Progress = 0f;
            }
        }

        /// <summary>Returns the content used for load balancing during the preload phase.</summary>
        /// <param name="data">A reference to the <see cref="BasePreloadData" /> instance.</param>
        public override void GetPreloadData(BasePreloadData data)
        {
            base.GetPreloadData(data);

            // Both sounds used by this popup are preloaded: the completion sound and the heal
            // button sound.
            data.AddSound(soundRecoveryComplete);
            data.AddSound("status_healing");
        }

        /// <inheritdoc />
        public override void Open()
        {
            base.Open();

            // Accelerated healing stays on while the popup is open; the cancel, play and gold
            // member handlers turn it off again.
            Player.AcceleratedHealing(true);
            Player.SetMenuHealthTimer();

            wasRecoveryCompleteSoundPlayed = false;

            // A direct cast, so LeftCard must be a HealthTile here. It seeds the state that the
            // first UpdateTileAndBar compares against.
            currentHealthState = ((HealthTile)LeftCard).State;
            HeaderText = Localization.Get("popuphead_recovering_health");

            string text = "";
            text = Localization.Get("popuptext_recovering_health_upper_part") + "\\n\\n";
            if(rootScene.AccountData.Premium)
            {
                text += Localization.Get("popuptext_recovering_health_lower_part_goldmember");
            }
            else
            {
                text += Localization.Get("popuptext_recovering_health_lower_part") + "\\n\\n";
                text += Localization.Get("popuptext_gold_member_adfree") + "\\n";
                // Non-premium players get the ad-free line plus four advantage lines, with keys
                // numbered 1 to 4.
                for (int i = 0; i < 4; i++)
                {
                    text += Localization.Get("popuptext_goldmember_advantage" + (i + 1)) + "\\n";
                }
            }
            DetailText = text;
            potionItem = new PotionItem(false, rootScene.Player.Level, 1);
            // Each opening starts without fast recovery; only OnRecover turns it on.
            Player.IsFastHealthRecovery = false;

            if (healthBarLabel != null)
            {
                healthBarLabel.Text = Localization.Get("recovery_completed");
            }

            // Must run before UpdateButtons, which reads the current state and recoveryPrice that
            // this computes.
            UpdateTileAndBar();

            if (buttonBar[0] != null)
            {
                buttonBar[0].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[0], ActionButtonState.Close, 0, false);
                buttonBar[0].Released += OnCancel;
            }

            if (buttonBar[1] != null)
            {
                buttonBar[1].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[1], ActionButtonState.Goldmember, 0, false);
                buttonBar[1].ButtonLabel.Text = Localization.Get("button_recovery_goldmember");
                buttonBar[1].Released += OnBecomeGoldmember;
            }

            if (buttonBar[2] != null)
            {
                buttonBar[2].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[2], ActionButtonState.Play, 0, true);
                buttonBar[2].SetPresetMaterials();
                buttonBar[2].ButtonLabel.Text = Localization.Get("button_play_now");
                buttonBar[2].Released += OnPlayNow;
            }

            if (buttonBar[3] != null)
            {
                buttonBar[3].RemoveAllEventHandlers();
                // Only the handler is attached here; UpdateButtons decides how this button looks
                // and what it charges.
                buttonBar[3].Released += OnRecover;
            }

            buttonHealFreeString = Localization.Get("button_heal");

            HealthTile healthTile = LeftCard as HealthTile;
            if (healthTile != null)
            {
                healthTile.IsOnline = NetworkHelper.IsOnline();
            }

            UpdateButtons();
        }

        /// <inheritdoc />
        public override void Close()
        {
            base.Close();

            rootScene.SaveAccountData = true;
        }

        protected override void UpdateControl()
        {
            base.UpdateControl();


            // Same order as in Open: the state and price are refreshed before the buttons that
            // depend on them.
            UpdateTileAndBar();
            UpdateButtons();

            // Fast recovery adds 30 health per second and disables cancel and recover meanwhile;
            // from 10 health it reaches 100 in 3 seconds, and the clamp stops it at 100.
            if (Player.IsFastHealthRecovery && rootScene.Player.MenuHealth < 100f)
            {
                if (buttonBar[0] != null)
                {
                    buttonBar[0].Enable = false;
                }
                if (buttonBar[3] != null)
                {
                    buttonBar[3].Enable = false;
                }
                rootScene.Player.MenuHealth = MathHelper.Clamp(rootScene.Player.MenuHealth + 30f * BralaVan.Time.Delta, 0f, 100f);
            }
            else
            {
                if (buttonBar[0] != null)
                {
                    buttonBar[0].Enable = true;
                }
                if (buttonBar[3] != null)
                {
                    buttonBar[3].Enable = true;
                }
            }
            // Once full, the save time is stamped in UTC, fast recovery ends and the account is
            // marked for saving, which also re-enables the buttons on the next update.
            if (Player.IsFastHealthRecovery && Player.MenuHealth >= 100f)
            {
                Player.TimeOfMenuHealthSave = DateTime.UtcNow;
                Player.IsFastHealthRecovery = false;
                rootScene.SaveAccountData = true;
            }

            if (rootScene.AccountData.Premium)
            {
                //no ad and full buttons are hidden during display, buttons are not removed
                buttonBar[1].Visible = false;
                buttonBar[2].Visible = false;
            }
        }

        /// <summary>
        /// Thresholds: below 25 is HeavilyWounded, below 75 Wounded, below 100 SlightlyInjured, and
        /// 100 is FullyHealed. For example, 60 health gives Wounded and its status text.
        /// </summary>
        void UpdateTileAndBar()
        {
            lastHealthState = currentHealthState;

            if (rootScene.Player.MenuHealth < 25f)
            {
                currentHealthState = HealthState.HeavilyWounded;
                healthBarLabel.Text = Localization.Get("popuptext_recovering_health_status1");
            }
            else if (rootScene.Player.MenuHealth < 75f)
            {
                currentHealthState = HealthState.Wounded;
                healthBarLabel.Text = Localization.Get("popuptext_recovering_health_status2");
            }
            else if (rootScene.Player.MenuHealth < 100f)
            {
                currentHealthState = HealthState.SlightlyInjured;
                healthBarLabel.Text = Localization.Get("popuptext_recovering_health_status3");
            }
            else
            {
                currentHealthState = HealthState.FullyHealed;
                healthBarLabel.Text = Localization.Get("popuptext_recovering_health_status4");
                if (!wasRecoveryCompleteSoundPlayed && !string.IsNullOrEmpty(soundRecoveryComplete))
                {
                    Sound.Play(soundRecoveryComplete);
                    wasRecoveryCompleteSoundPlayed = true;
                }
            }

            // The tile is only written when the state has changed since the last call.
            if (currentHealthState != lastHealthState && LeftCard is HealthTile)
            {
                ((HealthTile)LeftCard).State = currentHealthState;
            }

            // Price is the potion gold price times 1.5, 1 or 0.5, or 0 when healed. For GoldPrice
            // 40 that gives 60, 40 and 20; the cast truncates, so GoldPrice 5 when slightly
            // injured costs 2. Dead has no case and keeps the last price.
            switch (currentHealthState)
            {
                case HealthState.HeavilyWounded:
                    recoveryPrice = new SecureLong((long)((long)potionItem.GoldPrice * 3 * 0.5));
                    break;
                case HealthState.Wounded:
                    recoveryPrice = new SecureLong((long)((long)potionItem.GoldPrice * 2 * 0.5));
                    break;
                case HealthState.SlightlyInjured:
                    recoveryPrice = new SecureLong((long)((long)potionItem.GoldPrice * 0.5));
                    break;
                case HealthState.FullyHealed:
                    recoveryPrice = 0;
                    break;
            }

            // The timer text only shows during normal healing; it is blank while full or
            // fast-recovering.
            if (Player.MenuHealth < 100f && !Player.IsFastHealthRecovery)
            {
                healthTimerLabel.Text = Player.GetHealingTimeDisplayValue();
            }
            else
            {
                healthTimerLabel.Text = "";
            }

            healthBar.Progress = rootScene.Player.MenuHealth / 100f;
        }

        /// <summary>
        /// Dead turns the recover button into "play now" and hides the other play button. With
        /// hearts or premium it heals for a heart; otherwise, outside fast recovery, it charges
        /// recoveryPrice in gold. During fast recovery without hearts the previous setup is kept.
        /// </summary>
        void UpdateButtons()
        {
            if (currentHealthState == HealthState.Dead)
            {
                // Clears all handlers, including OnRecover, so the button only starts the level.
                buttonBar[3].RemoveAllEventHandlers();
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Play, 0, true);
                buttonBar[3].ButtonLabel.Text = Localization.Get("button_play_now");
                buttonBar[3].Released += OnPlayNow;
                buttonBar[2].Visible = false;
            }
            else if (Player.Hearts > 0 || rootScene.AccountData.Premium)
            {
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Heart, 0, false);
                buttonBar[3].ButtonLabel.FontColor = Color.White;
                buttonBar[3].ButtonLabel.Text = Localization.Get("button_heal");
                buttonBar[3].SoundName = "status_healing";
            }
            else if (!Player.IsFastHealthRecovery)
            {
                rootScene.SetupButton(buttonBar[3], ActionButtonState.Gold, recoveryPrice, true);
                buttonBar[3].ButtonLabel.Text = Localization.Get("button_heal_amount", recoveryPrice.ToString());
                buttonBar[3].SoundName = "status_healing";
            }
        }

        /// <summary>
        /// Called when the cancel button is clicked.
        /// </summary>
        /// <param name="sender"><see cref="BaseControl" /> the sender of the message.</param>
        private void OnCancel(BaseControl sender)
        {
            // Healing is returned to normal and the timer is reset before the popup closes;
            // OnPlayNow and OnBecomeGoldmember follow the same order.
            Player.AcceleratedHealing(false);
            Player.SetMenuHealthTimer();
            rootScene.ClosePopupScene();
            rootScene.SwitchTab(typeof(PlayPage));
        }

        /// <summary>
        /// Called when start level button is clicked.
        /// </summary>
        /// <param name="sender"><see cref="BaseControl" /> the sender of the message.</param>
        private void OnPlayNow(BaseControl sender)
        {
            Player.AcceleratedHealing(false);
            Player.SetMenuHealthTimer();
            rootScene.ClosePopupScene();
            rootScene.TryStartLevel(PendingMetaLevel, PendingCampaignLevel);
        }

        /// <summary>
        /// Called when the become gold member button is clicked.
        /// </summary>
        /// <param name="sender"><see cref="BaseControl" /> the sender of the message.</param>
        private void OnBecomeGoldmember(BaseControl sender)
        {
            Player.AcceleratedHealing(false);
            Player.SetMenuHealthTimer();
            rootScene.ClosePopupScene();
            rootScene.SwitchTab(typeof(GoldPage), typeof(GoldPacksPage));
        }

        private void OnRecover(BaseControl sender)
        {
            // The mode comes from the ActionState that UpdateButtons set. Neither branch changes
            // it, so at most one branch runs per click.
            if (buttonBar[3].ActionState == ActionButtonState.Gold)
            {
                // Recovery only starts if BuyForGold reports success; on failure nothing changes.
                if (rootScene.BuyForGold(recoveryPrice, 21, rootScene.Player.Level))
                {
                    Player.IsFastHealthRecovery = true;
                    rootScene.Player.NumberOfRecoveries++;
                    LeftCard.Refresh();
                    Player.TimeOfMenuHealthSave = DateTime.UtcNow;

                    rootScene.SaveAccountData = true;
                }
            }
            if (buttonBar[3].ActionState == ActionButtonState.Heart)
            {
                if (Player.Hearts > 0 || rootScene.AccountData.Premium)
                {
                    // Premium accounts start fast recovery without spending a heart.
                    if (!rootScene.AccountData.Premium)
                    {
                        Player.RemoveHearts(1);
                    }
                    Player.IsFastHealthRecovery = true;
                    rootScene.Player.NumberOfRecoveries++;
                    LeftCard.Refresh();
                    Player.TimeOfMenuHealthSave = DateTime.UtcNow;

                    rootScene.SaveAccountData = true;
                }
            }
        }

        #endregion Methods
    }
}
