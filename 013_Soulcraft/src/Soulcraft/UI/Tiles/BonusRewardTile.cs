/*
 * Shows a generic bonus reward: callers set the amount, the label text and the picture through
 * properties, and Refresh tints the tile dark green and picks the chest picture.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.UI.Scenes.Tiles;

namespace Soulcraft.UI.Tiles
{
  [HideFromEditor]
  [UICache]
  public class BonusRewardTile : BaseTile
  {
    private SecureLong bonusValue;
    private Panel bonusPicture;
    private Label earnedLabel;
    private Label earnedValue;
    private Panel chestPicture;

    /// <summary>
    /// The setter also writes the value as text into the amount label, so AssignReferences must
    /// have run before it is set. Refresh does not rewrite the label; it changes only when this
    /// property is set again.
    /// </summary>
    public SecureLong BonusValue
    {
      get => this.bonusValue;
      set
      {
        this.bonusValue = value;
        this.earnedValue.Text = this.bonusValue.ToString();
      }
    }

    /// <summary>
    /// This property and the next one read and write the child controls directly and keep no state
    /// of their own.
    /// </summary>
    public string BonusLabel
    {
      get => this.earnedLabel.Text;
      set => this.earnedLabel.Text = value;
    }

    public string BonusPictureMaterialName
    {
      get => this.bonusPicture.DefaultMaterial.Name;
      set => this.bonusPicture.DefaultMaterial.Name = value;
    }

    public bool IsMysteryChest { get; set; }

    public BonusRewardTile()
      : this(false)
    {
    }

    public BonusRewardTile(bool constructFromContent)
      : base(constructFromContent)
    {
      this.contentName = "BonusRewardTile";
    }

    public override void AssignReferences()
    {
      base.AssignReferences();
      this.bonusPicture = this.GetChild<Panel>("BonusPicture", true);
      this.earnedLabel = this.GetChild<Label>("EarnedLabel", true);
      this.earnedValue = this.GetChild<Label>("EarnedAmount", true);
      this.chestPicture = this.GetChild<Panel>("ChestPicture", true);
    }

    public override void Refresh()
    {
      base.Refresh();
      this.DefaultMaterial.BlendColor = BaseTile.TileColor_DarkGreen;
      // A premium account or a mystery chest gets the gold open chest.
      if (this.rootScene.AccountData.Premium || this.IsMysteryChest)
        this.chestPicture.DefaultMaterial.Name = "ResultGoldChestOpen";
      else
        this.chestPicture.DefaultMaterial.Name = "ResultChestOpen";
    }
  }
}
