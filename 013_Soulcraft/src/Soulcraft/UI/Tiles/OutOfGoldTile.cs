using BralaVan;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Color = Delta.Utilities.Datatypes.Color;

namespace Soulcraft.UI.Tiles {
	/// <summary>
	/// A tile to lead to gold in-app purchases
	/// </summary>
	[UICache]
	class OutOfGoldTile : BaseTile {
		#region Variables
		private Label timerLabel;
		private Panel picture;
		#endregion
		/// <summary>
		/// Creates a new OutOfGoldTile.
		/// </summary>
		public OutOfGoldTile() : this( false ) { }
		/// <summary>
		/// Creates a new OutOfGoldTile.
		/// </summary>
		/// <param name="constructFromContent">Indicates whether the object shall be build by content.</param>
		public OutOfGoldTile(bool constructFromContent) : base(constructFromContent) {
			// Reuses the heart tile layout, so the child names below are the ones from that
			// layout.
			contentName = "HeartTile";
		}
		public override void AssignReferences() {
			base.AssignReferences();
 
			Title = Localization.Get( "tilehead_insufficient_gold" );
			timerLabel = GetChild<Label>("Time", true);
			// This tile has no countdown, so the timer label from the shared layout is hidden.
			timerLabel.Visible = false;
			picture = GetChild<Panel>("HeartPicture", true);
			// Assumes the layout has a "HeartPicture" panel; it is used without a null check.
			picture.DefaultMaterial.Name = "Goldpack05Dollar";
		}
	}
}
