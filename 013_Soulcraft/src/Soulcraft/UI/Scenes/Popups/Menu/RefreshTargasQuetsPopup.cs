/*
 * Shows a popup that offers to clear the player's quest slot locks for gold, or to go to the gold
 * shop or back to the play page instead. Open logs a tracking event with its own interstitial
 * type, prices the refresh from the player level, and binds three button-bar slots to local
 * handlers while hiding the second. Only a successful BuyForGold leads to resetting the locks,
 * saving the account and resetting the tile on ParentPage, which must therefore be assigned before
 * the gold button is used.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Tracker;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
  [UICache]
  class RefreshTargasQuetsPopup : BaseDetailPopup
  {
    public PlayQuestsPage ParentPage{get; set;}

    private Label hintLabel;
    /// <summary>
    /// Set again on each Open to four times the reroll cost for the player's level; for example, a
    /// reroll cost of 30 makes the price 120.
    /// </summary>
    private SecureLong heartPrice;

    public RefreshTargasQuetsPopup()
      : this(constructFromContent: false)
    {
    }

    public RefreshTargasQuetsPopup(bool constructFromContent)
      : base(constructFromContent, ButtonFlags.Button1 | ButtonFlags.Button4)
    {
      contentName = "StoryPopup";
    }

    public override void AssignReferences()
    {
      base.AssignReferences();
      hintLabel = GetChild<Label>("HintLabel", true);

      // The loading bar and continue label that belong to the StoryPopup content are hidden if
      // present, and absent children are ignored.
      Panel panel = GetChild<Panel>("PanelLoadingBar", true);
      if (panel != null)
      {
        panel.Visible = false;
      }

      Label continueLabel = GetChild<Label>("ContinueLabel", true);
      if (continueLabel != null)
      {
        continueLabel.Visible = false;
      }
    }

    public override void Open()
    {
      Tracker.Instance.TrackEvent((int)Soulcraft.Tracking.TrackingEventType.InterstitialOpened, Player.Level, 0, (int)Soulcraft.Engine.InterstitialTypes.RefreshTargsQuestsPopup);

      base.Open();

      heartPrice = (SecureLong)(rootScene.GetRerollCost(rootScene.Player.Level) * 4);
      this.HeaderText = Localization.Get("popuphead_onlyonetargasquest");
      this.DetailText = Localization.Get("popuptext_onlyonetargasquest");

      if (buttonBar[0] != null) // "CloseButton"
      {
        // Removing all handlers first keeps repeated Open calls from stacking duplicate Released
        // subscriptions on the same button.
        buttonBar[0].RemoveAllEventHandlers();
        rootScene.SetupButton(buttonBar[0], ActionButtonState.Close, 0, false);
        buttonBar[0].Released += OnCancel;
      }
      if (buttonBar[1] != null) // SpendHeartButton
      {
        buttonBar[1].RemoveAllEventHandlers();
        buttonBar[1].Visible = false;
      }
      if (buttonBar[2] != null) // GotoShopButton
      {
        buttonBar[2].RemoveAllEventHandlers();
        rootScene.SetupButton(buttonBar[2], ActionButtonState.Goldmember, 0, true);
        buttonBar[2].ButtonLabel.Text = Localization.Get("button_recovery_goldmember");
        buttonBar[2].Released += OnGoToShop;
      }
      if (buttonBar[3] != null) // SpendGoldButton
      {
        buttonBar[3].RemoveAllEventHandlers();
        rootScene.SetupButton(buttonBar[3], ActionButtonState.Gold, heartPrice, true);
        buttonBar[3].ButtonLabel.Text = Localization.Get("button_new_quests") + " " + heartPrice.ToString();
        buttonBar[3].Released += OnRefreshTargasQuests;
      }
    }

    private void OnCancel(BaseControl sender)
    {
      rootScene.ClosePopupScene();
      rootScene.SwitchTab(typeof(PlayPage));
    }

    private void OnRefreshTargasQuests(BaseControl sender)
    {
      // When the purchase is refused, the locks, the saved account and the parent page stay as
      // they are and the popup remains open.
      if (rootScene.BuyForGold(heartPrice, (int)Soulcraft.Tracking.TrackingMainCategory.RefreshTargasQuests, 0))
      {
        rootScene.Player.ResetQuestSlotLocks();

        rootScene.AccountData.Save();
        ParentPage.ResetActiveTile();
        rootScene.ClosePopupScene();
      }
    }

    private void OnGoToShop(BaseControl sender)
    {
      rootScene.ClosePopupScene();
      rootScene.SwitchTab(typeof(GoldPage), typeof(GoldPacksPage));
    }
  }
}
