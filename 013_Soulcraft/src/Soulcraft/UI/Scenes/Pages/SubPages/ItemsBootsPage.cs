namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	using System;
	using Soulcraft.Equipment;
	using Soulcraft.UI.Hooks;

	/// <summary>
	/// ItemsBootsPage
	/// </summary>
	[Delta.UserInterface.Base.HideFromEditor]
	[Delta.Utilities.Helpers.Preloading.UICache]
	public class ItemsBootsPage : BaseItemsPage
	{
		#region "Constructors"

		/// <summary>
		/// Define custom parameterless constructor so we can cache the object which has to be constructed without any parameters
		/// </summary>
		public ItemsBootsPage() : this(false)
		{

		}

		/// <summary>
		/// Construct the <see cref="ItemsBootsPage"/>
		/// </summary>
		public ItemsBootsPage(Boolean constructFromContent) : base(constructFromContent)
		{
			// The base page lists only boots; the three hint keys below feed the card shown with
			// it.
			this.ItemType = EquipmentType.Boots;

			this.sarielsHintTextLoca = "tilecontent_sariel_equipment_boots";
			this.sarielsPopupHeaderTextLoca = "popuphead_equipment_boots";
			this.sarielsPopupLongTextLoca = "popuptext_equipment_boots";

			// Must name the card panel in the page content so the base page can find the panel
			// that holds the tiles.
			this.contentName = "CardPanel";
			this.TitleIdentifier = "tab_equipment4";

			// Registers this page under its hook identifier, so hooks can find the boots page by
			// that id.
			HookManager.RegisterElement(UIElementIdentifier.ItemsPage_Boots, this);
		}

		#endregion
	}
}
