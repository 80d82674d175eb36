/*
 * Defines a chest tile whose Refresh sets a localized "free" label and, for the FreePotions type,
 * a lottery title. AssignReferences looks up the child controls by name, so it must run before
 * Refresh can write to the label. Claim only passes its flag on to the root scene's
 * SaveAccountData.
 */
namespace Soulcraft.UI.Scenes.Pages.SubPages;

using System;

using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Tiles;

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Datatypes.AntiHack;

/// <summary>
/// Tile for the ChestPanel.
/// </summary>
[HideFromEditor]
[UICache]
public class ChestTile : BaseTile
{
	private Panel freeIconPanel;
	private Label freeLabel;
	private Panel chestPicturePanel;

	public enum ChestType
	{
		None,
		FreePotions,
	}

	public ChestType Type { get; set; }

	public ChestTile() : this(false) { }

	public ChestTile(bool constructFromContent) : base(constructFromContent)
	{
	    // Names the content that the base tile loads its layout from; the child names used in
	    // AssignReferences must exist in it.
	    this.contentName = "ChestTile";
		this.Type = ChestType.None;
	}

	public override void AssignReferences()
	{
		base.AssignReferences();

		// GetChild finds each control by the name it has in the tile's content.
		this.freeIconPanel = this.GetChild<Panel>("FreeIcon");
		this.freeLabel = this.GetChild<Label>("FreeLabel");
		this.chestPicturePanel = this.GetChild<Panel>("ChestPicture");
	}

	public override void Refresh()
	{
		base.Refresh();

		this.freeLabel.Text = Localization.Get("tilestate_free");

		// Only FreePotions sets a title; for None the Title stays as the base tile left it.
		switch (this.Type)
		{
			case ChestType.FreePotions:
				{
					this.Title = Localization.Get("tilehead_potion_lottery");
				}
				break;
		}
	}

	public void Claim(bool saveAccountData)
	{
		this.rootScene.SaveAccountData = saveAccountData;
	}
}
