namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	using System;
	using Soulcraft.Equipment;
	using Soulcraft.UI.Hooks;

	/// <summary>
	/// ItemsHelmetsPage
	/// </summary>
	[Delta.UserInterface.Base.HideFromEditor]
	[Delta.Utilities.Helpers.Preloading.UICache]
	public class ItemsHelmetsPage : BaseItemsPage
	{
		#region "Constructors"

		/// <summary>
		/// Define custom parameterless constructor so we can cache the object which has to be constructed without any parameters
		/// </summary>
		public ItemsHelmetsPage() : this(false)
		{

		}

		/// <summary>
		/// Construct the <see cref="ItemsHelmetsPage"/>
		/// </summary>
		public ItemsHelmetsPage(Boolean constructFromContent) : base(constructFromContent)
		{
			// The base page lists only helmets; the three hint keys below feed the card shown with
			// it.
			this.ItemType = EquipmentType.Helmet;

			this.sarielsHintTextLoca = "tilecontent_sariel_equipment_helmets";
			this.sarielsPopupHeaderTextLoca = "popuphead_equipment_helmets";
			this.sarielsPopupLongTextLoca = "popuptext_equipment_helmets";

			// Must name the card panel in the page content so the base page can find the panel
			// that holds the tiles.
			this.contentName = "CardPanel";
			this.TitleIdentifier = "tab_equipment6";

			// Registers this page under its hook identifier, so hooks can find the helmets page by
			// that id.
			HookManager.RegisterElement(UIElementIdentifier.ItemsPage_Helmet, this);
		}

		#endregion
	}
}
