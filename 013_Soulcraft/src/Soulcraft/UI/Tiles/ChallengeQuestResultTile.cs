/*
 * Shows the result of a challenge quest on a tile. Refresh picks the title, status picture, texts
 * and panel visibility from TileLayout. UpdateControl rewrites freeLabel from TimerType, so
 * Refresh decides whether that label is seen and UpdateControl decides what it says.
 * AssignReferences must run before both, because they use the child controls it looks up without
 * null checks.
 */
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Materials;
using Delta.Utilities.Datatypes;
using Soulcraft.Entities;
using Soulcraft.UI.Scenes.Tiles;
using Delta.UserInterface.Base;
using Delta.Utilities.Helpers.Preloading;

namespace Soulcraft.UI.Tiles;

[HideFromEditor]
[UICache]
public class ChallengeQuestResultTile : BaseTile
{
    #region Public Properties

    /// <summary>
    /// Picks the branch taken in Refresh; changing it shows nothing until Refresh runs again.
    /// </summary>
    public QuestResultLayoutType TileLayout { get; set; }

    /// <summary>
    /// Picks what UpdateControl writes into freeLabel; the constructor starts it at Quest.
    /// </summary>
    public TilesTimerType TimerType { get; set; }

    #endregion
    #region Fields

    private Panel goldPicturePanel = null;

    private Panel lockedPanel = null;

    private Panel freePanel = null;

    private Label freeGoldLabel = null;

    private Panel freeIconPanel = null;

    private Panel claimedPanel = null;

    private Label freeLabel = null;

    #endregion
    #region Constructor

    public ChallengeQuestResultTile() : this(false)
    {
    }

    public ChallengeQuestResultTile(bool constructFromContent) : base(constructFromContent)
    {
        // The layout loads from the FreeGoldTile content, and the timer text defaults to the quest
        // reset countdown.
        contentName = "FreeGoldTile";
        TimerType = TilesTimerType.Quest;
    }

    #endregion
    #region Public Methods

    public override void AssignReferences()
    {
        base.AssignReferences();

        goldPicturePanel = this.GetChild<Panel>("GoldPicture");
        lockedPanel = this.GetChild<Panel>("LockedPanel");
        freePanel = this.GetChild<Panel>("FreePanel");
        freeGoldLabel = this.GetChild<Label>("FreeGoldLabel");
        freeIconPanel = this.GetChild<Panel>("FreeIcon");
        claimedPanel = this.GetChild<Panel>("ClaimedPanel");
        freeLabel = this.GetChild<Label>("FreeLabel");
    }

    public override void Refresh()
    {
        base.Refresh();
        // Before the switch, every layout hides the locked overlay and gives the free icon the
        // same material.
        lockedPanel.Visible = false;
        freeIconPanel.DefaultMaterial.Name = "MiniRefresh";
        // A TileLayout value outside the five cases matches nothing, so the title, texts and
        // visibility from the previous Refresh stay as they were.
        switch (TileLayout)
        {
            // Success and Failed differ only in title and status picture. Both show freePanel and
            // freeLabel, so the countdown written by UpdateControl is visible.
            case QuestResultLayoutType.Success:
                Title = Localization.Get("tilehead_challenge_result_success");
                claimedPanel.DefaultMaterial.Name = "GoldClaimed";
                freeGoldLabel.Text = Localization.Get("tilecontent_challenge_result_tomorrow");
                freePanel.Visible = true;
                goldPicturePanel.Visible = false;
                freeLabel.Visible = true;
                break;
            case QuestResultLayoutType.Failed:
                Title = Localization.Get("tilehead_challenge_result_failed");
                claimedPanel.DefaultMaterial.Name = "PurchaseCancel";
                freeGoldLabel.Text = Localization.Get("tilecontent_challenge_result_tomorrow");
                freePanel.Visible = true;
                goldPicturePanel.Visible = false;
                freeLabel.Visible = true;
                break;
            // Again hides the free panel, the gold picture and the timer label, which leaves the
            // title, status picture and retry text.
            case QuestResultLayoutType.Again:
                Title = Localization.Get("tilehead_challenge_result_again");
                claimedPanel.DefaultMaterial.Name = "TryAgainAdvertise";
                freeGoldLabel.Text = Localization.Get("tilecontent_challenge_result_again");
                freePanel.Visible = false;
                goldPicturePanel.Visible = false;
                freeLabel.Visible = false;
                break;
            // Win and Defeat swap the timer area for the gold picture and hide freeLabel. The
            // countdown UpdateControl keeps writing stays hidden here.
            case QuestResultLayoutType.Win:
                Title = Localization.Get("tilehead_challenge_result_success");
                claimedPanel.DefaultMaterial.Name = "GoldClaimed";
                freeGoldLabel.Text = Localization.Get("tilecontent_challenge_result_win");
                freePanel.Visible = false;
                goldPicturePanel.Visible = true;
                goldPicturePanel.DefaultMaterial.Name = "TargasSmall";
                freeLabel.Visible = false;
                break;
            case QuestResultLayoutType.Defeat:
                Title = Localization.Get("tilehead_challenge_result_defeat");
                claimedPanel.DefaultMaterial.Name = "PurchaseCancel";
                freeGoldLabel.Text = Localization.Get("tilecontent_challenge_result_defeat");
                freePanel.Visible = false;
                goldPicturePanel.Visible = true;
                goldPicturePanel.DefaultMaterial.Name = "TargasSmall";
                freeLabel.Visible = false;
                break;
        }
    }

    #endregion
    #region Protected Methods

    protected override void UpdateControl()
    {
        base.UpdateControl();

        // A TimerType with no case leaves freeLabel unchanged.
        switch (TimerType)
        {
            case TilesTimerType.GoOnline:
                freeLabel.Text = Localization.Get("tilecontent_gold_daily_login");
                break;
            case TilesTimerType.Quest:
            {
                // With no player or no challenge, the label keeps whatever text it had before.
                if (rootScene.Player != null && rootScene.Player.Challenge != null)
                {
                    freeLabel.Text = rootScene.GetNextResetTimeDisplayValue();
                }

                break;
            }
        }
    }

    #endregion
    #region Public Enums
    public enum QuestResultLayoutType
    {
        Success = 0,
        Failed,
        Again,
        Win,
        Defeat
    }

    #endregion
}
