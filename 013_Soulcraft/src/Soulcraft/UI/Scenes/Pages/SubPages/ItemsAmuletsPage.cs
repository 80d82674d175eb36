namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	using System;
	using Soulcraft.Equipment;
	using Soulcraft.UI.Hooks;

	/// <summary>
	/// ItemsAmuletsPage
	/// </summary>
	[Delta.UserInterface.Base.HideFromEditor]
	[Delta.Utilities.Helpers.Preloading.UICache]
	public class ItemsAmuletsPage : BaseItemsPage
	{
		#region "Constructors"

		/// <summary>
		/// Define custom parameterless constructor so we can cache the object which has to be constructed without any parameters
		/// </summary>
		public ItemsAmuletsPage() : this(false)
		{

		}

		/// <summary>
		/// Construct the <see cref="ItemsAmuletsPage"/>
		/// </summary>
		public ItemsAmuletsPage(Boolean constructFromContent) : base(constructFromContent)
		{
			// The base page lists only items of this type; the hint card text comes from the three
			// localization keys set below.
			this.ItemType = EquipmentType.Amulet;

			this.sarielsHintTextLoca = "tilecontent_sariel_equipment_magic";
			this.sarielsPopupHeaderTextLoca = "popuphead_equipment_magic";
			this.sarielsPopupLongTextLoca = "popuptext_equipment_magic";

			// Must name the card panel in the page content so the base page can find the panel
			// that holds the tiles.
			this.contentName = "CardPanel";
			this.TitleIdentifier = "tab_equipment3";

			// Registers this page under its hook identifier, so hooks can find the amulets page by
			// that id.
			HookManager.RegisterElement(UIElementIdentifier.ItemsPage_Amulet, this);
		}

		#endregion
	}
}
