/*
 * Shows a detail popup about gold membership, choosing its header and body text on each Open
 * according to whether the account data marks the player as premium.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Base;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
  [UICache]
  [HideFromEditor]
  public class GoldmemberDescriptionPopup : BaseDetailPopup
  {
    public GoldmemberDescriptionPopup()
      : this(false)
    { }

    public GoldmemberDescriptionPopup(bool constructFromContent)
      : base(constructFromContent)
    {
      this.contentName = "SarielsHint";
    }

    public override void Open()
    {
      base.Open();

      // The check runs on every Open, so the text follows the current premium flag rather than the
      // one from an earlier opening.
      if(this.rootScene.AccountData.Premium)
      {
        this.HeaderText = Localization.Get("popuphead_gold_member_active");
        this.DetailText = Localization.Get("popuptext_gold_member_active");
      }
      else
      {
        this.HeaderText = Localization.Get("popuphead_gold_member");
        this.DetailText = Localization.Get("popuptext_gold_member");
      }
    }
  }
}
