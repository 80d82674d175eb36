/*
 * Runs the in-game screen for one level. It owns the HUD, pause button, screen borders and cursor,
 * ticks and renders the level each frame, and turns level state into popups and a transition out.
 * AssignReferences must run before Open, because Open hooks delegates on the pause, give-up and
 * death popups that are only looked up there. Each Tick handles multiplayer start-up, help and
 * home/back input, the low-health border, and the death popup with its gold revive price. After
 * the level ends, a delay runs before the scene closes and a reload scene takes over; Close tracks
 * the exit, detaches handlers and unloads the level.
 */
using BralaVan;
using Delta.Platforms.MonoDroid;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Tracker;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Commands;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Scenes;
using Soulcraft.Campaign;
using Soulcraft.Controller;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;
using Soulcraft.Player;
using Soulcraft.Skills.ActiveSkills.PlayerSkills.Angel;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.InGame;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Game;

using LayoutProperties = Delta.UserInterface.LayoutProperties;
using TrackingHelper = Soulcraft.Helpers.TrackingHelper;
using Soulcraft.Tutorial;
namespace Soulcraft.UI.Scenes;

/// <summary>
///     Ingame user interface scene
/// </summary>
[HideFromEditor]
public class GameScene : BaseScene
{
    /// <summary>
    /// Time, summed from Time.Delta in Tick, that must pass after a win or fail before the scene
    /// closes. The check is strictly greater than this value and is skipped while the level is
    /// paused or frozen.
    /// </summary>
    public static readonly float EndSceneDelayTime = 3f;

    /// <summary>
    /// Played when the pause popup opens; HandlePause skips any of the three sound names when it is
    /// empty.
    /// </summary>
    public static readonly string MenuOpenSoundName = "general_pickup_sword";

    public static readonly string MenuCloseSoundName = "general_pickup_sword";

    public static readonly string PauseToggleSoundName = "general_pickup_sword";

    /// <summary>
    /// Margin keeping the pause button off the top and right screen edges.
    /// </summary>
    public const float BorderOffset = 0.0125f;

    /// <summary>
    ///     Percentage level at which "low-health effect" animation triggers
    /// </summary>
    public const float WarningPercentage = 0.4f;

    private Hud playerHud;

    private Level.SoulcraftLevel currentLevel;

    private AccountData accountData;

    /// <summary>
    /// Set on the first Open so later opens skip delegate subscription, tracking and stopping the
    /// music.
    /// </summary>
    private bool isAlreadyOpened;

    /// <summary>
    /// Time accumulated since the level was won or failed, counted only while the death popup is
    /// closed. It is reset to zero on give-up and on a bought revive.
    /// </summary>
    private float showEndSceneDelayTime;

    /// <summary>
    /// Pause toggle flipped by HandlePause. In single player it drives IsPaused; in host or client
    /// mode it only drives the popup and HUD visibility.
    /// </summary>
    private bool pauseClicked;

    /// <summary>
    /// Together with victoryMessageShown, makes the defeat and victory messages enqueue once each.
    /// A bought revive clears the defeat flag, so a later death shows it again.
    /// </summary>
    private bool deathMessageShown;

    private bool victoryMessageShown;

    private PauseButton pauseButton;

    /// <summary>
    /// Plays the revive effect at the player's position after a bought revive; it is ticked only
    /// while active.
    /// </summary>
    private AngelReviveSkill angelReviveSkill;

    private InGameDeathPopup deathPopup;

    private InGamePausePopup pausePopup;

    private InGameGiveUpPopup giveUpPopup;

    private InGameControlerHelpPopup helpPopup;

    /// <summary>
    /// Host-only popup shown on the first unfrozen tick and kept open until it closes through
    /// CloseHostWaitPopup.
    /// </summary>
    private InGameWaitingForPlayersPopup waitingPopup;

    /// <summary>
    /// One-shot flag for the multiplayer start step in Tick: the host opens the waiting popup and
    /// the client sends StartGameEvent.
    /// </summary>
    private bool isIntroCompleted;
    /// <summary>
    /// Keeps the death popup from reopening every frame while the same death lasts; only a bought
    /// revive clears it.
    /// </summary>
    private bool deathPopupWasOpen;
    /// <summary>
    /// Set when the player confirms giving up. It blocks the death popup and keeps the low-health
    /// border fully opaque.
    /// </summary>
    private bool playerHasGivenUp;

    /// <summary>
    /// Number of priced death popups shown this level. Each one doubles the next gold price, and
    /// the constructor starts it at zero.
    /// </summary>
    public int RevivesCounter;

