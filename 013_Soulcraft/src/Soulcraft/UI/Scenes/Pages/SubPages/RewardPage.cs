/*
 * Shows the results of a finished level as an animated card panel and pays out its rewards while
 * it builds those cards. The LastLevel setter must run before Open, because Open works entirely
 * from that level. Open computes the experience, soul and campaign figures, updates campaign
 * progress, league, survival and clan reports, and gathers newly unlocked enemies and skills. It
 * then calls UpdatePageContent, which draws the cards for the current show state: state 0 shows
 * the rewards, state 1 shows the unlocks. Button4Clicked moves to the next state by animating the
 * cards out, and CardAnimationFinished redraws the page or leaves it through a sync popup.
 */
using System;
using System.Collections.Generic;
using BralaVan;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Campaign;
using Soulcraft.Campaign.DailyQuests;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Engine.Achievements;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units.Skins;
using Soulcraft.Entities.Units.Skins.PetSkins;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Soulcraft.Player;
using Soulcraft.Progress;
using Soulcraft.Skills;
using Soulcraft.Skills.Shapes;
using Soulcraft.Social.ClanSystem;
using Soulcraft.Social.LadderSystem;
using Soulcraft.SurvivalMode;
using Soulcraft.Tutorial;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Notifications.GoldRewards;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using RandomHelper = Soulcraft.Helpers.RandomHelper;
using DynamicTutorialId = Soulcraft.UI.Notifications.Tutorial.DynamicTutorialId;
using SocialTutorialState = Soulcraft.UI.Notifications.Tutorial.SocialTutorialState;
using Soulcraft.UI.Scenes.Popups.Game;

