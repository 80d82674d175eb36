using System;
using System.Xml.Serialization;
using Delta.UserInterface.Base;
using Delta.UserInterface.Scenes;
using Delta.UserInterface.Materials;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Campaign;
using Soulcraft.Campaign.Challenges;
using Soulcraft.Level;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Skins;
using Soulcraft.Entities.Units.Skins.PlayerSkins;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Scenes.Popups;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.Progress;
using RandomHelper = Soulcraft.Helpers.RandomHelper;

namespace Soulcraft.UI.Tiles
{
  [HideFromEditor]
  [UICache()]
  public class CampaignTile : PlayTile
  {
    private const float MaximumHeadScale = 1.0f;
    private const float MinimumHeadScale = 0.7f;
    private const float StartingHeadScale = 0.85f;
    
    private bool showHead=true;
    private BasePopupScene infoDetailPopup;
    
    private Button infoButton;
    
    private Panel fallbackRewardPanel;
    private Label fallbackRewardLabel;
    private Label andLabel;
    private Panel soulIconPanel;
    private Panel xpIconPanel;
    
    private Panel rewardPanel;
    private Panel rewardIconPanel;
    private Label rewardLabel;
    
    private Panel questStatusPanel;
    
    private Material stateSolvedMaterial;
    
    private Panel pathPanel;
    private Panel headPanel;

    private Material backgroundMaterial;

    private ProgressData progressData;

    private float wobbleScale;
    private bool scaleUp;

    public CampaignLevel CampaignLevel
    {
      get
      {
        return this.campaignLevel;
      }
      set
      {
        this.campaignLevel = value;
          if (this.campaignLevel != null) {
            LocationId = MetaLevelData.GetLocationId(campaignLevel.LocationProgressDataIdentifier);
            LevelId = campaignLevel.GameMode;
            DifficultyLevel = campaignLevel.BaseEnemyLevel;
        }
      }
    }
    
    public CampaignLevelState LevelState
    {
      get
      {
        if (this.campaignLevel != null)
          return this.campaignLevel.State;
        return CampaignLevelState.Undefined;
      }
    }
    
    public bool ShowPath
    {
      get;
      set;
    }
    
    public bool ShowHead
    {
      get
      {
        return this.showHead;
      }
      set
      {
          this.wobbleScale = StartingHeadScale;
          this.scaleUp = true;
        this.showHead = value;
      }
    }

    private Material BackgroundMaterial
    {
      get
      {
        string backgroundMaterialName = "";
          if (this.campaignLevel != null)
          {
              if (this.campaignLevel.TilePaperId != 0)
              {
                  backgroundMaterialName = "TilePaper" + this.campaignLevel.TilePaperId.ToString();
              }
              else
              {
                  int index = RandomHelper.RandomInt(5) + 1;
                  backgroundMaterialName = "TilePaper" + index.ToString();
              }
          }

        if (this.backgroundMaterial == null) {
          this.backgroundMaterial = new Material(backgroundMaterialName);
          }
        else
          this.backgroundMaterial.Name = backgroundMaterialName;
        return this.backgroundMaterial;
      }
      set
      {
        this.backgroundMaterial = value;
      }
    }
    
    public static readonly Color TileColor_ChapterLocked = new Color(191F / 255F, 207F / 255F, 226F / 255F, 1F);
    
    public static readonly Color TileColor_Flashback = new Color(110F / 255F, 212F / 255F, 1F, 1F);
    
    public static readonly Color TileColor_ChapterOneSolved = new Color(122F / 255F, 98F / 255F, 66F / 255F, 1F);
    public static readonly Color TileColor_ChapterOneCurrent = new Color(1F, 196F / 255F, 119F / 255F, 1F);
    
    public static readonly Color TileColor_ChapterTwoSolved = new Color(119F / 255F, 75F / 255F, 53F / 255F, 1F);
    public static readonly Color TileColor_ChapterTwoCurrent = new Color(1F, 152F / 255F, 102F / 255F, 1F);
    
    public static readonly Color TileColor_ChapterThreeSolved = new Color(152F / 255F, 81F / 255F, 77F / 255F, 1F);
    public static readonly Color TileColor_ChapterThreeCurrent = new Color(1F, 137F / 255F, 131F / 255F, 1F);
    
    public static readonly Color TileColor_ChapterFourSolved = new Color(152F / 255F, 77F / 255F, 130F / 255F, 1F);
    public static readonly Color TileColor_ChapterFourCurrent = new Color(235F / 255F, 147F / 255F, 210F / 255F, 1F);
    