    private string levelLostSoundName;
    private ScreenBorderPanel lowHealthBorder;
    private ScreenBorderPanel flashbackBorder;

    /// <summary>
    /// Phase of the low-health blink. It only advances while health is at or below
    /// WarningPercentage, so the blink resumes where it stopped.
    /// </summary>
    private float blinkTime;
    private float warningAlpha;
    private float warningStrength;
    private float colorValue;

    private Cursor cursor;

    /// <summary>
    /// Set from the platform home-button callback and consumed by the next Tick, so the pause
    /// happens inside the game loop.
    /// </summary>
    private bool homeWasPressed;
    private bool backWasPressed;

    /// <summary>
    /// True for campaign levels of type Special; only then is the flashback border created and
    /// shown.
    /// </summary>
    private bool isCampaignFlashback;

    public Hud PlayerHud => playerHud;

    /// <summary>
    /// Binds the player to the level and builds every control except the popups, which stay null
    /// until AssignReferences fetches them. The HUD label is the localized difficulty followed by
    /// the numeric difficulty level in brackets, tinted with the difficulty colour.
    /// </summary>
    public GameScene(SoulcraftLevel level, BasePlayer player, AccountData accountData) : base(false)
    {
        HorizontalAlignment = LayoutProperties.HorizontalAlignmentType.Strech;
        VerticalAlignment = LayoutProperties.VerticalAlignmentType.Strech;

        this.accountData = accountData;
        currentLevel = level;
        currentLevel.Player = player;
        Background = null;
        pausePopup = null;
        giveUpPopup = null;
        deathPopup = null;
        helpPopup = null;
            
        RevivesCounter = 0;
        playerHasGivenUp = false;
        isIntroCompleted = false;
            
        angelReviveSkill = new AngelReviveSkill(player);
        Color color = DifficultyHelper.GetDifficultyColor(level.MetaLevel.Difficulty);
        string difficultyShortText = DifficultyHelper.GetLocalizedDifficulty(level.MetaLevel.Difficulty);
        difficultyShortText += " (" + level.MetaLevel.DifficultyLevel.ToString() + ")";

        playerHud = new Hud(player, color, difficultyShortText);

        Add(playerHud);
            
        pauseButton = new PauseButton
        {
            Identifier = "PauseButton",
            HorizontalAlignment = LayoutProperties.HorizontalAlignmentType.Right,
            VerticalAlignment = LayoutProperties.VerticalAlignmentType.Top,
            Margin = new LayoutProperties.Margin(0, BorderOffset, BorderOffset, 0),
            Layer = 1
        };
        Add(pauseButton);

        levelLostSoundName = "ingame_lost";
        isCampaignFlashback = false;
            
        // Campaign levels are looked up to decide flashback mode; a missing campaign entry leaves
        // it false.
        if (currentLevel.MetaLevel.LevelType == LevelType.Campaign)
        {
            CampaignLevel campaignLevel = CampaignManager.Instance.GetLevelByMetaInfo(currentLevel.CampaignLevelMetaInfo);
            if (campaignLevel != null)
            {
                isCampaignFlashback = campaignLevel.Type == CampaignLevelType.Special;
            }
        }
            
        if (isCampaignFlashback)
        {
            flashbackBorder = new ScreenBorderPanel("FlashbackLeft", "FlashbackTop", "FlashbackRight", "FlashbackBottom")
            {
                Identifier = "FlashbackBorder",
                HorizontalAlignment = LayoutProperties.HorizontalAlignmentType.Strech,
                VerticalAlignment = LayoutProperties.VerticalAlignmentType.Strech,
                BorderBlendColor = new Color(1f, 1f, 1f, 1f),
                BorderAlpha = 1f
            };
            Add(flashbackBorder);
        }

        // The blood border starts fully transparent, and Tick drives its alpha from the player's
        // health.
        lowHealthBorder = new ScreenBorderPanel("BloodLeft", "BloodTop", "BloodRight", "BloodBottom")
        {
            Identifier = "LowHealthBorder",
            HorizontalAlignment = LayoutProperties.HorizontalAlignmentType.Strech,
            VerticalAlignment = LayoutProperties.VerticalAlignmentType.Strech,
            BorderBlendColor = new Color(1f, 0, 0, 0),
            BorderAlpha = 0f
        };
        Add(lowHealthBorder);
            
        cursor = new Cursor();
    }

