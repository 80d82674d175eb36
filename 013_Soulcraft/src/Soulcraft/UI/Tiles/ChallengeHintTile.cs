using Delta.UserInterface.Base;
using Delta.UserInterface.Scenes;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Materials;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.Campaign.Challenges;

namespace Soulcraft.UI.Tiles
{
  [UICache]
  [HideFromEditor]
  public class ChallengeHintTile : BaseTile
  {
    private Label hintLabel;
    
    private Panel sarielPanel;
    private Panel equippedPanel; // Used as general container for timerType-based HUD components
    private Panel equippedIconPanel;
    private Label equippedLabel;

    public ChallengeQuestState State
    {
      get;
      set;
    }

    public TilesTimerType TimerType
    {
      get;
      set;
    }
    
    public ChallengeHintTile() : this(false)
    {
    }
    
    public ChallengeHintTile(bool constructFromContent) : base(constructFromContent)
    {
      this.contentName = "HintTile";
      this.TimerType = TilesTimerType.None;
    }
    
    public override void AssignReferences()
    {
      base.AssignReferences();

      this.hintLabel = this.GetChild<Label>("Hint");
      
      this.sarielPanel = this.GetChild<Panel>("Sariel");
      this.equippedPanel = this.GetChild<Panel>("EquippedPanel");
      this.equippedIconPanel = this.GetChild<Panel>("EquippedIcon");
      this.equippedLabel = this.GetChild<Label>("EquippedLabel");
    }
    
    public override void Refresh()
    {
      base.Refresh();
      
      this.DefaultMaterial.BlendColor = TileColor_TargasColor;
      this.sarielPanel.DefaultMaterial.Name = "TargasSmall";

      this.Title = Localization.Get("tilehead_challenge");

      switch (this.State)
      {
        case ChallengeQuestState.Claimed:
          this.hintLabel.Text = Localization.Get("tilecontent_challenge_claimed");
          break;
        case ChallengeQuestState.Final:
          this.hintLabel.Text = Localization.Get("tilecontent_challenge_final");
          break;
        case ChallengeQuestState.Won:
          this.hintLabel.Text = Localization.Get("tilecontent_challenge_won");
          break;
        case ChallengeQuestState.Defeat:
          this.hintLabel.Text = Localization.Get("tilecontent_challenge_defeat");
          break;
        case ChallengeQuestState.Initial:
          this.hintLabel.Text = Localization.Get("tilecontent_challenge_initial");
          break;
      }

      if (this.equippedPanel != null)
      {
        this.equippedPanel.Visible = (this.TimerType != TilesTimerType.None);

        if (this.equippedIconPanel != null)
        {
          this.equippedIconPanel.DefaultMaterial.Name = "MiniRefresh";
        }
      }
    }
    
    protected override void UpdateControl()
    {
      base.UpdateControl();

      if (this.TimerType != TilesTimerType.None && this.equippedLabel != null)
      {
        switch (this.TimerType)
        {
          case TilesTimerType.Quest:
            this.equippedLabel.Text = this.rootScene.GetNextResetTimeDisplayValue();
            break;
          case TilesTimerType.GoOnline:
            this.equippedLabel.Text = Localization.Get("tilecontent_gold_daily_login");  
            break;
        }
      }
    }
  }
}