    public readonly Size relativeHorizontal = new Size(1f, 0.06622f);
    public readonly Size relativeVertical = new Size(0.14652f, 0.86754f);

    public CampaignTile() : this(false) {
    }
    
    public CampaignTile(bool constructFromContent) : base(constructFromContent) 
    {
      this.contentName = "CampaignTile";
      
      this.ShowPath = true;
      this.ShowHead = true;
      
      this.LevelType = LevelType.Campaign;
      
      this.tileGlowBottom = new Material("TilePaperGlowBottom");
      this.tileGlowLeft = new Material("TilePaperGlowLeft");
      this.tileGlowRight = new Material("TilePaperGlowRight");
      this.tileGlowTop = new Material("TilePaperGlowTop");
    }

    public override void AssignReferences()
    {
      base.AssignReferences();
      
        this.detailsButton = this.GetChild<Button>("StoryDetails");
        if (this.detailsButton != null) {
            this.detailsButton.KeepFocus = false;

            this.detailsButton.RemoveAllEventHandlers();
            this.detailsButton.Released += OnOpenDetailsPopup;
            this.detailsButton.Visible = true;
        }
      
        this.infoButton = this.GetChild<Button>("UnlockDetails");
        if (this.infoButton != null) {
            this.infoButton.Visible = false;
        }
      
        this.rewardPanel = this.GetChild<Panel>("RewardPanel");
        this.rewardIconPanel = this.GetChild<Panel>("RewardIcon");
        this.rewardLabel = this.GetChild<Label>("RewardLabel");
      
        this.fallbackRewardPanel = this.GetChild<Panel>("PricePanel");
        if (this.fallbackRewardPanel != null) {
            this.fallbackRewardPanel.Visible = false;
        }
      
        this.fallbackRewardLabel = this.GetChild<Label>("SoulPrice");
        this.andLabel = this.GetChild<Label>("AndLabel");
        if (this.andLabel != null) {
            this.andLabel.Visible = false;
        }

        this.soulIconPanel = this.GetChild<Panel>("SoulIcon");
        this.xpIconPanel = this.GetChild<Panel>("XPIcon");
        if (this.xpIconPanel != null) {
            this.xpIconPanel.Visible = false;
        }
      
        this.questStatusPanel = this.GetChild<Panel>("WinPanel");
 
        this.pathPanel = this.GetChild<Panel>("PathPanel");
        this.headPanel = this.GetChild<Panel>("HeadPanel");

        this.stateSolvedMaterial = new Material("GoldClaimed");
    }

    public override void InitializeCustomElements()
    {
      base.InitializeCustomElements();
      
      this.detailsPopup = this.rootScene.GetUIInstance<CampaignPopup>();
      this.infoDetailPopup = this.rootScene.GetUIInstance<SarielsHintPopup>();
    }
    