    public override void Open()
    {
        base.Open();
            
        // Input and highlight element lists are cleared on every open, before the once-only guard.
        BaseElement.ActiveInputElements = null;
        BaseElement.HighlightElements = null;

        if (this.isAlreadyOpened)
        {
            return;
        }

        isAlreadyOpened = true;

        // The same two handlers serve all three popups. They attach and detach the popup button
        // handlers as any popup opens or closes.
        pausePopup.OpenDelegate += OpenIngamePopup;
        pausePopup.CloseDelegate += CloseIngamePopup;

        giveUpPopup.OpenDelegate += OpenIngamePopup;
        giveUpPopup.CloseDelegate += CloseIngamePopup;

        deathPopup.OpenDelegate += OpenIngamePopup;
        deathPopup.CloseDelegate += CloseIngamePopup;

        pauseButton.Released += OnPauseButtonReleased;
        deathPopupWasOpen = false;

        // Routes platform home-button presses into homeWasPressed; Close sets the callback back to
        // null.
        Program.OverrideScene = this;
        MonoDroidActivity.OnHomeButtonPressed = OnHomeButtonPressed;

        // Campaign levels report location 0 and the campaign level id, while other levels report
        // their location and meta level id. Close builds the same first parameter.
        bool isCampaignLevel = currentLevel.MetaLevel.LevelType == LevelType.Campaign;

        int param1 = TrackingHelper.CombineLevelTypeAndLocationIdToParam1(
            currentLevel.MetaLevel.LevelType,
            isCampaignLevel ? 0 : currentLevel.MetaLevel.LocationId
        );
        int param2 = TrackingHelper.CombineAmount(
            currentLevel.MetaLevel.DifficultyLevel,
            MultiplayerSystem.Instance.Mode
        );

        Tracker.Instance.TrackEvent(
            8,
            currentLevel.Player.Level,
            param2,
            param1,
            isCampaignLevel ? currentLevel.CampaignLevelMetaInfo.LevelId : currentLevel.MetaLevel.LevelId,
            ""
        );

        Music.Stop();
    }

    /// <summary>
    /// Forwards host-side lobby updates to the waiting popup, which AssignReferences must already
    /// have fetched.
    /// </summary>
    public void ClientConnected(string username)
    {
        waitingPopup.ClientConnected(username);
    }

    public void ClientReady()
    {
        waitingPopup.ClientReady();
    }

    /// <summary>
    /// Runs when the host's waiting popup closes: it restores the HUD and unpauses the level. If
    /// the client never became ready, the level is marked failed, which starts the end-of-level
    /// delay in Tick.
    /// </summary>
    private void CloseHostWaitPopup(BaseControl sender)
    {
        playerHud.Visible = true;
        pauseButton.Visible = true;
        currentLevel.IsPaused = false;

        if (!waitingPopup.ClientIsReady)
        {
            // client left during intro
            currentLevel.LevelFailed = true;
        }
    }

    /// <summary>
    /// Preloads the defeat sound used through levelLostSoundName, plus the cursor's own assets.
    /// </summary>
    public override void GetPreloadData(BasePreloadData data)
    {
        base.GetPreloadData(data);
        data.AddSound("ingame_lost");

        if (cursor != null)
        {
            cursor.GetPreloadData(data);
        }
    }

    /// <summary>
    /// Order matters here. The multiplayer step runs before the level ticks, the end-of-level check
    /// reads the delay before this frame adds to it, and the cursor image is chosen last.
    /// </summary>
    protected override void Tick()
    {
        base.Tick();

        // Host start-up runs once, on the first tick after the level stops being frozen. The level
        // pauses and the HUD hides while the waiting popup is open, and client connections are
        // allowed only after CloseHostWaitPopup is attached.
        if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host && !isIntroCompleted && !currentLevel.IsFreezed)
        {
            isIntroCompleted = true;

            waitingPopup.AssignReferences();
            currentLevel.IsPaused = true;

            playerHud.Visible = false;
            pauseButton.Visible = false;

            waitingPopup.Open();
            waitingPopup.CloseDelegate += CloseHostWaitPopup;

            MultiplayerSystem.Instance.ReadyForClientConnections();
        }

