namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	using System;
	using Soulcraft.Equipment;
	using Soulcraft.UI.Hooks;

	/// <summary>
	/// ItemsArmorPage
	/// </summary>
	[Delta.UserInterface.Base.HideFromEditor]
	[Delta.Utilities.Helpers.Preloading.UICache]
	public class ItemsArmorPage : BaseItemsPage
	{
		#region "Constructors"

		/// <summary>
		/// Define custom parameterless constructor so we can cache the object which has to be constructed without any parameters
		/// </summary>
		public ItemsArmorPage() : this(false)
		{

		}

		/// <summary>
		/// Construct the <see cref="ItemsArmorPage"/>
		/// </summary>
		public ItemsArmorPage(Boolean constructFromContent) : base(constructFromContent)
		{
			// The base page lists only armor; the three hint keys below feed the card shown with
			// it.
			this.ItemType = EquipmentType.Armor;

			this.sarielsHintTextLoca = "tilecontent_sariel_equipment_defensive";
			this.sarielsPopupHeaderTextLoca = "popuphead_equipment_defensive";
			this.sarielsPopupLongTextLoca = "popuptext_equipment_defensive";

			// Must name the card panel in the page content so the base page can find the panel
			// that holds the tiles.
			this.contentName = "CardPanel";
			this.TitleIdentifier = "tab_equipment5";

			// Registers this page under its hook identifier, so hooks can find the armor page by
			// that id.
			HookManager.RegisterElement(UIElementIdentifier.ItemsPage_Armor, this);
		}

		#endregion
	}
}
