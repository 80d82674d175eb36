namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	using System;
	using Soulcraft.Equipment;
	using Soulcraft.UI.Hooks;

	/// <summary>
	/// ItemsGemsPage
	/// </summary>
	[Delta.UserInterface.Base.HideFromEditor]
	[Delta.Utilities.Helpers.Preloading.UICache]
	public class ItemsGemsPage : BaseItemsPage
	{
		#region "Constructors"

		/// <summary>
		/// Define custom parameterless constructor so we can cache the object which has to be constructed without any parameters
		/// </summary>
		public ItemsGemsPage() : this(false)
		{

		}

		/// <summary>
		/// Construct the <see cref="ItemsGemsPage"/>
		/// </summary>
		public ItemsGemsPage(Boolean constructFromContent) : base(constructFromContent)
		{
			// The base page lists only secondary gems; the three hint keys below feed the card
			// shown with it.
			this.ItemType = EquipmentType.SecondaryGem;

			this.sarielsHintTextLoca = "tilecontent_sariel_equipment_gems";
			this.sarielsPopupHeaderTextLoca = "popuphead_equipment_gems";
			this.sarielsPopupLongTextLoca = "popuptext_equipment_gems";

			// Must name the card panel in the page content so the base page can find the panel
			// that holds the tiles.
			this.contentName = "CardPanel";
			this.TitleIdentifier = "tab_equipment7";

			// Registers this page under its hook identifier, so hooks can find the gems page by
			// that id.
			HookManager.RegisterElement(UIElementIdentifier.ItemsPage_Gem, this);
		}

		#endregion
	}
}