        // The client instead sends a single StartGameEvent at the same point.
        if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client && !isIntroCompleted && !currentLevel.IsFreezed)
        {
            isIntroCompleted = true;
            MultiplayerSystem.Instance.EventManager.AddSendEvent(
                new StartGameEvent()
            );
        }

        MultiplayerSystem.Instance.Tick();

        // The help key toggles the controls popup open or closed.
        if (InputHelper.Check(GameInputAction.Help))
        {
            if (helpPopup.IsOpen)
            {
                helpPopup.Close();
            }
            else
            {
                OpenHelpScreen();
            }
        }

        // A home press pauses only a running level, first closing any scene the level has open; if
        // the level is already paused, nothing changes.
        if (homeWasPressed)
        {
            homeWasPressed = false;

            if (!currentLevel.IsPaused)
            {
                if (currentLevel.CurrentScene != null)
                {
                    currentLevel.CurrentScene.Close();
                }

                HandlePause();
            }
        }

        currentLevel.Tick();

        if (angelReviveSkill.IsActive)
        {
            angelReviveSkill.Tick();
        }

        // The borders show only when no popup is open. The property patterns also fail on a null
        // popup, so the borders stay hidden before AssignReferences.
        if (pausePopup is { IsOpen: false } && giveUpPopup is { IsOpen: false } 
                                            && deathPopup is { IsOpen: false } && helpPopup is { IsOpen: false })
        {
            if (isCampaignFlashback && flashbackBorder != null)
            {
                flashbackBorder.Visible = true;
            }

            // After giving up, the blood border stays fully opaque instead of blinking.
            if (playerHasGivenUp)
            {
                lowHealthBorder.Visible = true;
                lowHealthBorder.BorderAlpha = 1;
            }
            else
            {
                warningStrength = 0;
                warningAlpha = 0;

                // colorValue runs from 0 to 0.5 as the sine goes from -1 to 1.
                colorValue = (MathHelper.Sin(blinkTime * 360) + 1) / 4;

                if (playerHud.HealthPercentage <= WarningPercentage)
                {
                    // Strength grows from 0 at 40% health to 1 at 20% and below. At 30% health,
                    // (0.4 - 0.3) * 2 / 0.4 = 0.5, so alpha swings between 0.25 and 0.5. At 10%,
                    // strength is capped at 1 and alpha swings between 0.5 and 1.
                    warningStrength = MathHelper.Min(1, (WarningPercentage - playerHud.HealthPercentage) * 2 / WarningPercentage);
                    warningAlpha = MathHelper.Min(1, (colorValue + 0.5f) * warningStrength);

                    blinkTime += Time.Delta;
                }
                    
                // Above the threshold both alphas stay 0, so the border and the HUD warning vanish
                // as soon as health recovers.
                lowHealthBorder.BorderAlpha = warningAlpha;
                playerHud.WarningAlpha = warningAlpha;
                    
                lowHealthBorder.Visible = true;
            }
        }
        else
        {
            lowHealthBorder.Visible = false;

            if (flashbackBorder != null)
            {
                flashbackBorder.Visible = false;
            }
        }

        // The menu key and the device back button share one path, dispatched by which popup is
        // open.
        if (InputHelper.Check(GameInputAction.Menu) || backWasPressed)
        {
            backWasPressed = false;

            // With no death or give-up popup open, the key toggles pause when the pause button is
            // usable or the pause popup is already open.
            if (!deathPopup.IsOpen && !giveUpPopup.IsOpen &&
                (pauseButton.Visible && pauseButton.Enable || pausePopup.IsOpen))
            {
                MenuButtonReleased(pauseButton);
            }
            else if (deathPopup.IsOpen)
            {
                // From the death popup, the key acts as giving up.
                OnGiveUpButtonClicked(null);
            }
            else if (giveUpPopup.IsOpen)
            {
                // From the give-up popup, a dead player confirms the give-up while a living one
                // resumes.
                if (currentLevel != null && currentLevel.Player != null && currentLevel.Player.Health <= 0)
                {
                    OnGiveUpVerifiedClicked(null);
                }
                else
                {
                    OnResumeButtonClicked(null);
                }
            }
        }

        // Leaves the level once the delay has passed, but not while paused or frozen. The death
        // popup pauses the level, so a dead player must choose before the scene can close.
        if (showEndSceneDelayTime > EndSceneDelayTime && !currentLevel.IsPaused && !currentLevel.IsFreezed)
        {                
            Close();

            RootScene rootScene = Program.RootScene;
            // The reward page receives the finished level, and an interstitial is requested for
            // victory or defeat. The reload scene is then built with whatever interstitial type
            // the manager holds at that point.
            RewardPage rewardPage = rootScene.GetUIInstance<RewardPage>();
            rewardPage.LastLevel = currentLevel;

            if (currentLevel.LevelWon)
            {
                rootScene.InterstitialManager.TryShowInterstitial(IntersticialUsageType.PostGameVictory, true);
            }
            else
            {
                rootScene.InterstitialManager.TryShowInterstitial(IntersticialUsageType.PostGameDefeat, true);
            }

            ReloadScene reloadScene = new ReloadScene(rootScene.InterstitialManager.GetCurrentInterstitialType());
                
            reloadScene.Load();
            reloadScene.AssignReferences();
            reloadScene.Open();
        }
        else
        {
            if (currentLevel.LevelWon || currentLevel.LevelFailed)
            {
                // The delay does not advance while the death popup is open.
                if (!deathPopup.IsOpen)
                {
                    showEndSceneDelayTime += Time.Delta;

                    if (!deathMessageShown && currentLevel.LevelFailed)
                    {
                        deathMessageShown = true;
                            
                        IngameMessageEffectParameters parameters = StandardEffects.QuestFailedEffect(Localization.Get("uimessage_defeat"));
                        currentLevel.MessageQueue.Enqueue(parameters);
                    }

                    if (!victoryMessageShown && currentLevel.LevelWon)
                    {
                        victoryMessageShown = true;
                           
                        IngameMessageEffectParameters parameters = StandardEffects.QuestSolvedEffect(Localization.Get("uimessage_victory"));
                        currentLevel.MessageQueue.Enqueue(parameters);
                    }

                    // The death popup needs a failed level, a dead player who has not given up, no
                    // popup already shown for this death, and a delay of at least 3. The end check
                    // above reads the delay before this frame's addition and needs an unpaused
                    // level, so the popup pauses first and wins over closing.
                    const int TIME_BEFORE_DEATH_POPUP_CAN_BE_SHOWN = 3;
                    if (!deathPopupWasOpen && currentLevel.LevelFailed && 
                        !playerHasGivenUp && currentLevel.Player.Health <= 0 && showEndSceneDelayTime >= TIME_BEFORE_DEATH_POPUP_CAN_BE_SHOWN)
                    {
                        currentLevel.IsPaused = true;

                        // The revive is free with a free revive, or while the tutorial is
                        // unfinished and before InGame4. Otherwise the price is (difficulty + 1) *
                        // 6 * 2^RevivesCounter, and the counter rises each time a priced popup is
                        // shown, paid or not. Difficulty value 1 gives 12, then 24, then 48.
                        if (currentLevel.Player.HasFreeRevive ||
                            (currentLevel.Player.TutorialState != MenuTutorialState.Finished &&
                             currentLevel.Player.TutorialState < MenuTutorialState.InGame4))
                        {
                            deathPopup.GoldCost = 0L;
                        }
                        else
                        {
                            deathPopup.GoldCost = (long)(((int)currentLevel.MetaLevel.Difficulty + 1) * 6 * MathHelper.Pow(2, RevivesCounter++));
                        }

                        // The buy-revive button is disabled when the account gold is below the
                        // price.
                        if ((long)deathPopup.GoldCost > (long)accountData.Gold)
                        {
                            deathPopup.buttonBar[3].Enable = false;
                        }
                        else
                        {
                            deathPopup.buttonBar[3].Enable = true;
                        }

                        // The first button, which OpenIngamePopup wires to OnGiveUpButtonClicked,
                        // is enabled only on Special campaign levels.
                        deathPopup.buttonBar[0].Enable = currentLevel.CampaignType == CampaignLevelType.Special;

                        // An open pause or give-up popup is closed first, so the death popup is
                        // the only one open.
                        if (pausePopup.IsOpen)
                        {
                            pausePopup.Close();
                        }
                        else if (giveUpPopup.IsOpen)
                        {
                            giveUpPopup.Close();
                        }

                        deathPopup.Open();
                        currentLevel.IsPaused = true;
                        deathPopupWasOpen = true;
                    }
                }

                // Once the level has ended, the HUD and pause button are hidden, checked again
                // each frame.
                if (playerHud.Visible)
                {
                    pauseButton.Visible = false;
                    playerHud.Visible = false;
                }
            }
        }

        // The cursor image is picked by precedence, with later checks overwriting earlier ones:
        // magic beats attack, attack beats move, and move beats default.
        if (cursor != null)
        {
            //default image type
            cursor.ImageType = CursorImageType.Default;
            if (currentLevel != null && currentLevel.Player != null)
            {
                var player = currentLevel.Player;

                // Reference comparison against ControllerData.Zero marks no input; the casts to
                // object bypass any overloaded equality operator.
                if (player.MovementData != null && (object)player.MovementData != (object)ControllerData.Zero)
                {
                    cursor.ImageType = CursorImageType.Move;
                }

                if (player.SkillSystem.IsInAnyAttack)
                {
                    cursor.ImageType = CursorImageType.Attack;
                }

                if (player.AttackData != null && (object)player.AttackData != (object)ControllerData.Zero)
                {
                    cursor.ImageType = CursorImageType.Magic;
                }
            }
        }
    }

    public override void Draw()
    {
        base.Draw();
        if (cursor != null)
        {
            // The cursor is drawn after the base scene.
            cursor.Draw();
        }
    }

    protected override void DrawControl()
    {
        base.DrawControl();

        // The level renders inside this scene's control drawing, after the base drawing call.
        currentLevel.Render();
    }

    /// <summary>
    /// Tracks leaving the level, detaches the handlers that Open attached, and after base.Close
    /// tears the level down. A second event is tracked when the level was not won.
    /// </summary>
    public override void Close()
    {
        bool isCampaignLevel = currentLevel.MetaLevel.LevelType == LevelType.Campaign;

        int param1 = TrackingHelper.CombineLevelTypeAndLocationIdToParam1(
            currentLevel.MetaLevel.LevelType,
            isCampaignLevel ? 0 : currentLevel.MetaLevel.LocationId
        );

        Tracker.Instance.TrackEvent(
            9,
            currentLevel.Player.Level,
            currentLevel.MetaLevel.DifficultyLevel,
            param1,
            isCampaignLevel ? currentLevel.CampaignLevelMetaInfo.LevelId : currentLevel.MetaLevel.LevelId,
            ""
        );

        pausePopup.OpenDelegate -= OpenIngamePopup;
        pausePopup.CloseDelegate -= CloseIngamePopup;

        giveUpPopup.OpenDelegate -= OpenIngamePopup;
        giveUpPopup.CloseDelegate -= CloseIngamePopup;

        deathPopup.OpenDelegate -= OpenIngamePopup;
        deathPopup.CloseDelegate -= CloseIngamePopup;

        pauseButton.Released -= OnPauseButtonReleased;

        base.Close();

        if (currentLevel != null)
        {
            if (!currentLevel.LevelWon)
            {
                Tracker.Instance.TrackEvent(
                    17,
                    currentLevel.Player.Level,
                    currentLevel.MetaLevel.DifficultyLevel,
                    param1,
                    isCampaignLevel ? currentLevel.CampaignLevelMetaInfo.LevelId : currentLevel.MetaLevel.LevelId,
                    ""
                );
            }

            // A win with the player still alive sets FreeRefreshCount to 1.
            bool success = currentLevel.LevelWon && !currentLevel.Player.IsDead;

            if (success)
            {
                currentLevel.Player.FreeRefreshCount = 1;
            }
            // Unloads the level and clears active quests, then asks the root scene to save account
            // data.
            currentLevel.Unload();
            currentLevel.Player.QuestManager.CleanActiveQuests();

            if (Program.RootScene != null)
            {
                Program.RootScene.SaveAccountData = true;
            }
        }

        // Stops routing home presses to this scene.
        MonoDroidActivity.OnHomeButtonPressed = null;
    }

    /// <summary>
    /// Attaches button handlers for all three popups whenever any of them opens. CloseIngamePopup
    /// removes the same set, so button presses reach these handlers only between a popup's open and
    /// close.
    /// </summary>
    private void OpenIngamePopup(BasePopupScene popup)
    {
        pausePopup.buttonBar[0].Released += OnGiveUpButtonClicked;
        pausePopup.buttonBar[3].Released += OnResumeButtonClicked;

        giveUpPopup.GiveUpVerified += OnGiveUpVerifiedClicked;
        giveUpPopup.Cancelled += OnResumeButtonClicked;

        deathPopup.buttonBar[0].Released += OnGiveUpButtonClicked;
        deathPopup.buttonBar[3].Released += OnBuyReviveClicked;
    }

    private void CloseIngamePopup(BasePopupScene popup)
    {
        pausePopup.buttonBar[0].Released -= OnGiveUpButtonClicked;
        pausePopup.buttonBar[3].Released -= OnResumeButtonClicked;

        giveUpPopup.GiveUpVerified -= OnGiveUpVerifiedClicked;
        giveUpPopup.Cancelled -= OnResumeButtonClicked;

        deathPopup.buttonBar[0].Released -= OnGiveUpButtonClicked;
        deathPopup.buttonBar[3].Released -= OnBuyReviveClicked;
    }

    /// <summary>
    /// Checks the popups in a fixed order and returns the first open one. Unlike GetOpenPopup, it
    /// includes the waiting popup; it returns null when none is open.
    /// </summary>
    public InGameBasePopup GetActivePopup()
    {
        if (pausePopup.IsOpen)
        {
            return pausePopup;
        }

        if (giveUpPopup.IsOpen)
        {
            return giveUpPopup;
        }

        if (deathPopup.IsOpen)
        {
            return deathPopup;
        }

        if (waitingPopup.IsOpen)
        {
            return waitingPopup;
        }

        return null;
    }

    /// <summary>
    /// Includes the waiting popup; OnHandleInputCommand uses it to decide gamepad routing.
    /// </summary>
    public bool IsAnyPopupOpen()
    {
        return pausePopup.IsOpen || giveUpPopup.IsOpen || deathPopup.IsOpen || waitingPopup.IsOpen;
    }

    /// <summary>
    /// While any popup is open, input also goes to the root scene's gamepad handler before normal
    /// handling.
    /// </summary>
    protected override bool OnHandleInputCommand(BaseControl childControl, InputCommand command, BaseControl compareControl = null)
    {
        if (IsAnyPopupOpen())
        {
            Program.RootScene.GamepadInputHandler.HandleGamepadInput(childControl, command);
        }

        return base.OnHandleInputCommand(childControl, command, compareControl);
    }

    /// <summary>
    /// Toggles pause, but is ignored once the level is won or failed. Only single player sets
    /// IsPaused; in host or client mode the level keeps running under the popup. Unpausing closes
    /// whichever pause or give-up popup is open and resets HUD control states.
    /// </summary>
    private void HandlePause()
    {
        if (currentLevel.LevelFailed || currentLevel.LevelWon)
        {
            return;
        }

        pauseClicked = !pauseClicked;

        if (MultiplayerSystem.Instance.Mode != MultiplayerMode.Client &&
            MultiplayerSystem.Instance.Mode != MultiplayerMode.Host)
        {
            currentLevel.IsPaused = pauseClicked;
        }

        if (PauseToggleSoundName != "")
        {
            Sound.Play(PauseToggleSoundName);
        }

        if (playerHud != null)
        {
            playerHud.Visible = !pauseClicked;
            pauseButton.Visible = playerHud.Visible;
        }

        if (pauseClicked)
        {
            pausePopup.Open();
            if (MenuOpenSoundName != "")
            {
                Sound.Play(MenuOpenSoundName);
            }
        }
        else
        {
            if (pausePopup.IsOpen)
            {
                pausePopup.Close();
            }
            else if (giveUpPopup.IsOpen)
            {
                giveUpPopup.Close();
            }

            playerHud.ResetControlStates();

            if (MenuCloseSoundName != "")
            {
                Sound.Play(MenuCloseSoundName);
            }
        }
    }

    /// <summary>
    /// Passes the level and whichever pause, give-up or death popup is open to the help popup
    /// before opening it. It does nothing before AssignReferences.
    /// </summary>
    public void OpenHelpScreen()
    {
        if (helpPopup != null)
        {
            helpPopup.Level = currentLevel;
            helpPopup.PreviousPopup = GetOpenPopup();
            helpPopup.Open();
        }
    }

    private void MenuButtonReleased(PauseButton sender)
    {
        HandlePause();
    }

    private void OnHomeButtonPressed()
    {
        // Sound is stopped and disposed right away in the platform callback, while the pause
        // itself waits for the flag.
        Sound.StopAll();
        Sound.DisposeAll();

        // Needs to be called on the main thread
        this.homeWasPressed = true;
    }

    /// <summary>
    /// The device's back button, handed on by the page history while the level is in front; the
    /// next frame takes it as the menu key.
    /// </summary>
    public void OnBackButtonPressed()
    {
        this.backWasPressed = true;
    }

    private void OnPauseButtonReleased(BaseControl sender)
    {
        HandlePause();
    }

    /// <summary>
    /// From the death popup, it closes the popup, plays the defeat sound and unpauses so the end
    /// delay can run. From the pause popup, it swaps to the give-up confirmation and returns
    /// without failing the level. Otherwise it toggles pause. The failing paths reset the delay,
    /// lock player controls and mark the level failed.
    /// </summary>
    private void OnGiveUpButtonClicked(BaseControl sender)
    {
        bool handlePause = true;
        if (deathPopup.IsOpen)
        {
            deathPopup.Close();
            handlePause = false;

            Sound.Play(levelLostSoundName);
        }
        else
        {
            if (pausePopup.IsOpen)
            {
                pausePopup.Close();
                giveUpPopup.Open();
                return;
            }
        }

        if (handlePause)
        {
            HandlePause();
        }
        else
        {
            currentLevel.IsPaused = false;
        }

        showEndSceneDelayTime = 0;
        currentLevel.Player.DisableControls = true;
        currentLevel.LevelFailed = true;

    }

    /// <summary>
    /// Toggles pause through HandlePause before LevelFailed is set, because HandlePause ignores
    /// ended levels. It then kills the player with the die animation, and playerHasGivenUp keeps
    /// the death popup away.
    /// </summary>
    private void OnGiveUpVerifiedClicked(BaseControl sender)
    {
        if (giveUpPopup.IsOpen)
        {
            giveUpPopup.Close();
        }

        HandlePause();

        showEndSceneDelayTime = 0;
        currentLevel.Player.DisableControls = true;
        currentLevel.LevelFailed = true;
        playerHasGivenUp = true;

        currentLevel.Player.Health = 0;
        currentLevel.Player.Model.PlayAnimation("Die");

        Sound.Play(levelLostSoundName);

    }

    private void OnResumeButtonClicked(BaseControl sender)
    {
        HandlePause();
    }

    /// <summary>
    /// As host, the revive is free. With enough gold, the price is deducted and tracked when
    /// non-zero, and end-of-level state is reset so the delay and defeat message start over. The
    /// player is then revived with pause and freeze lifted; without enough gold, nothing changes.
    /// </summary>
    public void OnBuyReviveClicked(BaseControl sender)
    {
        if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host)
        {
            deathPopup.GoldCost = 0L;
        }

        if ((long)accountData.Gold >= (long)deathPopup.GoldCost)
        {
            accountData.Gold = (long)accountData.Gold - (long)deathPopup.GoldCost;

            if ((long)deathPopup.GoldCost > 0L)
            {
                Tracker.Instance.TrackEvent(
                    7, 
                    currentLevel.Player.Level, 
                    (int)(long)deathPopup.GoldCost,
                    10,
                    0,
                    ""
                );
            }
            pauseButton.Visible = true;
            playerHud.Visible = true;
            deathPopupWasOpen = false;
            showEndSceneDelayTime = 0;
            deathMessageShown = false;
            currentLevel.IngameMessageEffect.Deactivate();
            currentLevel.IngameTutorialEffect.Deactivate();

            currentLevel.Player.Revive();

            currentLevel.LevelFailed = false;

            currentLevel.IsPaused = false;
            currentLevel.IsFreezed = false;

            // The angel revive effect and HUD reset run only when the purchase came from the open
            // death popup.
            if (deathPopup.IsOpen)
            {
                deathPopup.Close();
                angelReviveSkill.Activate(currentLevel.Player.Position, true);
                playerHud.ResetControlStates();
            }

            // The host tells the client that the player was revived.
            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host)
            {
                MultiplayerSystem.Instance.EventManager.AddSendEvent(
                    new RevivePlayerEvent()
                );
            }
        }
    }

    /// <summary>
    /// Looks up the popups by identifier. Open and Tick use them without null checks, so this must
    /// run before either.
    /// </summary>
    public override void AssignReferences()
    {
        base.AssignReferences();

        pausePopup = GetChild<InGamePausePopup>("InGamePausePopup0");
        giveUpPopup = GetChild<InGameGiveUpPopup>("InGameGiveUpPopup0");

        deathPopup = GetChild<InGameDeathPopup>("InGameDeathPopup");

        helpPopup = GetChild<InGameControlerHelpPopup>("ControllsDetailPopup");

        waitingPopup = GetChild<InGameWaitingForPlayersPopup>("InGameWaitingForPlayersPopup");
    }

    /// <summary>
    /// Same as GetActivePopup but without the waiting popup.
    /// </summary>
    public InGameBasePopup GetOpenPopup()
    {
        if (pausePopup.IsOpen)
        {
            return pausePopup;
        }
        if (giveUpPopup.IsOpen)
        {
            return giveUpPopup;
        }
        if (deathPopup.IsOpen)
        {
            return deathPopup;
        }
        return null;
    }

    /// <summary>
    /// Hides the HUD and pause button together; ShowUI shows both again.
    /// </summary>
    public void HideUI()
    {
        playerHud.Visible = false;
        pauseButton.Visible = false;
    }

    public void ShowUI()
    {
        playerHud.Visible = true;
        pauseButton.Visible = true;
    }
}
