/*
 * Shows a gold reward tile in one of two layouts: a daily-quest layout or a plain gold result
 * layout. Refresh picks the title, the chest and location pictures and which labels show, from the
 * flags (IsDailyQuestReward, IsNextDayReward, HasBeenClaimed, IsMysteryChest) and the account's
 * Premium flag. Tick then copies StatPackageGold.Current into both gold labels on every tick and
 * plays a count-up sound once. Set the flags before Refresh, and run AssignReferences first so the
 * child controls exist.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Engine;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Scenes.Popups.Game;

namespace Soulcraft.UI.Tiles
{
  [HideFromEditor]
  [UICache]
  public class BonusGoldTile : BaseTile
  {
    public const float MaxTickTime = 1.25f;
    private Label levelGoldLabel;
    private Label totalGoldLabel;
    private Panel chestPicture;
    private SecureLong currentLevelGoldValue;
    private SecureLong currentlevelUpGoldValue;
    private float levelTPS;
    private float levelAccum;
    private float levelUpAccum;
    private bool soundPlayed;
    private Label leftLabel;
    private Panel equippedPanel;
    private Panel equippedIconPanel;
    private Label equippedLabel;
    private Panel locationPanel;
    private Label bonusLabel;

    public PlayerStatPackage StatPackageGold { get; set; }

    public bool IsNoRewardingTile { get; set; }

    public bool IsMysteryChest { get; set; }

    public bool IsDailyQuestReward { get; set; }

    public bool HasBeenClaimed { get; set; }

    public bool IsNextDayReward { get; set; }

    public BonusGoldTile()
      : this(false)
    {
    }

    public BonusGoldTile(bool constructFromContent)
      : base(constructFromContent)
    {
      this.contentName = "GoldRewardTile";
      this.currentLevelGoldValue = 0L;
      this.currentlevelUpGoldValue = 0L;
      this.levelAccum = 0.0f;
      this.levelUpAccum = 0.0f;
    }

    public override void AssignReferences()
    {
      base.AssignReferences();
      this.levelGoldLabel = this.GetChild<Label>("ChestAmount", true);
      this.totalGoldLabel = this.GetChild<Label>("RightLabel", true);
      this.leftLabel = this.GetChild<Label>("LeftLabel", true);
      this.equippedPanel = this.GetChild<Panel>("EquippedPanel", true);
      this.equippedIconPanel = this.GetChild<Panel>("EquippedIcon", true);
      this.equippedLabel = this.GetChild<Label>("EquippedLabel", true);
      this.locationPanel = this.GetChild<Panel>("LocationPicture", true);
      this.chestPicture = this.GetChild<Panel>("ChestPicture", true);
      this.bonusLabel = this.GetChild<Label>("BonusLabel", true);
    }

    public override void Refresh()
    {
      // A daily-quest reward is titled as a future reward when IsNextDayReward is set and as
      // today's daily reward otherwise. Any other tile uses the plain gold heading.
      if (this.IsDailyQuestReward)
      {
        if (this.IsNextDayReward)
          this.Title = Localization.Get("tilehead_daily_quest_future");
        else
          this.Title = Localization.Get("tilehead_daily_reward");
      }
      else
        this.Title = Localization.Get("tilehead_gold");
      // A premium account or a mystery chest gets the gold open chest; the plain open chest is
      // used only when both are false.
      if (this.rootScene.AccountData.Premium || this.IsMysteryChest)
        this.chestPicture.DefaultMaterial.Name = "ResultGoldChestOpen";
      else
        this.chestPicture.DefaultMaterial.Name = "ResultChestOpen";
      this.equippedIconPanel.Visible = true;
      this.equippedLabel.Text = " " + Localization.Get("campaign_reward_chest");
      if (this.IsDailyQuestReward)
      {
        this.totalGoldLabel.Visible = false;
        this.leftLabel.Visible = false;
        this.titleLabel.FontColor = Color.Gold;
        // The claimed picture needs a claim on today's reward: with HasBeenClaimed true and
        // IsNextDayReward also true, the tile still shows "ResultGold".
        if (this.HasBeenClaimed && !this.IsNextDayReward)
          this.locationPanel.DefaultMaterial.Name = "GoldClaimed";
        else
          this.locationPanel.DefaultMaterial.Name = "ResultGold";
        this.bonusLabel.Text = Localization.Get("gold");
        this.bonusLabel.Visible = true;
        this.chestPicture.Visible = false;
        this.equippedPanel.Visible = true;
        this.equippedIconPanel.DefaultMaterial.Name = "ResultChest";
      }
      else
      {
        this.locationPanel.DefaultMaterial.Name = "ResultGold";
        this.totalGoldLabel.Visible = true;
        this.leftLabel.Visible = true;
        this.equippedPanel.Visible = false;
        this.bonusLabel.Visible = false;
      }
      base.Refresh();
    }

    protected override void Tick()
    {
      base.Tick();
      if (this.StatPackageGold != null)
      {
        // Both labels get the same Current value, so whichever one Refresh left visible shows it.
        this.levelGoldLabel.Text = this.StatPackageGold.Current.ToString();
        this.totalGoldLabel.Text = this.StatPackageGold.Current.ToString();
        // soundPlayed is set only on this path, so the sound plays on the first tick that has a
        // stat package and not again for this instance. IsNoRewardingTile stops it from playing at
        // all. While the package is null the flag stays false.
        if (this.soundPlayed || this.IsNoRewardingTile)
          return;
        this.soundPlayed = true;
        Sound.Play("result_XPcountup");
      }
      else
      {
        // With no stat package, both labels fall back to "0".
        this.levelGoldLabel.Text = "0";
        this.totalGoldLabel.Text = "0";
      }
    }
  }
}
