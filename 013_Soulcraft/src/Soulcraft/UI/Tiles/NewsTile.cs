/*
 * Shows a news item on a tile and opens a news popup with its full details. The date and short
 * info text live in two child labels, while the full news text and a URL are kept as plain
 * properties. Opening the details fills a cloned copy of the tile and the shared news popup from
 * this tile's values.
 */
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers.Preloading;

using Color = Delta.Utilities.Datatypes.Color;
using Delta.UserInterface.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Scenes.Popups.Menu;

namespace Soulcraft.UI.Tiles {
	/// <summary>
	/// A tile for announcing a message.
	/// </summary>
	[HideFromEditor]
	[UICache]
	public class NewsTile : BaseTile {
		#region Variables
		protected Label dateLabel;
		protected Label newsLabel;
		#endregion
		/// <summary>
		/// Date and InfoText read and write through the labels found in AssignReferences. Before
		/// those exist, reads return "" and writes are dropped.
		/// </summary>
		public string Date {
			get { return (dateLabel == null) ? "" : dateLabel.Text; }
			set { if (dateLabel != null) dateLabel.Text = value; }
		}
		public string InfoText {
			get { return (newsLabel == null) ? "" : newsLabel.Text; }
			set { if (newsLabel != null) newsLabel.Text = value; }
		}
		public string NewsText { get; set; }
		public string URL { get; set; }
		/// <summary>
		/// Creates a new NewsTile.
		/// </summary>
		public NewsTile() : this( false ) { }
		/// <summary>
		/// Creates a new NewsTile.
		/// </summary>
		/// <param name="constructFromContent">Indicates whether the object shall be build by content.</param>
		public NewsTile(bool constructFromContent) : base(constructFromContent) {
			this.contentName = "NewsTile";
			// NewsText and URL start as "" so the popup receives empty text rather than null when
			// they are never set.
			NewsText = "";
			URL = "";
		}
		public override void AssignReferences() {
			base.AssignReferences();
			dateLabel = GetChild<Label>("Date", true);
			newsLabel = GetChild<Label>("News", true);
		}
		public override void InitializeCustomElements() {
			base.InitializeCustomElements();
			detailsPopup = Program.RootScene.GetUIInstance<NewsPopup>();
		}
		protected override void OnOpenDetailsPopup(BaseElement sender) {
			// The clone gets InfoText, NewsText and Date but not URL; the URL and this tile's
			// Title go to the popup instead.
			NewsTile tile = Program.RootScene.GetClonedTile<NewsTile>();
			tile.InfoText = InfoText;
			tile.NewsText = NewsText;
			tile.Date = Date;
			NewsPopup popup = detailsPopup as NewsPopup;
			popup.HeaderText = Title;
			popup.DetailText = NewsText;
			popup.URL = URL;
			popup.LeftCard = tile;
			// The popup and its left card are filled before the base handler runs.
			base.OnOpenDetailsPopup(sender);
		}
	}
}
