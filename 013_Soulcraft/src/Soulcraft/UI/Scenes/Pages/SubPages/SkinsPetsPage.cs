/*
 * Fills the skin page's card panel with one SkinTile per pet skin class found by reflection and
 * makes the first one active.
 */
namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	using System;
	using System.Linq;

	using Delta.UserInterface.Base;
	using Delta.Utilities.Helpers.Preloading;
	using Soulcraft.Entities.Units.Skins.PetSkins;
	using Soulcraft.UI.Scenes.Tiles;
	using Soulcraft.UI.Tiles;

	/// <summary>
	/// Lists every pet, to buy, equip or look at.
	/// </summary>
	[HideFromEditor]
	[UICache]
	public class SkinsPetsPage : BaseSkinPage
	{
		public SkinsPetsPage() : this(false)
		{
		}

		public SkinsPetsPage(bool constructFromContent) : base(constructFromContent)
		{
			TitleIdentifier = "tab_skins2";
		}

		protected override void UpdateItemTiles()
		{
			TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
			tileCache.MoveFromScrollablePanel(cardPanel);

			// Every non-abstract BasePetSkin subclass in that assembly is created through its
			// parameterless constructor, so a pet class without one makes Activator.CreateInstance
			// throw and the page is not filled.
			BaseTile firstTile = null;
			// Every pet class is listed, in the order of its id.
			foreach (BasePetSkin pet in typeof(BasePetSkin).Assembly.GetTypes()
				.Where(type => !type.IsAbstract && type.IsSubclassOf(typeof(BasePetSkin)))
				.Select(type => (BasePetSkin)Activator.CreateInstance(type))
				.OrderBy(skin => skin.Id))
			{
				SkinTile tile = tileCache.Get<SkinTile>();
				tile.Skin = pet;
				cardPanel.AddContent(tile);
				if (firstTile == null)
				{
					firstTile = tile;
				}
			}

			// With no pet classes, no tile is added and none is made active.
			if (firstTile != null)
			{
				SetActiveTile(firstTile);
			}
		}
	}
}
