/*
 * Base class for tiles that start a level identified by LocationId and LevelId. Refresh looks both
 * up in MetaLevelData to choose the picture, title and mode icon. Play copies LevelType,
 * Difficulty and DifficultyLevel onto the looked-up level. It then either starts the level or,
 * when the player's menu health is below 100, opens a health recovery popup that holds the pending
 * level. SetRewardLabelText turns the difficulty into a percentage label for derived tiles.
 */
using Soulcraft.UI.Scenes.Popups.Menu;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Base;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.I18n;
using Soulcraft.Level;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.Campaign;

namespace Soulcraft.UI.Tiles {
	/// <summary>
	/// A tile to play a level.
	/// </summary>
	[HideFromEditor]
	public abstract class PlayTile : BaseTile {
		#region Variables
		private DifficultyType difficulty;
		private int locationId;
		private int levelId;
		protected Panel gameModePicturePanel;
		protected Panel locationPicturePanel;
		protected Panel soulRewardPanel;
		protected Label soulRewardLabel;
		protected CampaignLevel campaignLevel;
		#endregion
		public DifficultyType Difficulty {
			get { return difficulty; }
			set { difficulty = value; }
		}
		public int LocationId {
			get { return locationId; }
			set { locationId = value; }
		}
		public int LevelId {
			get { return levelId; }
			set { levelId = value; }
		}
		public int DifficultyLevel { get; set; }
		public int Index { get; set; }
		public LevelType LevelType { get; set; }
		/// <summary>
		/// Where a tile sits on a path of connected tiles.
		/// </summary>
		public enum PathLayoutType {
			None,
			Start,
			Connector,
			End
		}
		/// <summary>
		/// Creates a new PlayTile.
		/// </summary>
		public PlayTile() : this( false ) { }
		/// <summary>
		/// Creates a new PlayTile.
		/// </summary>
		/// <param name="constructFromContent">Indicates whether the object shall be build by content.</param>
		public PlayTile(bool constructFromContent) : base(constructFromContent) {
			// -1 means no location or level has been chosen yet. Refresh stops early while
			// LocationId is -1 or LevelId is 0 or less.
			locationId = -1;
			levelId = -1;
			DifficultyLevel = 1;
			difficulty = DifficultyType.Easy;
			campaignLevel = null;
			LevelType = LevelType.Custom;
		}
		public override void AssignReferences() {
			gameModePicturePanel = GetChild<Panel>("GameModeIcon", true);
			locationPicturePanel = GetChild<Panel>("LocationPicture", true);
			base.AssignReferences();
		}
		public override void Refresh() {
			base.Refresh();
			var player = Program.RootScene.Player;
			if ( player == null )
				return;
			// For example, with LocationId 3 and LevelId 0, the tile keeps only what base.Refresh
			// set and shows no location picture or mode icon.
			if ( LocationId == -1 || LevelId <= 0 )
				return;
			var location = MetaLevelData.Get( LocationId );
			var level = MetaLevelData.Get( LocationId, LevelId );
			// Survival has no level of its own in a location's catalogue, so the location stands
			// for it.
			if ( level == null ) {
				locationPicturePanel.DefaultMaterial.Name = location.LocationIconName;
				this.Title = Localization.Get( location.Name );
				return;
			}
			// If the mode icon name equals "Gamemode05", the location's boss picture and its boss
			// name are shown. The boss name is used as it is, without Localization.Get.
			if ( level.ModeIconName.CompareTo( "Gamemode05" ) == 0 ) {
				locationPicturePanel.DefaultMaterial.Name = location.BossPictureName;
				this.Title = location.BossName;
			}
			else {
				// An empty IconName falls back to the location's icon.
				locationPicturePanel.DefaultMaterial.Name = ( level.IconName != "" ) ? level.IconName : location.LocationIconName;
				this.Title = Localization.Get( location.Name);
			}
			locationPicturePanel.DefaultMaterial.KeepAspectRatio = Delta.UserInterface.LayoutProperties.KeepAspectRatioType.Auto;
			// The mode icon is made visible only on this path. The early returns above leave its
			// visibility as it was.
			gameModePicturePanel.Visible = true;
			gameModePicturePanel.DefaultMaterial.Name = level.ModeIconName;
		}
		/// <summary>
		/// Called when player tries to play a level.
		/// </summary>
		public void Play() {
			// The level type and difficulty settings are written onto the combination before it is
			// handed to the popup or to TryStartLevel.
			var combination = MetaLevelData.Get( LocationId, LevelId );
			combination.LevelType = LevelType;
			combination.Difficulty = Difficulty;
			combination.DifficultyLevel = DifficultyLevel;
			bool forceStart = false;
			// Special campaign levels bypass the health check below.
			if ( campaignLevel != null && campaignLevel.Type == CampaignLevelType.Special )
				forceStart = true;
			// Example: MenuHealth 80 on a normal level opens the recovery popup with a heavily
			// wounded health card and the pending level stored. MenuHealth 100, or a Special
			// campaign level, goes straight to TryStartLevel.
			if ( rootScene.Player.MenuHealth < 100 && !forceStart ) {
				var popup = rootScene.GetUIInstance<HealthRecoveryPopup>();
				var tile = rootScene.GetClonedTile<HealthTile>();
				tile.State = HealthState.HeavilyWounded;
				popup.LeftCard = tile;
				popup.PendingMetaLevel = combination;
				popup.PendingCampaignLevel = campaignLevel;
				// Any open popup is closed first so the recovery popup replaces it.
				rootScene.ClosePopupScene();
				rootScene.OpenPopupScene( popup );
			}
			else
				rootScene.TryStartLevel( combination, campaignLevel );
		}
		/// <summary>
		/// soulRewardLabel is never assigned in this class, so it must be set before this runs.
		/// Easy and Tutorial share "+25%". Any difficulty not listed leaves the label text
		/// unchanged.
		/// </summary>
		protected void SetRewardLabelText() {
			switch ( Difficulty ) {
				case DifficultyType.Easy:
				case DifficultyType.Tutorial:
				soulRewardLabel.Text = "+25%";
				break;
				case DifficultyType.Medium:
				soulRewardLabel.Text = "+50%";
				break;
				case DifficultyType.Hard:
				soulRewardLabel.Text = "+100%";
				break;
				case DifficultyType.VeryHard:
				soulRewardLabel.Text = "+150%";
				break;
				case DifficultyType.Insane:
				soulRewardLabel.Text = "+200%";
				break;
			}
		}
	}
}