    public override void Refresh()
    {
      base.Refresh();

      this.questStatusPanel.Visible = false;
      this.headPanel.Visible = false;
      
      if (this.campaignLevel != null) {
        if (!this.campaignLevel.Name.Equals("")) {
            this.Title = Localization.Get(this.campaignLevel.Name);    
        }

        if (this.gameModePicturePanel != null) {
            this.gameModePicturePanel.DefaultMaterial.Name = this.campaignLevel.GameModeIconName;
        }
        if (this.locationPicturePanel != null && this.campaignLevel.MetaInfo.CampaignId == 1 && this.campaignLevel.MetaInfo.ChapterId == 1 && this.campaignLevel.LevelId == 4) {
            this.locationPicturePanel.DefaultMaterial.Name = "Boss05";
        }
        
		int[] levelLookUpTable = UnitHelper.LevelToDifficultyTable[rootScene.Player.Level - 1];
        campaignLevel.MetaLevel.Difficulty = DifficultyType.Easy;
        
        for (int i = 0; i < levelLookUpTable.Length; ++i)
        {
            if(levelLookUpTable[i] != -1 && campaignLevel.MetaLevel.DifficultyLevel >= levelLookUpTable[i])
                campaignLevel.MetaLevel.Difficulty = (DifficultyType)i;    
        }
        Difficulty = campaignLevel.MetaLevel.Difficulty;
        
        this.rewardPanel.Visible = (campaignLevel.State == CampaignLevelState.Locked || campaignLevel.State == CampaignLevelState.Open) && (campaignLevel.LevelReward.Count > 0);
        if (this.rewardPanel.Visible) {

          CampaignLevelReward reward = campaignLevel.LevelReward[0];
          switch (reward.RewardType) {
            case CampaignLevelRewardType.Gold:
              this.rewardLabel.Text = "+" + Localization.Get("campaign_reward_gold", ValueHelper.GetValue((long)(SecureLong)reward.RewardValue, 2));
              this.rewardIconPanel.DefaultMaterial.Name = "ResultGold";
              break;
            case CampaignLevelRewardType.Item:
              {
                switch ((reward.RewardValue as Item).Type) {
                  case EquipmentType.Amulet:
                    this.rewardLabel.Text = Localization.Get("campaign_reward_amulet");
                    this.rewardIconPanel.DefaultMaterial.Name = (reward.RewardValue as Item).MaterialName;
                    break;
                  case EquipmentType.Armor:
                    this.rewardLabel.Text = Localization.Get("campaign_reward_armor");
                    this.rewardIconPanel.DefaultMaterial.Name = (reward.RewardValue as Item).MaterialName;
                    break;
                  case EquipmentType.Boots:
                    this.rewardLabel.Text = Localization.Get("campaign_reward_boots");
                    this.rewardIconPanel.DefaultMaterial.Name = (reward.RewardValue as Item).MaterialName;
                    break;
                  case EquipmentType.Helmet:
                    this.rewardLabel.Text = Localization.Get("campaign_reward_helmet");
                    this.rewardIconPanel.DefaultMaterial.Name = (reward.RewardValue as Item).MaterialName;
                    break;
                  case EquipmentType.SecondaryGem:
                    this.rewardLabel.Text = Localization.Get("campaign_reward_gem");
                    this.rewardIconPanel.DefaultMaterial.Name = (reward.RewardValue as Item).MaterialName;
                    break;
                  case EquipmentType.Weapon:
                    this.rewardLabel.Text = Localization.Get("campaign_reward_weapon");
                    this.rewardIconPanel.DefaultMaterial.Name = (reward.RewardValue as Item).MaterialName;
                    break;
                }
                break;
              }
            case CampaignLevelRewardType.Potion:
              {
                int potionCount = (int)reward.RewardValue;
                this.rewardLabel.Text = Localization.Get("campaign_reward_potion", potionCount.ToString());
                if ((int)reward.RewardValue > 1)
                  this.rewardIconPanel.DefaultMaterial.Name = "PotionPack";
                else
                  this.rewardIconPanel.DefaultMaterial.Name = "PotionOne";
                break;
              }
            case CampaignLevelRewardType.Souls:
              this.rewardLabel.Text = "+" + Localization.Get("campaign_reward_souls", ValueHelper.GetValue((long)(SecureLong)reward.RewardValue, 2));
              this.rewardIconPanel.DefaultMaterial.Name = "ResultSouls";
              break;
            case CampaignLevelRewardType.Xp:
              this.rewardLabel.Text = "+" + Localization.Get("campaign_reward_xp", ValueHelper.GetValue((long)(SecureLong)reward.RewardValue, 2));
              this.rewardIconPanel.DefaultMaterial.Name = "ResultXP";
              break;
            case CampaignLevelRewardType.MysteryChest:
              this.rewardLabel.Text = Localization.Get("campaign_reward_chest");
              this.rewardIconPanel.DefaultMaterial.Name = "ResultGoldChest";
              break;
            case CampaignLevelRewardType.Skin:
              this.rewardLabel.Text = Localization.Get((reward.RewardValue as BasePlayerSkin).TitleText);
              this.rewardIconPanel.DefaultMaterial.Name = (reward.RewardValue as BasePlayerSkin).MaterialName;
              break;
            case CampaignLevelRewardType.Pet:
              this.rewardLabel.Text = Localization.Get((reward.RewardValue as BaseSkin).TitleText);
              this.rewardIconPanel.DefaultMaterial.Name = (reward.RewardValue as BaseSkin).MaterialName;
              break;
            case CampaignLevelRewardType.EssenceLight:
              this.rewardLabel.Text = ((int)reward.RewardValue).ToString() + " " + Localization.Get("essence_light");
              this.rewardIconPanel.DefaultMaterial.Name = "MiniEssenceLight";
              break;
            case CampaignLevelRewardType.EssenceFire:
              this.rewardLabel.Text = ((int)reward.RewardValue).ToString() + " " + Localization.Get("essence_fire");
              this.rewardIconPanel.DefaultMaterial.Name = "MiniEssenceFire";
              break;
            case CampaignLevelRewardType.EssenceEarth:
              this.rewardLabel.Text = ((int)reward.RewardValue).ToString() + " " + Localization.Get("essence_earth");
              this.rewardIconPanel.DefaultMaterial.Name = "MiniEssenceEarth";
              break;
            case CampaignLevelRewardType.EssenceWater:
              this.rewardLabel.Text = ((int)reward.RewardValue).ToString() + " " + Localization.Get("essence_water");
              this.rewardIconPanel.DefaultMaterial.Name = "MiniEssenceWater";
              break;
            case CampaignLevelRewardType.EssenceAir:
              this.rewardLabel.Text = ((int)reward.RewardValue).ToString() + " " + Localization.Get("essence_air");
              this.rewardIconPanel.DefaultMaterial.Name = "MiniEssenceAir";
              break;
          }
        }
        
        this.GreyscaleOnly = false;
        this.rewardIconPanel.DefaultMaterial.BlendColor = Color.White;
        this.rewardLabel.FontColor = Color.White;
 
        switch (campaignLevel.State)
        {
          case CampaignLevelState.Locked:
            this.DefaultMaterial.BlendColor = TileColor_ChapterLocked;
            this.GreyscaleOnly = true;
            break;
          case CampaignLevelState.Open:
            switch (this.CampaignLevel.ChapterId)
            {
              case 1:
                this.DefaultMaterial.BlendColor = TileColor_ChapterOneCurrent;
                break;
              case 2:
                this.DefaultMaterial.BlendColor = TileColor_ChapterTwoCurrent;
                break;
              case 3:
                this.DefaultMaterial.BlendColor = TileColor_ChapterThreeCurrent;
                break;
              case 4:
                this.DefaultMaterial.BlendColor = TileColor_ChapterFourCurrent;
                break;
            }
            this.headPanel.Visible = this.ShowHead;
            break;
          case CampaignLevelState.Solved:
            this.rewardIconPanel.DefaultMaterial.BlendColor = BaseTile.GreyScaleColor;
            this.rewardLabel.FontColor = Color.Grey;

            this.questStatusPanel.DefaultMaterial = this.stateSolvedMaterial;
            this.questStatusPanel.Visible = true;
            switch (this.CampaignLevel.ChapterId)
            {
              case 1:
                this.DefaultMaterial.BlendColor = TileColor_ChapterOneSolved;
                break;
              case 2:
                this.DefaultMaterial.BlendColor = TileColor_ChapterTwoSolved;

                break;
              case 3:
                this.DefaultMaterial.BlendColor = TileColor_ChapterThreeSolved;
                break;
              case 4:
                this.DefaultMaterial.BlendColor = TileColor_ChapterFourSolved;
                break;
            }
            break;
        }
 
        if (this.CampaignLevel.Type == CampaignLevelType.Special) {
            this.DefaultMaterial.BlendColor = TileColor_Flashback;
        }
         
        this.campaignLevel.CampaignTileColor = this.DefaultMaterial.BlendColor;
        if (this.GreyscaleOnly) {
            this.locationPicturePanel.DefaultMaterial.BlendColor = BaseTile.GreyScaleColor;
            this.gameModePicturePanel.DefaultMaterial.BlendColor = BaseTile.GreyScaleColor;
            this.titleLabel.FontColor = Color.Grey;
        } else {
            this.locationPicturePanel.DefaultMaterial.BlendColor = Color.White;
            this.gameModePicturePanel.DefaultMaterial.BlendColor = Color.White;
            this.titleLabel.FontColor = Color.White;
        }

        if (campaignLevel.TilePathIdentifier == "") {
            if (campaignLevel.Compare(CampaignManager.Instance.GetFirstLevelOfChapter(campaignLevel.CampaignId, campaignLevel.ChapterId)) == 0) {
                campaignLevel.TilePathIdentifier = "TilePaperLineStart";
            } else if (campaignLevel.Compare(CampaignManager.Instance.GetLastLevelOfChapter(campaignLevel.CampaignId, campaignLevel.ChapterId)) == 0) {
                campaignLevel.TilePathIdentifier = "TilePaperLineEnd";
            } else {
                int index = RandomHelper.RandomInt(5) + 1;
                campaignLevel.TilePathIdentifier = "TilePaperLine" + index.ToString();
            }
        }
        this.pathPanel.DefaultMaterial.Name = campaignLevel.TilePathIdentifier;
      }

      this.DefaultMaterial.Name = this.BackgroundMaterial.Name;
      this.ActiveMaterial.Name = this.BackgroundMaterial.Name;
      this.DisabledMaterial.Name = this.BackgroundMaterial.Name;

      this.pathPanel.Visible = this.ShowPath;
    }