// ReSharper disable RedundantAssignment

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
  /// <summary>
  /// Page containing rewards after finishing a campaign level.
  /// </summary>
  /// <seealso cref="Soulcraft.UI.Scenes.Pages.SubPages.BaseSubPage" />
  [HideFromEditor]
  [UICache]
  public class RewardPage : BaseSubPage
  {
    /// <summary>
    /// The velocity of the card movement
    /// </summary>
    private const float CardVelocity = 3f;

    /// <summary>
    /// Sound for unlocked tiles
    /// </summary>
    private const string UnlockedTileSoundName = "bling_1";
    /// <summary>
    /// Sound for the Pickup action
    /// </summary>
    private const string PickupSoundName = "general_pickup_sword";
    /// <summary>
    /// Public, like LevelUpSoundName. Every sound name declared here is registered in
    /// GetPreloadData.
    /// </summary>
    public const string ResultCountSoundName = "result_XPcountup";
    /// <summary>
    /// Played by Tick about one second after the page opens, together with the victory effect.
    /// </summary>
    private const string VictorySoundName = "resultscreen_succeed";
    private const string DefeatSoundName = "resultscreen_died";
    private const string LootSoundName = "status_loot_treasure_menu";
    public const string LevelUpSoundName = "Levelup_angel";

    /// <summary>
    /// The last ended level
    /// </summary>
    private SoulcraftLevel lastLevel;
    private BaseTile claimedBonusTile;
    /// <summary>
    /// Index of the card set UpdatePageContent draws: 0 for rewards, 1 for unlocks. Open resets it
    /// to 0 and Button4Clicked raises it.
    /// </summary>
    private int currentShowState;
    /// <summary>
    /// Suffix for the localization keys of the victory and defeat titles and hints, picked once per
    /// Open. For example, a value of 2 gives "tilehead_victory2" and
    /// "tilecontent_sariel_result_defeat2".
    /// </summary>
    private int randomWonDefeatTextIdentifier;

    /// <summary>
    /// Taken from the grandparent control in AssignReferences. mainLabel gets the victory or defeat
    /// headline, and subLabel gets the heading of the current show state.
    /// </summary>
    private Label mainLabel;
    private Label subLabel;

    /// <summary>
    /// The current gamemode icon name
    /// </summary>
    private string gameMode;
    /// <summary>
    /// Victory effect for the menu
    /// </summary>
    private IngameMessageEffect victorydefeatEffect;
    /// <summary>
    /// The current location icon name
    /// </summary>
    private string locationMaterial;
    /// <summary>
    /// Seconds since Open, counted in Tick with each step capped at 0.1. It starts the victory or
    /// defeat message at 1.0.
    /// </summary>
    private float sceneOpenTime;
    /// <summary>
    /// Keeps the sound and message effect in Tick to once per Open.
    /// </summary>
    private bool messageShown;
    private bool rewardsEarned;
    /// <summary>
    /// Collects the stat packages shown on this page's own tiles and is ticked in Tick. Other
    /// packages go to rootScene.AddPlayerStatPackage. It is recreated on every Open and cleared
    /// when state 0 is drawn.
    /// </summary>
    private PlayerStatPackageManager earnedStatPackageManager;
    /// <summary>
    /// GetLevelBonusScales minus one, so a scale of 1.5 gives 0.5. It is 0 for a flashback
    /// character in a campaign level.
    /// </summary>
    private float bonusScaler;
    /// <summary>
    /// The experience and souls the player collected during the level, read in Open before any
    /// bonus is applied.
    /// </summary>
    private long earnedXP;
    /// <summary>
    /// Always half of earnedXP, rounded down by the cast: 200 earned experience gives 100.
    /// </summary>
    private long winBonusXP;
    private long earnedSouls;
    /// <summary>
    /// In custom levels with a positive bonusScaler, these follow the player's
    /// CustomBonusSelectionType: either experience or souls is scaled, and the other is 0.
    /// Otherwise bonusXP equals winBonusXP and bonusSouls is earnedSouls scaled by bonusScaler.
    /// </summary>
    private long bonusXP;
    private long bonusSouls;
    /// <summary>
    /// Equal to earnedSouls. The tile shows it to everyone, but only premium accounts are given it.
    /// </summary>
    private long goldMemberSouls;
    private bool rewardsNotEarned;
    /// <summary>
    /// True when the player gained a level. Set at the end of state 0, it decides whether state 1
    /// shows a level-up card and whether Button4Clicked skips state 1.
    /// </summary>
    private bool leveledUp;
    /// <summary>
    /// True when the level was played with a different player object than the current one. Such a
    /// run updates no difficulty, gets no base reward tile and closes after the first state.
    /// </summary>
    private bool isFlashBackCharacter;
    /// <summary>
    /// Non-null only when Open finds this to be the first clear of the next campaign level. Its
    /// entries are granted and shown in state 0, and its Xp entries also count toward newLevel in
    /// Open.
    /// </summary>
    private IList<CampaignLevelReward> levelRewards;
    /// <summary>
    /// The player's level when Open ran, before state 0 grants experience. The end of state 0
    /// compares it with the level after the grants.
    /// </summary>
    private int lastPlayerLevel;
    /// <summary>
    /// Set together with levelRewards. Its CampaignTileColor tints the campaign reward cards.
    /// </summary>
    private CampaignLevel playedCampaignLevel;
    /// <summary>
    /// A clone of the player's LevelEssences array, taken in Open and handed to the essence tile in
    /// state 0.
    /// </summary>
    private SecureLong[] levelEssences;
    /// <summary>
    /// Undefined unless Open found a won daily quest level whose quest update succeeded. In that
    /// case state 0 pays the quest's reward.
    /// </summary>
    private DailyQuestRewardType dailyQuestRewardType;
    /// <summary>
    /// Score (last defeated wave) and whole seconds of a survival run, taken from the level's
    /// SurvivalWaveTrigger. It stays null when the level had no such trigger.
    /// </summary>
    private DailyChallengeFriend survivalResult;
    /// <summary>
    /// Filled by Open, read in state 1. Button4Clicked skips state 1 when there was no level-up and
    /// this enemy list is empty.
    /// </summary>
    private List<ProgressData> unlockEnemiesList;
    private List<ActiveSkill> unlockedSkillsList;

    /// <summary>
    /// Gets or sets the last level.
    /// </summary>
    /// <value>The last level.</value>
    public SoulcraftLevel LastLevel
    {
      get { return lastLevel; }
      set
      {
        // The scene's level is set here as well, so the scene and this page always refer to the
        // same finished level.
        lastLevel = value;
        rootScene.Level = lastLevel;
        // Icon names are only looked up when the level has a real location and level id. When
        // either is -1, the previous gameMode and locationMaterial stay in place.
        if (lastLevel.MetaLevel.LocationId != -1 && lastLevel.MetaLevel.LevelId != -1)
        {
          gameMode = MetaLevelData.Get(lastLevel.MetaLevel.LocationId, lastLevel.MetaLevel.LevelId).ModeIconName;
          locationMaterial = "";
          
          // The "Gamemode05" mode uses the location's boss picture, and every other mode uses the
          // location icon.
          if (gameMode.CompareTo("Gamemode05") == 0)
          {
            locationMaterial = MetaLevelData.Get(lastLevel.MetaLevel.LocationId).BossPictureName;
          }
          else
          {
            locationMaterial = MetaLevelData.Get(lastLevel.MetaLevel.LocationId).LocationIconName;
          }
          
          // A tutorial level overrides both choices with the level's own icon name.
          if (lastLevel.MetaLevel.Difficulty == DifficultyType.Tutorial)
          {
            locationMaterial = MetaLevelData.Get(lastLevel.MetaLevel.LocationId, lastLevel.MetaLevel.LevelId).IconName;
          }
        }
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RewardPage"/> class.
    /// </summary>
    public RewardPage() : this(false) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="RewardPage"/> class.
    /// </summary>
    /// <param name="constructFromContent">if set to <c>true</c> called from ContentReader</param>
    public RewardPage(bool constructFromContent) : base(constructFromContent)
    {
      // Loads the "CardPanel" content and registers the page with HookManager, so hooks can find
      // it by UIElementIdentifier.RewardPage.
      contentName = "CardPanel";
      TitleIdentifier = "head_results_rewards";
      HookManager.RegisterElement(UIElementIdentifier.RewardPage, this);
    }

    /// <summary>
    /// Assign references of loaded content.
    /// Call first after loading the content.
    /// </summary>
    public override void AssignReferences()
    {
      base.AssignReferences();
      // The card panel only exists after base.AssignReferences, so it is registered under its own
      // identifier here rather than in the constructor.
      HookManager.RegisterElement(UIElementIdentifier.RewardPageCardPanel, cardPanel);
      mainLabel = Parent.Parent.GetChild<Label>("MainLabel", true);
      subLabel = Parent.Parent.GetChild<Label>("SubLabel", true);
    }

    /// <summary>
    /// Called when [open page].
    /// </summary>
    public override void  Open()
    {
 // Only for a lost level, this flag is set before base.Open is called.
 if(!lastLevel.LevelWon)
      {
        disableHookManagerProcessForOneTime = true;
      }
      base.Open();
      PageHistory.Clear();
      // Menu health is only set when the level was played by the current player. Premium accounts
      // always get 100.
      if (rootScene.Player == lastLevel.Player)
      {
        if (rootScene.AccountData.Premium)
        {
          rootScene.Player.MenuHealth = 100;
        }
        else
        {
          // Other accounts keep the share of health left, as a percentage. For example, health 150
          // of max 200 gives 75. The save time and timer are then recorded.
          float health = MathHelper.Clamp(rootScene.Player.Health, 0, rootScene.Player.MaxHealth);
          rootScene.Player.MenuHealth = (health / lastLevel.Player.MaxHealth) * 100f;

          rootScene.Player.TimeOfMenuHealthSave = DateTime.UtcNow;
          rootScene.Player.SetMenuHealthTimer();
        }
      }

      rootScene.SetTopMenuVisibility(TopMenuFlags.PlayerStats | TopMenuFlags.PlayerName | TopMenuFlags.PlayerExperience |
                                     TopMenuFlags.TopMenu | TopMenuFlags.SubMenu | TopMenuFlags.Buttons);
      // Picks the text variant once, so the Sariel title and the defeat hint use the same suffix.
      randomWonDefeatTextIdentifier = RandomHelper.RandomInt(3) + 1;

      currentShowState = 0;
      messageShown = false;
      sceneOpenTime = 0;

      earnedStatPackageManager = new PlayerStatPackageManager();

      lastPlayerLevel = rootScene.Player.Level;

      isFlashBackCharacter = false;

      // A different player object marks a flashback run. The level is switched to the current
      // player and its campaign instance is refreshed, so the rest of Open credits the current
      // player.
      if (lastLevel.Player != rootScene.Player)
      {
        currentShowState = 0;
        isFlashBackCharacter = true;

        lastLevel.Player = rootScene.Player;

        rootScene.Player.RefreshCampaignInstance();
      }

      levelRewards = null;

      // Campaign rewards are only given when the played level compares at or beyond the follow-up
      // of the last solved level, meaning it is the next level to solve. The last solved level
      // then advances to that follow-up. Replays of earlier levels leave levelRewards null.
      if (lastLevel != null &&
          lastLevel.LevelWon &&
          lastLevel.MetaLevel.LevelType == LevelType.Campaign)
      {
        CampaignLevel nextLevel = CampaignManager.Instance.GetFollowUp(lastLevel.Player.LastSolvedCampaignLevel);

        if (nextLevel != null && lastLevel.CampaignLevelMetaInfo.Compare(nextLevel.MetaInfo) >= 0)
        {
          playedCampaignLevel = CampaignManager.Instance.GetLevelByMetaInfo(lastLevel.CampaignLevelMetaInfo);
          levelRewards = playedCampaignLevel.LevelReward;

          lastLevel.Player.LastSolvedCampaignLevel = nextLevel.MetaInfo;
        }
      }

      // Every campaign level, won or lost, goes into the win statistic. The highest difficulty
      // only rises on a win by the current character.
      if (lastLevel.MetaLevel.LevelType == LevelType.Campaign)
      {
        rootScene.Player.InsertValueIntoWinStatistic(lastLevel.LevelWon);

        bool raisedHighestDifficulty = false;
        // The current campaign difficulty follows the played difficulty, except for flashback
        // runs.
        if (LastLevel.DifficultyLevel > rootScene.Player.HighestCampaignDifficulty && !isFlashBackCharacter
            && lastLevel.LevelWon)
        {
          rootScene.Player.HighestCampaignDifficulty = lastLevel.DifficultyLevel;
          raisedHighestDifficulty = true;
        }

        if (!isFlashBackCharacter)
        {
          rootScene.Player.CurrentCampaignDifficulty = LastLevel.DifficultyLevel;
        }

        CampaignLevel campLevel = CampaignManager.Instance.GetLevelByMetaInfo(lastLevel.CampaignLevelMetaInfo);

        // A won campaign level whose GameMode is 5 takes one off the current difficulty. It also
        // takes one off the highest difficulty, but only if this Open just raised it. For example,
        // playing difficulty 10 with highest 9 sets the highest to 10 and then back to 9, and sets
        // the current difficulty to 9.
        if (campLevel.GameMode == 5 && !isFlashBackCharacter && lastLevel.LevelWon)
        {
          if (raisedHighestDifficulty)
          {
            rootScene.Player.HighestCampaignDifficulty--;
          }
          rootScene.Player.CurrentCampaignDifficulty--;
        }
      }

      // Flashback campaign runs get no difficulty bonus. Everything else gets the level's bonus
      // scale minus one.
      bonusScaler = lastLevel.MetaLevel.LevelType == LevelType.Campaign && isFlashBackCharacter
        ? 0
        : lastLevel.MetaLevel.GetLevelBonusScales() - 1;

      earnedXP = (long)lastLevel.Player.LevelExperience;
      earnedSouls = (long)lastLevel.Player.LevelSouls;

      // Example without a custom bonus: earnedXP 200 and earnedSouls 40 with bonusScaler 0.5 give
      // winBonusXP 100, bonusXP 100 and bonusSouls 20.
      winBonusXP = (long)(earnedXP * 0.5f);
      
      // Custom levels with a positive bonus apply the scaler to one reward only. With the Xp
      // choice it applies to earned plus win-bonus experience: (200 + 100) × 0.5 = 150, and no
      // bonus souls. With the other choice it applies to souls: 40 × 0.5 = 20, and no bonus
      // experience.
      if(lastLevel.MetaLevel.LevelType == global::Soulcraft.Level.LevelType.Custom && bonusScaler > 0)
      {
        if (rootScene.Player.CustomBonusSelectionType == RewardType.Xp)
        {
          bonusXP = (long)((earnedXP + winBonusXP) * bonusScaler);
          bonusSouls = 0;
        }
        else
        {
          bonusXP = 0;
          bonusSouls = (long)(earnedSouls * bonusScaler);
        }
      }
      else
      {
        bonusXP = winBonusXP;
        bonusSouls = (long)(earnedSouls * bonusScaler);
      }

      // The premium bonus repeats the base souls; state 0 adds them only for premium accounts.
      goldMemberSouls = earnedSouls;

      // Copied here, before state 0 calls TakeEssence, so the essence tile is given this separate
      // array.
      levelEssences = (SecureLong[])lastLevel.Player.LevelEssences.Clone();
      dailyQuestRewardType = DailyQuestRewardType.Undefined;

      if (lastLevel.LevelWon)
      {
        mainLabel.Text = Localization.Get("head_victory");

        // The daily quest is only updated for a won daily quest level. Its reward type is kept
        // only when UpdateDailyQuest reports success, and state 0 then pays it.
        if (lastLevel.MetaLevel.LevelType == LevelType.DailyQuest
            && rootScene.Player.DailyQuests != null 
            && rootScene.Player.DailyQuests.UpdateDailyQuest(rootScene.Player, true))
        {
          dailyQuestRewardType = rootScene.Player.DailyQuests.RewardType;
        }
      }
      else
      {
        mainLabel.Text = Localization.Get("head_defeat");
      }

      // A league fight goes to the league with the experience it won; a lost one scores nothing.
      if (lastLevel.MetaLevel.LevelType == LevelType.Social && rootScene.LadderContainer.CreateAttackEvent(lastLevel.LevelWon ? (int)(earnedXP + bonusXP) : 0))
      {
        rootScene.LadderContainer.NeedSync = true;
        // When the social tutorial is at step 2, it moves on to the defense card purchase step
        // after a league attack is recorded.
        if (rootScene.AccountData.GetTutorialState(DynamicTutorialId.Social) == 2)
        {
          rootScene.AccountData.SetTutorialState(DynamicTutorialId.Social, (int)SocialTutorialState.PurchaseDefenseCard);
        }
      }

      survivalResult = null;
      // Each SurvivalWaveTrigger found overwrites the result, so the last one visited is kept. The
      // result is also stored on the player.
      lastLevel.ForEachEntity(entity =>
      {
        SurvivalWaveTrigger survivalTrigger = entity as SurvivalWaveTrigger;
        if (survivalTrigger != null)
        {
          survivalResult = rootScene.Player.SurvivalResult = new DailyChallengeFriend { Score = survivalTrigger.LastDefeatedWave, Seconds = (int)survivalTrigger.PlayTime };
        }
        return true;
      });

      // Survival results are reported as a daily challenge event only for social survival levels,
      // and the daily survival gold rewards are checked right after.
      if (survivalResult != null && lastLevel.MetaLevel.LevelType == LevelType.SocialSurvival)
      {
        rootScene.ClanContainer.Commands.ReportDailyChallengeEvent = survivalResult;
        GoldRewardManager.Instance.CheckRewards(RewardCategory.DailySurvival);
      }

      // A clan fight reports the survival score against the clan currently being fought.
      if (survivalResult != null && lastLevel.MetaLevel.IsClanFight)
      {
        rootScene.ClanContainer.Commands.ReportEvent = new ClanEvent { CharacterId = rootScene.Player.PlayerId, AttackedClanId = rootScene.CurrentEnemyClan.FightingClan.ClanId, Score = survivalResult.Score };
      }

      leveledUp = false;
      // Asks for new chest and regular offers and allows Sariel's offer after every result screen.
      rootScene.Player.GenerateChestOffer = true;

      rootScene.Player.GenerateOffer = true;
      rootScene.AllowSarielOffer = true;

      //Add unlocks to page
      SecureLong earnedTotalXP = earnedXP + bonusXP;

      // Campaign Xp rewards are added here only to predict the new level. The experience itself is
      // granted in state 0.
      if (levelRewards != null)
      {
        foreach (CampaignLevelReward item in levelRewards)
        {
          if (item.RewardType == CampaignLevelRewardType.Xp)
          {
            earnedTotalXP += item.GetReward<SecureLong>();
          }
        }
      }

      // The predicted level after this result, from the experience the player had at level start
      // plus everything earned. Skill unlocks are measured against it.
      int newLevel = UnitHelper.GetLevelFromExperience(rootScene.Player.LevelStartExperience + earnedTotalXP);
      unlockEnemiesList = new List<ProgressData>();
      unlockedSkillsList = new List<ActiveSkill>();
      for (int i = 0; i < ProgressManager.Instance.Count; i++)
      {
        ProgressData data = ProgressManager.Instance.GetProgressData(i);

        if (data == null || !data.Show)
        {
          continue;
        }

        // Enemies count as unlocked when their required level is above the highest level played
        // before this run and at most this level's difficulty. For example, highest 5 and
        // difficulty 8 give enemies requiring 6, 7 or 8. HighestLevelPlayed is raised only after
        // this loop, so the order matters.
        if (data.Type == ProgressData.DataType.Enemy &&
            data.RequiredLevel > lastLevel.Player.HighestLevelPlayed &&
            data.RequiredLevel <= lastLevel.DifficultyLevel)
        {
          unlockEnemiesList.Add(data);
        }
        
        // Skills are only instantiated after the menu tutorial is finished. They need a required
        // level above the level at start and at most newLevel, and the player must not already own
        // their class.
        if (rootScene.Player.TutorialState == MenuTutorialState.Finished &&
            data.Type == ProgressData.DataType.Skill &&
            data.RequiredLevel > rootScene.Player.LevelStartLevel &&
            data.RequiredLevel <= newLevel &&
            !rootScene.Player.OwnedSkillSet.Contains(ProgressManager.Instance.ToClassType(data.Identifier))
          )
        {
          unlockedSkillsList.Add((ActiveSkill)Activator.CreateInstance(ProgressManager.Instance.ToClassType(data.Identifier)));
        }

        // Each location entry scans the locations from index 1 and marks every unowned one whose
        // custom unlock level newLevel has reached as claimable.
        if (data.Type == ProgressData.DataType.Location)
        {
          for (int j = 1; j < MetaLevelData.Count; j++)
          {
            MetaLocation location = MetaLevelData.Get(j);
            if (!rootScene.Player.OwnedLocationSet.Contains(location.ProgressDataIdentifier)
                && newLevel >= location.CustomUnlockLevel)
            {
              rootScene.Player.ClaimableCustomLocation.Add(location.ProgressDataIdentifier);
            }
          }
        }
      }

      if (lastLevel.DifficultyLevel > lastLevel.Player.HighestLevelPlayed)
      {
        lastLevel.Player.HighestLevelPlayed = lastLevel.DifficultyLevel;
      }

      // Challenges progress with every level up
      if (!isFlashBackCharacter &&
          rootScene.Player.Challenge.IsInitialized &&
          rootScene.Player.LevelStartLevel < rootScene.Player.Level)
      {
        // The challenge gets the new level and the number of levels gained, for example 3 levels
        // when going from 5 to 8. Flashback runs are excluded.
        rootScene.Player.Challenge.HandleLevelUp(rootScene.Player.Level,
          rootScene.Player.Level - rootScene.Player.LevelStartLevel);
      }

      rootScene.SaveAccountData = true;

      // Draws state 0, which is also where the rewards are paid out.
      UpdatePageContent();
    }

    /// <summary>
    /// Called when [close page].
    /// </summary>
    public override void Close()
    {
      base.Close();
      // The message effect is reset so that the next Open starts without the old message. Account
      // data is saved again on leaving.
      if (victorydefeatEffect != null)
      {
        victorydefeatEffect.Reset();
      }
      rootScene.SaveAccountData = true;
      PageHistory.Clear();
    }

    /// <summary>
    /// Draw the page to the screen.
    /// </summary>
    public override void Draw()
    {
      base.Draw();
      if (victorydefeatEffect != null)
      {
        // The victory or defeat message is drawn on top of the page content.
        victorydefeatEffect.UpdateAndRender();
      }
    }

    /// <summary>
    /// Updated the content of the page
    /// </summary>
    public override void UpdatePageContent()
    {
      base.UpdatePageContent();

      // Each redraw starts at the top, with overscrolling off, and the cards moving in.
      cardPanel.ScrollPosition = 0;
      cardPanel.UseOverscrolling = false;
      cardPanel.ForcePanelUpdate();
      cardPanel.StartCardAnimation(CardAnimationState.MoveIn);

      cardPanel.RemoveAllContent();

      BaseTile lastUnlockTile = null;

      //Move all available subpanel to cache
      TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
      // Tiles already on the panel go into a cache, and every tile below is requested from it by
      // type.
      tileCache.MoveFromScrollablePanel(cardPanel);

      // State 0 is drawn once per Open, because Button4Clicked only moves forward. It must stay
      // that way, since this branch adds gold, items, souls, experience and essences to the
      // player.
      switch(currentShowState)
      {
        //Show header and sariel
        case 0:
          subLabel.Text = Localization.Get("head_results_rewards");
          SarielTile sarielTile = tileCache.Get<SarielTile>();
          cardPanel.AddContent(sarielTile);
          SetActiveTile(sarielTile);

          // The Sariel tile's mood and title follow the result. A defeat also hides its details
          // button.
          if (LastLevel.LevelWon)
          {
            sarielTile.State = SarielTileState.Happy;
            sarielTile.Title = Localization.Get("tilehead_victory" + randomWonDefeatTextIdentifier);
          }
          else
          {
            sarielTile.State = SarielTileState.Sad;
            sarielTile.Title = Localization.Get("tilehead_defeat" + randomWonDefeatTextIdentifier);

            sarielTile.ShowDetailsButton = false;
          }

          // A Targas quest level adds a result card in its win or defeat layout.
          if (lastLevel.MetaLevel.LevelType == LevelType.TargasQuest)
          {
            ChallengeQuestResultTile challengeQuestResultTile = tileCache.Get<ChallengeQuestResultTile>();
            challengeQuestResultTile.AssignReferences();
            challengeQuestResultTile.TileLayout = LastLevel.LevelWon ? ChallengeQuestResultTile.QuestResultLayoutType.Win : ChallengeQuestResultTile.QuestResultLayoutType.Defeat;
            challengeQuestResultTile.ShowDetailsButton = false;
            challengeQuestResultTile.Refresh();
            cardPanel.AddContent(challengeQuestResultTile);
          }

          // Any survival result gets its own card, marked as a clan war result when the level was
          // a clan fight.
          if (survivalResult != null)
          {
            SocialChallengeHeroTile survivalResultTile = tileCache.Get<SocialChallengeHeroTile>();
            survivalResultTile.HeroName = Localization.Get("gamemode_survival");
            survivalResultTile.ShowResult = true;
            survivalResultTile.IsRewardPageResult = true;
            survivalResultTile.IsClanWarsResult = lastLevel.MetaLevel.IsClanFight;
            survivalResultTile.Score = survivalResult.Score;
            survivalResultTile.Seconds = survivalResult.Seconds;
            survivalResultTile.Refresh();
            cardPanel.AddContent(survivalResultTile);
          }
          
          this.earnedStatPackageManager.ClearStatPackages();

          rewardsNotEarned = true;

          buttonBar[0].Visible = false;

          // Campaign and daily quest rewards are only given on a win.
          if (lastLevel.LevelWon)
          {
            #region Campaign Reward
            if (levelRewards != null)
            {
              SecureLong goldReward = 0;
              SecureLong xpReward = 0;

              BonusGoldTile bgt;
              // Each campaign reward card is first tinted dark green on both materials. Its
              // default material is then tinted with the played level's color, so only the active
              // material stays dark green.
              Color levelColor = playedCampaignLevel.CampaignTileColor;

              string campaignRewardTitleText = Localization.Get("tilehead_campaign_reward");

              foreach (CampaignLevelReward item in levelRewards)
              {
                switch (item.RewardType)
                {
                  // Gold goes straight to the account and also through a scene stat package for
                  // the animated counter.
                  case CampaignLevelRewardType.Gold:
                  {
                    goldReward = item.GetReward<SecureLong>();
                    rootScene.AccountData.Gold += goldReward;

                    PlayerStatPackage pack = new PlayerStatPackage(PlayerStatPackageType.Gold, goldReward);
                    rootScene.AddPlayerStatPackage(pack);

                    bgt = tileCache.Get<BonusGoldTile>();
                    bgt.StatPackageGold = pack;
                    bgt.IsNoRewardingTile = false;
                    bgt.DefaultMaterial.BlendColor =
                      bgt.ActiveMaterial.BlendColor =
                        BaseTile.TileColor_DarkGreen ;
                    bgt.Title = campaignRewardTitleText;
                    bgt.DefaultMaterial.BlendColor = levelColor;
                    bgt.Refresh();
                    cardPanel.AddContent(bgt);
                  }
                    break;
                  case CampaignLevelRewardType.Item:
                  {
                    // TryAddItem is given the item, and the card is shown whether or not it was
                    // added.
                    var itemReward = item.GetReward<Item>();
                    rootScene.Player.TryAddItem(itemReward);

                    ItemTile itemTile = tileCache.Get<ItemTile>();
                    itemTile.Item = itemReward;
                    itemTile.ShowDetailsButton = true;
                    itemTile.DefaultMaterial.BlendColor =
                      itemTile.ActiveMaterial.BlendColor =
                        BaseTile.TileColor_DarkGreen ;

                    itemTile.Title = campaignRewardTitleText;
                    itemTile.DefaultMaterial.BlendColor = levelColor;
                    cardPanel.AddContent(itemTile);
                  }
                    break;
                  case CampaignLevelRewardType.Potion:
                  {
                    // Potions go straight onto the player, shown with the "PotionOne" picture.
                    int potionReward = item.GetReward<int>();
                    lastLevel.Player.Potions += potionReward;

                    BonusRewardTile brt = tileCache.Get<BonusRewardTile>();
                    brt.BonusValue = (SecureLong) potionReward;
                    brt.BonusPictureMaterialName = "PotionOne";
                    brt.DefaultMaterial.BlendColor = BaseTile.TileColor_DarkGreen ;

                    brt.Title = campaignRewardTitleText;
                    brt.DefaultMaterial.BlendColor = levelColor;
                    cardPanel.AddContent(brt);
                  }
                    break;
                  case CampaignLevelRewardType.Souls:
                  {
                    // Souls and experience rewards add a scene stat package and are also handed to
                    // TakeSouls or TakeExperience.
                    SecureLong soulReward = item.GetReward<SecureLong>();

                    PlayerStatPackage soulPack = new PlayerStatPackage(PlayerStatPackageType.Soul, soulReward);

                    rootScene.AddPlayerStatPackage(soulPack);
                    lastLevel.Player.TakeSouls(soulReward);

                    BonusRewardTile brt = tileCache.Get<BonusRewardTile>();
                    brt.BonusValue = soulReward;
                    brt.BonusPictureMaterialName = "ResultSouls";

                    brt.DefaultMaterial.BlendColor = BaseTile.TileColor_DarkGreen ;
                    brt.Title = campaignRewardTitleText;
                    brt.DefaultMaterial.BlendColor = levelColor;
                    cardPanel.AddContent(brt);
                  }
                    break;
                  case CampaignLevelRewardType.Xp:
                  {
                    xpReward = item.GetReward<SecureLong>();

                    PlayerStatPackage xpPack = new PlayerStatPackage(PlayerStatPackageType.Experience, xpReward);

                    rootScene.AddPlayerStatPackage(xpPack);
                    lastLevel.Player.TakeExperience(xpReward);

                    BonusRewardTile brt = tileCache.Get<BonusRewardTile>();
                    brt.BonusValue = xpReward;
                    brt.BonusPictureMaterialName = "ResultXP";

                    brt.DefaultMaterial.BlendColor = BaseTile.TileColor_DarkGreen ;
                    brt.Title = campaignRewardTitleText;
                    brt.DefaultMaterial.BlendColor = levelColor;
                    cardPanel.AddContent(brt);
                  }
                    break;
                  case CampaignLevelRewardType.Skin:
                  {
                    BaseSkin skin = item.GetReward<BaseSkin>();
                    // Skin and pet rewards store the reward's runtime type in the account's owned
                    // skin or pet set.
                    Program.RootScene.AccountData.OwnedSkinSet.Add(skin.GetType());

                    SkinTile skinTile = tileCache.Get<SkinTile>();
                    skinTile.Skin = skin;
                    skinTile.DefaultMaterial.BlendColor = BaseTile.TileColor_DarkGreen ;
                    skinTile.Title = campaignRewardTitleText;
                    skinTile.DefaultMaterial.BlendColor = levelColor;
                    cardPanel.AddContent(skinTile);
                  }
                    break;
                  case CampaignLevelRewardType.Pet:
                  {
                    var petSkin = item.GetReward<BaseSkin>();
                    Program.RootScene.AccountData.OwnedPetSet.Add(petSkin.GetType());

                    var skinTile = tileCache.Get<SkinTile>();
                    skinTile.Skin = petSkin;
                    skinTile.Title = campaignRewardTitleText;
                    skinTile.DefaultMaterial.BlendColor = levelColor;
                    cardPanel.AddContent(skinTile);
                  }
                    break;
                  case CampaignLevelRewardType.EssenceLight:
                  case CampaignLevelRewardType.EssenceFire:
                  case CampaignLevelRewardType.EssenceEarth:
                  case CampaignLevelRewardType.EssenceWater:
                  case CampaignLevelRewardType.EssenceAir:
                    // Essence indices follow the switch: 0 Light (the default), 1 Fire, 2 Earth, 3
                    // Water, 4 Air. For example, an EssenceWater reward of 3 adds 3 to
                    // Essences[3], and the card shows Water with 3.
                    EssenceType essenceType = EssenceType.Light;
                    switch (item.RewardType)
                    {
                      case CampaignLevelRewardType.EssenceFire:
                        essenceType = EssenceType.Fire;
                        lastLevel.Player.Essences[1] += item.GetReward<int>();
                        break;
                      case CampaignLevelRewardType.EssenceEarth:
                        essenceType = EssenceType.Earth;
                        lastLevel.Player.Essences[2] += item.GetReward<int>();
                        break;
                      case CampaignLevelRewardType.EssenceWater:
                        essenceType = EssenceType.Water;
                        lastLevel.Player.Essences[3] += item.GetReward<int>();
                        break;
                      case CampaignLevelRewardType.EssenceAir:
                        essenceType = EssenceType.Air;
                        lastLevel.Player.Essences[4] += item.GetReward<int>();
                        break;
                      default:
                        lastLevel.Player.Essences[0] += item.GetReward<int>();
                        break;
                    }

                    EssenceTile essenceTile = tileCache.Get<EssenceTile>();
                    essenceTile.Type = essenceType;
                    essenceTile.CraftingCost = 0;
                    essenceTile.RewardAmount = item.GetReward<int>();
                    essenceTile.ShowDetailsButton = false;
                    essenceTile.TileLayout = EssenceTile.LayoutType.Reward;

                    essenceTile.Refresh();

                    essenceTile.DefaultMaterial.BlendColor = levelColor;
                    essenceTile.Title = campaignRewardTitleText;
                    cardPanel.AddContent(essenceTile);
                    break;
                  case CampaignLevelRewardType.MysteryChest:
                    // A mystery chest sets the free chest count to 1 and adds no card.
                    lastLevel.Player.FreeChestCount = 1;
                    break;
                }
              }
            }

            
            if (dailyQuestRewardType != DailyQuestRewardType.Undefined)
            {
              // A completed daily quest always gives one free chest, plus gold or an item
              // depending on its reward type.
              rootScene.Player.DailyQuests.GiveFreeChests(1);

              switch (dailyQuestRewardType)
              {
                case DailyQuestRewardType.Gold:

                  SecureLong quest_reward = rootScene.Player.DailyQuests.GoldReward;
                  rootScene.AccountData.Gold += quest_reward;

                  PlayerStatPackage pack = new PlayerStatPackage(PlayerStatPackageType.Gold, quest_reward);
                  rootScene.AddPlayerStatPackage(pack);

                  BonusGoldTile bgt = tileCache.Get<BonusGoldTile>();
                  bgt.StatPackageGold = pack;
                  bgt.IsNoRewardingTile = false;
                  bgt.DefaultMaterial.BlendColor = BaseTile.TileColor_Gold;
                  bgt.ActiveMaterial.BlendColor = BaseTile.TileColor_Gold;
                  bgt.IsDailyQuestReward = true;
                  bgt.IsNextDayReward = false;
                  bgt.Refresh();
                  cardPanel.AddContent(bgt);
                  break;
                case DailyQuestRewardType.EpicItem:
                case DailyQuestRewardType.Item:
                  Item itemReward = rootScene.Player.DailyQuests.ItemReward;
                  rootScene.Player.TryAddItem(itemReward);

                  ItemTile itemTile = tileCache.Get<ItemTile>();
                  // Epic and normal items take the same path; only an EpicItem card is marked
                  // mythical.
                  itemTile.IsMythical = dailyQuestRewardType == DailyQuestRewardType.EpicItem;
                  itemTile.Item = itemReward;
                  itemTile.ShowDetailsButton = true;

                  cardPanel.AddContent(itemTile);
                  break;
              }
            }
            #endregion
          }

          // The base reward card is skipped for flashback runs. Base experience and souls are
          // given here on both win and loss, and only the souls are passed to TakeSouls.
          if (!isFlashBackCharacter)
          {
            LevelRewardTile staticRewardTile = tileCache.Get<LevelRewardTile>();

            staticRewardTile.RewardDifficulty = lastLevel.MetaLevel.Difficulty;
            staticRewardTile.PlayTime = lastLevel.Playtime;

            staticRewardTile.Style = LevelRewardTile.RewardStyleType.Defeat;

            staticRewardTile.IsGoldMember = rootScene.AccountData.Premium;

            // This card becomes the final active tile and scroll target at the end of
            // UpdatePageContent.
            lastUnlockTile = staticRewardTile;

            PlayerStatPackage pack = new PlayerStatPackage(PlayerStatPackageType.Experience, earnedXP);
            earnedStatPackageManager.AddPlayerStatPackage(pack);
            staticRewardTile.StatPackXP = pack;

            PlayerStatPackage packSoul = new PlayerStatPackage(PlayerStatPackageType.Soul, earnedSouls);
            rootScene.AddPlayerStatPackage(packSoul);
            lastLevel.Player.TakeSouls(earnedSouls);
            staticRewardTile.StatPackBaseSouls = packSoul;

            // On a win, both bonusXP and winBonusXP are given as experience. Without a custom
            // bonus they are equal, so 200 earned experience adds 100 and 100.
            if (lastLevel.LevelWon)
            {
              staticRewardTile.Style = LevelRewardTile.RewardStyleType.Win;

              PlayerStatPackage winBonusPack = new PlayerStatPackage(PlayerStatPackageType.Experience, bonusXP);
              PlayerStatPackage packWinBonus = new PlayerStatPackage(PlayerStatPackageType.Experience, winBonusXP);
              earnedStatPackageManager.AddPlayerStatPackage(winBonusPack);
              earnedStatPackageManager.AddPlayerStatPackage(packWinBonus);
              lastLevel.Player.TakeExperience(bonusXP);
              lastLevel.Player.TakeExperience(winBonusXP);

              // The card's experience total grows by bonusXP when the custom choice is not Xp, and
              // by winBonusXP when it is.
              if (rootScene.Player.CustomBonusSelectionType != RewardType.Xp)
              {
                staticRewardTile.StatPackXP.Total += winBonusPack.Total;
              }
              else
              {
                staticRewardTile.StatPackXP.Total += packWinBonus.Total;
              }

              // Bonus souls are always given. The card's difficulty bonus line shows the
              // experience pack for the Xp choice and the soul pack otherwise.
              PlayerStatPackage bonusPack = new PlayerStatPackage(PlayerStatPackageType.Soul, bonusSouls);
              rootScene.AddPlayerStatPackage(bonusPack);
              lastLevel.Player.TakeSouls(bonusSouls);
              staticRewardTile.StatPackDifficultyBonus = rootScene.Player.CustomBonusSelectionType ==
                                                         RewardType.Xp
                ? winBonusPack
                : bonusPack;

              // The premium pack is always shown on the card, but its souls are only taken by
              // premium accounts.
              PlayerStatPackage goldMemberPack = new PlayerStatPackage(PlayerStatPackageType.Soul, goldMemberSouls);
              rootScene.AddPlayerStatPackage(goldMemberPack);
              staticRewardTile.StatPackGoldmemberSouls = goldMemberPack;
              if (rootScene.AccountData.Premium)
              {
                lastLevel.Player.TakeSouls(goldMemberSouls);
              }

              // Set after all experience of this run is given, so it reflects the level reached.
              lastLevel.Player.LeveledUp = lastLevel.Player.LevelStartLevel < lastLevel.Player.Level;

              //Give it to the player
              foreach (Item item in lastLevel.Player.LevelItemRewards)
              {
                // Items found during the level get the current local time as purchase time. The
                // list is cleared afterwards, so they are given once.
                item.TimeOfPurchase = DateTime.Now;
                rootScene.Player.TryAddItem(item);
                ItemTile itemTile = tileCache.Get<ItemTile>();
                itemTile.Item = item;
                itemTile.ShowDetailsButton = true;
                itemTile.DefaultMaterial.BlendColor =
                  itemTile.ActiveMaterial.BlendColor =
                    BaseTile.TileColor_DarkGreen ;
                cardPanel.AddContent(itemTile);
              }
              lastLevel.Player.LevelItemRewards.Clear();

              //Gold
              if (!isFlashBackCharacter && lastLevel.Player.LevelGold > 0)
              {
                // Gold picked up in the level goes to the account when above zero. Its counter
                // package goes to this page's own manager.
                BonusGoldTile bgt = tileCache.Get<BonusGoldTile>();
                SecureLong levelGold = lastLevel.Player.LevelGold;
                rootScene.AccountData.Gold += levelGold;

                PlayerStatPackage goldPack = new PlayerStatPackage(PlayerStatPackageType.Gold, levelGold);
                earnedStatPackageManager.AddPlayerStatPackage(goldPack);

                bgt.StatPackageGold = goldPack;
                bgt.IsNoRewardingTile = false;
                bgt.DefaultMaterial.BlendColor =
                bgt.ActiveMaterial.BlendColor =
                  BaseTile.TileColor_Gold;
                bgt.Refresh();
                cardPanel.AddContent(bgt);
              }

              // On a win the base card is refreshed and placed after the gold card.
              staticRewardTile.Refresh();
              cardPanel.AddContent(staticRewardTile);

              EssenceEarnTile essenceRewardTile = tileCache.Get<EssenceEarnTile>();
              essenceRewardTile.EarnedEssences = this.levelEssences;
              essenceRewardTile.Refresh();
              // TakeEssence runs after the card received the copy from Open.
              lastLevel.Player.TakeEssence();
              cardPanel.AddContent(essenceRewardTile);
            }
            else
            {
              #region Lost level -> extra rewards tiles
              //Show some rewards tiles to player
              HintTile sarielHintTile = tileCache.Get<HintTile>();
              sarielHintTile.SarielsHintText =
                Localization.Get("tilecontent_sariel_result_defeat" + randomWonDefeatTextIdentifier);
              sarielHintTile.ShowDetailsButton = false;
              cardPanel.AddContent(sarielHintTile);

              // After the menu tutorial, a defeat also shows a selectable Targas hint card. Making
              // it active shows the Daily button in ActiveTileChanged, but the base reward card
              // set at the end of this method becomes the final active tile.
              if (lastLevel.Player.TutorialState == MenuTutorialState.Finished)
              {
                HintTile targaHintTile = tileCache.Get<HintTile>();
                targaHintTile.Title = Localization.Get("tilehead_sariel_play_hearts");
                
                targaHintTile.SarielMaterial.Name = "DailyQuestAdvertise";

                int random = RandomHelper.RandomInt(4) + 1;
                targaHintTile.SarielsHintText = Localization.Get("tilecontent_targas_play_quest_hearts");
                targaHintTile.SarielsPopupHeaderText = Localization.Get("popuphead_play_random_hearts");
                targaHintTile.SarielsPopupLongText = Localization.Get("popuptext_play_random_hearts");

                targaHintTile.IsTargas = true;
                targaHintTile.Selectable = true;
                cardPanel.AddContent(targaHintTile);

                staticRewardTile.Refresh();
                cardPanel.AddContent(staticRewardTile);

                SetActiveTile(targaHintTile);
              }
              else
              {
                staticRewardTile.Refresh();
                cardPanel.AddContent(staticRewardTile);
              }
              #endregion
            }

          }
          // Either the level rose since Open or the player was marked as leveled up; state 1 and
          // Button4Clicked both depend on this.
          leveledUp = lastPlayerLevel < rootScene.Player.Level || lastLevel.Player.LeveledUp;

          // A Targas quest advances its challenge on a win and concludes it as failed on a loss.
          if (lastLevel.MetaLevel.LevelType == LevelType.TargasQuest)
          {
            if (lastLevel.LevelWon)
            {
              rootScene.Player.Challenge.UpdateChallenge(rootScene.Player);
            }
            else
            {
              rootScene.Player.Challenge.Conclude(rootScene.Player, false);
            }

          }

          break;

        //Show unlocks
        case 1:
          // State 1 starts with a hint card, followed by a level-up card when leveledUp is set.
          // The hint card is the scroll target without a level-up, and the level-up card is the
          // target with one.
          subLabel.Text = Localization.Get("head_results_unlocks");

          HintTile unlockedTilesHintTile = tileCache.Get<HintTile>();
          unlockedTilesHintTile.SarielsHintText = Localization.Get("tilecontent_sariel_result_unlocks");
          unlockedTilesHintTile.ShowDetailsButton = false;

          if (!leveledUp)
          {
            lastUnlockTile = unlockedTilesHintTile;
          }

          cardPanel.AddContent(unlockedTilesHintTile);

          buttonBar[0].Visible = false;
          
          if (leveledUp)
          {
            LevelUpTile levelUpTile = tileCache.Get<LevelUpTile>();
            levelUpTile.ShowDetailsButton = false;

            if (lastUnlockTile == null)
            {
              lastUnlockTile = levelUpTile;
            }

            cardPanel.AddContent(levelUpTile);
          }

          if (lastLevel.MetaLevel.LevelType == LevelType.Campaign)
          {
            // Campaign chapters below 4 tease the Veteran skin, and chapter 4 teases the bat pet.
            // Each teaser appears only while the account does not own it and is shown locked, with
            // the difficulty passed as its special reward condition.
            if (lastLevel.CampaignLevelMetaInfo.ChapterId < 4 && !rootScene.AccountData.OwnedSkinSet.Contains(typeof(VeteranSkin)))
            {
              UnlockTile unlockChapter1SkinTile = tileCache.Get<UnlockTile>();
              unlockChapter1SkinTile.Selectable = true;
              unlockChapter1SkinTile.ShowDetailsButton = false;
              unlockChapter1SkinTile.Title = Localization.Get("skin9");
              unlockChapter1SkinTile.UnlockPicture = "HeroVeteran";
              unlockChapter1SkinTile.IsNextUnlock = false;
              unlockChapter1SkinTile.IsLocked = true;
              unlockChapter1SkinTile.SetCampaignRewardSpecial(rootScene.Player.LastSolvedCampaignLevel.LevelId, difficulty: DifficultyType.VeryHard);
              unlockChapter1SkinTile.DefaultMaterial.BlendColor = BaseTile.TileColor_Brown;
              cardPanel.AddContent(unlockChapter1SkinTile);
            }

            if (lastLevel.CampaignLevelMetaInfo.ChapterId == 4 && !rootScene.AccountData.OwnedPetSet.Contains(typeof(BabyBatPetSkin)))
            {
              UnlockTile unlockChapter4SkinTile = tileCache.Get<UnlockTile>();
              unlockChapter4SkinTile.Selectable = true;
              unlockChapter4SkinTile.ShowDetailsButton = false;
              unlockChapter4SkinTile.Title = Localization.Get("pet9");
              unlockChapter4SkinTile.UnlockPicture = "PetBat";
              unlockChapter4SkinTile.IsNextUnlock = false;
              unlockChapter4SkinTile.IsLocked = true;
              unlockChapter4SkinTile.SetCampaignRewardSpecial(rootScene.Player.LastSolvedCampaignLevel.LevelId, difficulty: DifficultyType.Insane);
              unlockChapter4SkinTile.DefaultMaterial.BlendColor = BaseTile.TileColor_Brown;
              cardPanel.AddContent(unlockChapter4SkinTile);
            }
          }

          UnlockTile unlockableTile;

          unlockableTile = null;

          // Enemy cards come from Open's list. They are selectable while the player's level is at
          // most the enemy's required level.
          if (unlockEnemiesList.Count > 0)
          {
            foreach (ProgressData item in unlockEnemiesList)
            {
              UnlockTile uht = tileCache.Get<UnlockTile>();
              uht.IsPossibleEnemy = true;
              uht.Selectable = lastLevel.Player.Level <= item.RequiredLevel;
              uht.ShowDetailsButton = uht.Selectable;
              uht.ProgressData = item;
              cardPanel.AddContent(uht);

              if (unlockableTile == null)
              {
                unlockableTile = uht;
              }
            }
          }

          // Without a level-up, the search starts one level above the current level. With a
          // level-up, it starts at the current level.
          int levelToShow = leveledUp ? lastLevel.Player.Level : lastLevel.Player.Level + 1;

          // Searches levels below 50 for shown non-enemy unlocks that require exactly that level.
          // It stops after the first level other than the player's own that has any. For example,
          // at level 7 without a level-up, nothing at 8 and two entries at 9 shows both and stops.
          for (int i = levelToShow; i < 50; i++)
          {
            int count = 0;
            for (int j = 0; j < ProgressManager.Instance.Count; j++)
            {
              ProgressData data = ProgressManager.Instance.GetProgressData(j);

              if (data==null || !data.Show || data.RequiredLevel != i ||
                  data.Type == ProgressData.DataType.Enemy)
              {
                continue;
              }

              UnlockTile uht = tileCache.Get<UnlockTile>();
              // Unlock cards are selectable once the player's level reaches their required level.
              uht.Selectable = lastLevel.Player.Level >= data.RequiredLevel;
              uht.ShowDetailsButton = uht.Selectable;                
              uht.ProgressData = data;
              cardPanel.AddContent(uht);
              count++;

              if (unlockableTile == null)
              {
                unlockableTile = uht;
              }
            }

            if (count > 0 && i != lastLevel.Player.Level)
            {
              break;
            }
          }

          // The first enemy or unlock card is made active. The scroll target set below runs later
          // and wins when present.
          if (unlockableTile != null)
          {
            SetActiveTile(unlockableTile);
          }

          break;
      }
      
      // Runs after each case's own SetActiveTile calls, so when set it decides the final active
      // tile and the scroll position.
      if (lastUnlockTile != null)
      {
        SetActiveTile(lastUnlockTile);
        
        ScrollToActiveTile();

      }
    }

    /// <summary>
    /// Animate the element
    /// </summary>
    protected override void Tick()
    {
      base.Tick();

      // The step is capped at 0.1 seconds, so a long frame cannot jump the one-second delay.
      float delta = MathHelper.Min(Time.Delta, 0.1f);

      sceneOpenTime += delta;
      // Once a second has passed, the result sound, the effect setup and its headline run once.
      // The effect must have been created in InitializeCustomElements.
      if (sceneOpenTime >= 1.0f && !messageShown)
      {
        messageShown = true;

        if (lastLevel.LevelWon)
        {
          Sound.Play(VictorySoundName);

          StandardEffects.SetupMenuVictoryEffect(victorydefeatEffect);
          victorydefeatEffect.MessageText = Localization.Get("head_victory");
        }
        else
        {
          Sound.Play(DefeatSoundName);

          StandardEffects.SetupMenuDefeatEffect(victorydefeatEffect);
          victorydefeatEffect.MessageText = Localization.Get("head_defeat");
        }

        victorydefeatEffect.Activate();
      }

      // Advances the counters of this page's own stat packages.
      if (earnedStatPackageManager != null)
      {
        earnedStatPackageManager.Tick();
      }

    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="sender"></param>
    protected override void Button1Clicked(BaseControl sender)
    {
      base.Button1Clicked(sender);

      // Button 0's action was set in ActiveTileChanged for the active tile.
      switch (buttonBar[0].ActionState)
      {
        case ActionButtonState.Goldmember:
          // Gold member and quest actions leave through a sync popup without an interstitial. The
          // default goes to Sariel's offer and allows one.
          CloseWithSyncDelegate(typeof(GoldPage), typeof(GoldPacksPage), true);
          break;
        case ActionButtonState.Equip:
          buttonBar[0].Visible = false;

          // Equip works on the active item or skill card and stays on this page.
          ItemTile tile = activeTile as ItemTile;
          if (tile != null)
          {
            tile.Equip();
            tile.Refresh();
            return;
          }
          SkillTile skillTile = activeTile as SkillTile;
          if (skillTile != null)
          {
            // do not eat the skill point through the "equip" action - the player already owns the skill
            // just place it on the skill bar
            if(rootScene.Player.OwnedSkillSet.Contains(skillTile.ActiveSkill.GetType()))
            {
              skillTile.ClaimForFree();
            }
            else
            {
              skillTile.EquipSkill();
            }
            skillTile.Refresh();
            return;
          }
          break;
        case ActionButtonState.Targas:
          rootScene.SaveAccountData = true;
          CloseWithSyncDelegate(typeof(PlayPage), typeof(PlayQuestsPage), true);
          break;
        case ActionButtonState.Daily:
          rootScene.SaveAccountData = true;
          CloseWithSyncDelegate(typeof(PlayPage), typeof(PlayDailyQuestPage), true);
          break;
        // Saves the account, then leaves for Sariel's offer page.
        default:
          rootScene.SaveAccountData = true;
          CloseWithSyncDelegate(typeof(SarielsShopPage), typeof(SarielsOfferPage), false);
          break;
      }
    }

    protected override void Button4Clicked(BaseControl sender)
    {
      base.Button4Clicked(sender);
      // Advances to the next state and closes when it is past the unlock state or the run was a
      // flashback. It also closes at state 1 when there was no level-up and no enemy was unlocked.
      // For example, a run without a level-up and without new enemies closes after the first
      // click.
      currentShowState++;

      if (currentShowState >= 2 ||
          isFlashBackCharacter ||
          (!leveledUp &&
           unlockEnemiesList.Count == 0 &&
           currentShowState >= 1))
      {
        rootScene.SaveAccountData = true;
        // A finished tutorial leaves through the sync popup. Otherwise the page switches directly,
        // with no sync.
        if (rootScene.Player.TutorialState == MenuTutorialState.Finished)
        {
          CloseWithSyncDelegate(typeof(SarielsShopPage), typeof(SarielsOfferPage), false);
        }
        else
        {
          SwitchTab(typeof(SarielsShopPage), typeof(SarielsOfferPage));
        }
      }
      else
      {
        // Otherwise the cards move out, and CardAnimationFinished then draws the new state.
        cardPanel.StartCardAnimation(CardAnimationState.MoveOut);
      }
    }

    /// <summary>
    /// Initialize elements which use another content object
    /// </summary>
    public override void InitializeCustomElements()
    {
      base.InitializeCustomElements();

      // Created and loaded only once and kept across page openings. Tick and GetPreloadData rely
      // on it existing.
      if (victorydefeatEffect == null)
      {
        victorydefeatEffect = new IngameMessageEffect();
        victorydefeatEffect.LoadResources();
      }
    }

    /// <summary>
    /// Called when the card animation has finished.
    /// </summary>
    /// <param name="prevState">The previous animation state.</param>
    protected override void CardAnimationFinished(CardAnimationState prevState)
    {
      // Finishing the move-out redraws the page for the new state. Any other finished animation
      // unlocks scrolling.
      if (prevState == CardAnimationState.MoveOut)
      {
        UpdatePageContent();
      }
      else
      {
        cardPanel.LockScrolling = false;
      }

      base.CardAnimationFinished(prevState);
    }

    /// <summary>
    /// Gets the preload data of the element.
    /// </summary>
    /// <param name="data">The collect instance.</param>
    public override void GetPreloadData(BasePreloadData data)
    {
      base.GetPreloadData(data);

      // Registers every result sound so none loads during the animation.
      data.AddSound(PickupSoundName);
      data.AddSound(ResultCountSoundName);
      data.AddSound(VictorySoundName);
      data.AddSound(DefeatSoundName);
      data.AddSound(LootSoundName);
      data.AddSound(LevelUpSoundName);
      data.AddSound(UnlockedTileSoundName);

      // The data passed in must be a PreloadData, or this cast throws.
      victorydefeatEffect.GetPreloadData((PreloadData)data);
    }

    protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
    {
      base.ActiveTileChanged(active, wasActive, changedOnAdding);

      // All four buttons start hidden for each new active tile. Button 3 then becomes Continue,
      // and button 0 depends on the tile type.
      buttonBar[0].Visible = false;
      buttonBar[1].Visible = false;
      buttonBar[2].Visible = false;
      buttonBar[3].Visible = false;

      // Controls that are not tiles leave all buttons hidden.
      if (!(active is BaseTile))
      {
        return;
      }

      active.Active = true;

      rootScene.SetupButton(buttonBar[3], ActionButtonState.Continue, buy: true);
      buttonBar[3].SetPresetMaterials();
      
      if (active is BonusTile)
      {
        BonusTile tile = active as BonusTile;

        // Premium accounts see Free on an available bonus. Other accounts see Continue plus a
        // Goldmember offer on button 0.
        if (rootScene.AccountData.Premium)
        {
          if (tile.isBonusAvailable())
          {
            rootScene.SetupButton(buttonBar[3], ActionButtonState.Free, buy: true);
            buttonBar[3].SetPresetMaterials();
          }
        }
        else
        {
          rootScene.SetupButton(buttonBar[3], ActionButtonState.Continue, buy: true);
          buttonBar[3].SetPresetMaterials();
          rootScene.SetupButton(buttonBar[0], ActionButtonState.Goldmember, buy: false);
        }
      }
      else if (activeTile is ItemTile)
      {
        // An item still in the inventory can be equipped. Button 0 is hidden when the item already
        // fills its equipment slot.
        Item item = ((ItemTile) activeTile).Item;

        if (rootScene.Player.Inventory.ItemList.Contains(item))
        {
          rootScene.SetupButton(buttonBar[0], ActionButtonState.Equip, buy: true);
        }
        else if (rootScene.Player.Items[(int)item.Type] == item)
        {
          buttonBar[0].Visible = false;
        }
      }
      else if (activeTile is SkillTile)
      {
        SkillTile skillTile = activeTile as SkillTile;
        // The skill in the same slot type is compared with the card's skill, and button 0 is
        // hidden when they are the same object.
        ActiveSkill player = rootScene.Player.SkillSystem.Skills[(int)skillTile.ActiveSkill.Type];

        bool equippedSkill = player == skillTile.ActiveSkill;
        if (equippedSkill)
        {
          buttonBar[0].Visible = false;
        }
        else
        {
          rootScene.SetupButton(buttonBar[0], ActionButtonState.Equip, buy: true);
        } 

      }
      else if (activeTile is HintTile)
      {
        // Hint cards offer the daily quests only after a defeat and once the menu tutorial is
        // finished.
        rootScene.SetupButton(buttonBar[0], ActionButtonState.Daily, buy: false);
        buttonBar[0].Visible = !lastLevel.LevelWon && (rootScene.Player.TutorialState == MenuTutorialState.Finished);
      }
      else if (activeTile is LevelRewardTile)
      {
        // Non-premium players get the Goldmember offer, labeled as recovery, on the base reward
        // card.
        if (!rootScene.AccountData.Premium)
        {
          rootScene.SetupButton(buttonBar[0], ActionButtonState.Goldmember, buy: false);
          buttonBar[0].ButtonLabel.Text = Localization.Get("button_recovery_goldmember");
        }
      }

      // The gamepad context is refreshed after the visible buttons change.
      Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
    }

    private void CloseWithSyncDelegate(Type mainPageType, Type subPageType, bool ignoreInterstitials)
    {
      // Achievements are checked before leaving, whether or not the player is online.
      AchievementManager.CheckPlayerRewards(rootScene.Player);
      // Online, the page switch waits for the sync popup to close. The close delegate clears
      // itself first, so it runs once per popup.
      if(NetworkHelper.IsOnline())
      {
        SyncPopup popup = rootScene.GetUIInstance<SyncPopup>();
        popup.FailedSyncDelegate = null;
        popup.SuccessSyncDelegate = null;
        popup.CloseDelegate = (BasePopupScene a) =>
        {
          popup.CloseDelegate = null;
          // Unless ignoreInterstitials is set, a shown interstitial replaces the page switch here.
          if (ignoreInterstitials || !rootScene.InterstitialManager.ShowDefinedInterstitial())
          {
            SwitchTab(mainPageType, subPageType);
          }
        };
        rootScene.OpenPopupScene(popup);
      }
      else if (ignoreInterstitials || !rootScene.InterstitialManager.ShowDefinedInterstitial())
      {
        // Offline, the same interstitial rule applies right away, without syncing.
        SwitchTab(mainPageType, subPageType);
      }
    }

    /// <summary>
    /// Goes on to the page, or after a hero's try-out that closed a popup back to the heroes page,
    /// which opens the popup again.
    /// </summary>
    private void SwitchTab(Type mainPageType, Type subPageType)
    {
      // ShapeManager's flag takes precedence over the requested pages.
      if (ShapeManager.Instance.ReturnToPopupAfterTutorial)
      {
        rootScene.SwitchTab(typeof(ShapesMainPage), typeof(ShapesPage));
      }
      else
      {
        rootScene.SwitchTab(mainPageType, subPageType);
      }
    }

    /// <summary>
    /// Random quantity to win / loose % 
    /// </summary>
    private static readonly float[] RandomValues = { 30, 25, 10, 0, 10, 25, 0 };
  }
}
