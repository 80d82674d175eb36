/*
 * Shows an item reward tile: the item's name, its picture, its first buff and a row of four dots
 * that fill up to the item's buff count. Setting BonusItem stores the item and refreshes at once,
 * so AssignReferences must already have run, and Refresh also needs a non-null item. The buff
 * count also picks one tint for the dots and the title: gold for four or more buffs, purple for
 * three, blue for two.
 */
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Equipment;
using Soulcraft.UI.Scenes.Tiles;
using System;

namespace Soulcraft.UI.Tiles
{
  [HideFromEditor]
  [UICache]
  public class BonusRewardItemTile : BaseTile
  {
    private const string ItemDotFull = "ItemDotFull";
    private const string ItemDotEmpty = "ItemDotEmpty";
    /// <summary>
    /// Backing field for BonusItem; Refresh reads it with no null check.
    /// </summary>
    private Item item;
    private Panel itemPicture;
    private Label buffValueLabel;
    private Label buffTextLabel;
    protected Panel dotPanel4;
    protected Panel dotPanel3;
    protected Panel dotPanel2;
    protected Panel dotPanel1;
    private Panel bottom;
    private Panel chestPicture;

    public Item BonusItem
    {
      get => this.item;
      set
      {
        this.item = value;
        this.Refresh();
      }
    }

    public bool IsMysteryChest { get; set; }

    public BonusRewardItemTile()
      : this(false)
    {
    }

    public BonusRewardItemTile(bool constructFromContent)
      : base(constructFromContent)
    {
      this.contentName = "BonusItemTile";
    }

    public override void AssignReferences()
    {
      base.AssignReferences();
      this.buffValueLabel = this.GetChild<Label>("Value", true);
      this.buffTextLabel = this.GetChild<Label>("Buff", true);
      this.itemPicture = this.GetChild<Panel>("ItemPicture", true);
      this.dotPanel4 = this.GetChild<Panel>("Dot4", true);
      this.dotPanel3 = this.GetChild<Panel>("Dot3", true);
      this.dotPanel2 = this.GetChild<Panel>("Dot2", true);
      this.dotPanel1 = this.GetChild<Panel>("Dot1", true);
      this.bottom = this.GetChild<Panel>("Bottom", true);
      // The bottom panel is hidden once here, and this tile does not touch it again.
      this.bottom.Visible = false;
      this.DefaultMaterial.BlendColor = BaseTile.TileColor_DarkGreen;
      this.chestPicture = this.GetChild<Panel>("ChestPicture", true);
    }

    /// <summary>
    /// Marks a dot full when the item has at least buffCount buffs and empty otherwise; with no
    /// item or no panel the dot is left unchanged. Example: an item with two buffs fills Dot1 and
    /// Dot2 and leaves Dot3 and Dot4 empty.
    /// </summary>
    private void SetItemBuffDot(int buffCount, Panel panel)
    {
      if (this.item == null || panel == null)
        return;
      if (this.item.BuffList.Count >= buffCount)
        panel.DefaultMaterial.Name = "ItemDotFull";
      else
        panel.DefaultMaterial.Name = "ItemDotEmpty";
    }

    public override void Refresh()
    {
      base.Refresh();
      if (this.rootScene.AccountData.Premium || this.IsMysteryChest)
        this.chestPicture.DefaultMaterial.Name = "ResultGoldChestOpen";
      else
        this.chestPicture.DefaultMaterial.Name = "ResultChestOpen";
      this.Title = this.item.Name;
      this.itemPicture.DefaultMaterial.Name = this.item.MaterialName;
      // The labels show only the first buff. With no buffs, the labels and dots keep whatever they
      // already showed.
      if (this.item.BuffList.Count > 0)
      {
        this.buffValueLabel.Text = this.item.BuffList[0].GetDisplayValue();
        // The short label is looked up under the buff's name with "_short" appended.
        this.buffTextLabel.Text = Localization.Get(this.item.BuffList[0].Name + "_short");
        this.SetItemBuffDot(4, this.dotPanel4);
        this.SetItemBuffDot(3, this.dotPanel3);
        this.SetItemBuffDot(2, this.dotPanel2);
        this.SetItemBuffDot(1, this.dotPanel1);
      }
      // The checks run from the highest count down, so the first match decides the colour: an item
      // with five buffs takes the gold branch.
      if (this.item.BuffList.Count > 3)
      {
        this.dotPanel1.DefaultMaterial.BlendColor = BaseTile.TileColor_Gold;
        this.dotPanel2.DefaultMaterial.BlendColor = BaseTile.TileColor_Gold;
        this.dotPanel3.DefaultMaterial.BlendColor = BaseTile.TileColor_Gold;
        this.dotPanel4.DefaultMaterial.BlendColor = BaseTile.TileColor_Gold;
        this.titleLabel.FontColor = BaseTile.TileColor_Gold;
      }
      else if (this.item.BuffList.Count > 2)
      {
        this.dotPanel1.DefaultMaterial.BlendColor = BaseTile.TileColor_Purple;
        this.dotPanel2.DefaultMaterial.BlendColor = BaseTile.TileColor_Purple;
        this.dotPanel3.DefaultMaterial.BlendColor = BaseTile.TileColor_Purple;
        this.dotPanel4.DefaultMaterial.BlendColor = BaseTile.TileColor_Purple;
        this.titleLabel.FontColor = BaseTile.TileColor_Purple;
      }
      else
      {
        // With one buff or none, the method returns without changing any colour, so the dot and
        // title tints stay as they were.
        if (this.item.BuffList.Count <= 1)
          return;
        this.dotPanel1.DefaultMaterial.BlendColor = BaseTile.TileColor_Blue;
        this.dotPanel2.DefaultMaterial.BlendColor = BaseTile.TileColor_Blue;
        this.dotPanel3.DefaultMaterial.BlendColor = BaseTile.TileColor_Blue;
        this.dotPanel4.DefaultMaterial.BlendColor = BaseTile.TileColor_Blue;
        this.titleLabel.FontColor = BaseTile.TileColor_Blue;
      }
    }
  }
}