    protected override void UpdateControl()
    {
      base.UpdateControl();

        if (this.Active && !SuppressActiveBorder) {
            float glowWidth = this.DrawArea.Width * this.relativeHorizontal.Width;
            float glowHeight = this.DrawArea.Height * this.relativeHorizontal.Height;
            this.frameOffset = new Size(0.0f * DrawArea.Width, 0.0f * DrawArea.Height);

            glowBottomDrawArea = new Rectangle(DrawArea.Center.X - (glowWidth * 0.5f) - 0.0036f, DrawArea.Bottom - (glowHeight), glowWidth + 0.0096f, glowHeight + 0.0096f);
            glowTopDrawArea = new Rectangle(DrawArea.Center.X - (glowWidth * 0.5f) - 0.0036f, DrawArea.Top - 0.006f, glowWidth + 0.0096f, glowHeight + 0.006f);

            glowWidth = DrawArea.Width * this.relativeVertical.Width;
            glowHeight = DrawArea.Height * this.relativeVertical.Height;

            glowLeftDrawArea = new Rectangle(DrawArea.Left - 0.0048f, DrawArea.Center.Y - (glowHeight * 0.5f), glowWidth + 0.0048f, glowHeight);
            glowRightDrawArea = new Rectangle(DrawArea.Right - (glowWidth) + 0.0024f, DrawArea.Center.Y - (glowHeight * 0.5f), glowWidth + 0.0048f, glowHeight);
        }
        
      if (this.ShowHead)
      {

        if (this.scaleUp)
          this.wobbleScale += BralaVan.Time.Delta * 270f;
        else
          this.wobbleScale -= BralaVan.Time.Delta * 270f;

        if (this.wobbleScale > 360f)
        {
          this.wobbleScale = 360f;
          this.scaleUp = false;
        }
        else if (this.wobbleScale < 0f)
        {
          this.wobbleScale = 0.0f;
          this.scaleUp = true;
        }

        this.headPanel.Scale = MathHelper.Abs(MathHelper.Sin(this.wobbleScale)) / 12f + 0.83f;

      }

    }

