/*
 * Shows a tile for one achievement API type: Refresh titles it and picks a logo material by Type,
 * and ShowOverlay makes that type the manager's active API before opening its overlay.
 * AssignReferences must run before Refresh, because Refresh writes to the panel it looks up.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Engine.Achievements;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles
{
  [HideFromEditor]
  [UICache]
  public class AchievementTypeTile : BaseTile
  {
    private Panel picturePanel;

    public AchievementAPIType Type { get; set; }

    public AchievementTypeTile()
      : this(false)
    {
    }

    public AchievementTypeTile(bool constructFromContent)
      : base(constructFromContent)
    {
      this.contentName = "SarielTile";
    }

    public override void AssignReferences()
    {
      base.AssignReferences();
      this.picturePanel = this.GetChild<Panel>("SarielPicture", true);
    }

    public override void Refresh()
    {
      base.Refresh();
      this.Title = Localization.Get("tilehead_sariel_achievement");
      // A Type outside the three listed cases leaves the panel's material as it was.
      switch (this.Type)
      {
        case AchievementAPIType.Amazon:
          this.picturePanel.DefaultMaterial.Name = "LogoAmazonkindle";
          break;
        case AchievementAPIType.Google:
          this.picturePanel.DefaultMaterial.Name = "GoogleAchievements";
          break;
        case AchievementAPIType.Apple:
          this.picturePanel.DefaultMaterial.Name = "AppleAchievements";
          break;
      }
    }

    public void ShowOverlay()
    {
      // The active API is set first so that the overlay call that follows uses this tile's Type.
      AchievementManager.SetActiveAPI(this.Type);
      AchievementManager.ShowAchievementOverlay();
    }
  }
}