    protected override void OnOpenDetailsPopup(BaseElement sender)
    {
      CampaignTile campaignTile = this.rootScene.GetClonedTile<CampaignTile>();

      campaignTile.CampaignLevel = this.campaignLevel;
      campaignTile.ShowDetailsButton = false;
      campaignTile.ShowPath = false;
      campaignTile.ShowHead = false;

      campaignTile.Refresh();

      CampaignPopup campaignPopup = this.detailsPopup as CampaignPopup;

      campaignPopup.LeftCard = campaignTile;
      campaignPopup.HeaderText = Localization.Get(this.campaignLevel.StoryTitleId);
      campaignPopup.DetailText = Localization.Get(this.campaignLevel.StoryTextId);
      
      base.OnOpenDetailsPopup(sender);
    }
    
    protected void OnOpenInfoPopup(BaseElement sender)
    {
      UnlockTile unlockTile = this.rootScene.GetClonedTile<UnlockTile>();
        
      unlockTile.ProgressData = this.progressData;
      unlockTile.Refresh();

      SarielsHintPopup popup = this.infoDetailPopup as SarielsHintPopup;
        
      popup.LeftCard = unlockTile;
      popup.HeaderText = Localization.Get(this.progressData.TitleI18nIdentifier);
      popup.DetailText = Localization.Get(this.progressData.DescriptionI18nIdentifier);
      
      this.SetActiveInParent();
      this.rootScene.OpenPopupScene(this.infoDetailPopup);
    }
    
    public bool Skip()
    {
      if (CampaignManager.Instance.GetFollowUp(this.CampaignLevel.MetaInfo) == null)
        return false;
      
      SecureLong skipCost = CampaignManager.Instance.GetLevelSkipCost(this.CampaignLevel.CampaignId, this.CampaignLevel.ChapterId, this.CampaignLevel.LevelId);
        
      if (this.rootScene.BuyForGold(skipCost, (int)this.campaignLevel.GetTrackingCategory(), this.campaignLevel.LevelId))
      {
        this.rootScene.Player.UpdateCampaign(this.CampaignLevel.MetaInfo);
        this.rootScene.SaveAccountData = true;
        
        return true;
      }

      return false;
    }

  }
}
