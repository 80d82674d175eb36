/*
 * Shows a matchmaking screen that compares the local player with an opponent, then starts an arena
 * level when the screen is tapped. The constructor loads the layout and caches its named labels
 * and item widgets. Open copies the player from MasterScene into the left side.
 * ScreenControlClicked builds the level data and hands control to a LoadingScene. MasterScene
 * fills MatchmakingHash from a received NFC message before it switches to this scene.
 */
using System.Globalization;

using Soulcraft.Level;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Network;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Labels;
using Soulcraft.UI.Widgets;
using Soulcraft.UI.Widgets.ShopItemWidgets;

using Delta.Utilities.Helpers;
using Delta.Utilities.Datatypes;
using Delta.Scenes.BaseUI;
using Delta.InputSystem;

namespace Soulcraft.Scenes
{
	/// <summary>
	/// Scene with matchmaking stuff
	/// </summary>
	public class MultiplayerScene : SoulcraftScene
	{
		
		private bool matchmakingFinished;

		/// <summary>
		/// Kept by the fill methods so the click handler can read their levels; enemy stays null
		/// until FillEnemyData runs.
		/// </summary>
		private BasePlayer player;
		private BasePlayer enemy;
		
		private Button screenControl;
		
		private Label statusLabel;
		
		// player side
		private Label playerNameLabel;
		private Label playerLevelLabel;
		private Label playerItemLevelLabel;
		private Label playerVictoryCountLabel;
		private Label playerPotionCountLabel;
		
		private ItemWidget playerWeaponItem;
		private ItemWidget playerAmuletItem;
		private ItemWidget playerBootsItem;
		private ItemWidget playerArmorItem;
		
		// enemy side
		private Label enemyNameLabel;
		private Label enemyLevelLabel;
		private Label enemyItemLevelLabel;
		private Label enemyVictoryCountLabel;
		private Label enemyPotionCountLabel;
		
		private ItemWidget enemyWeaponItem;
		private ItemWidget enemyAmuletItem;
		private ItemWidget enemyBootsItem;
		private ItemWidget enemyArmorItem;

		/// <summary>
		/// Set by MasterScene.Tick from a received NFC message just before it switches here; empty
		/// otherwise.
		/// </summary>
		public string MatchmakingHash { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="MultiplayerScene" /> class.
		/// </summary>
		public MultiplayerScene()
			: base( Scenes.MultiplayerScene )
		{
			// load ui
			this.Load( "MultiplayerScene" );
			// init var
			this.MatchmakingHash = "";
			this.player = null;
			this.enemy = null;
			
			// GetChild results are cast with as, so a missing or differently typed element in the
			// loaded layout leaves the field null, and the first Text or Item assignment on it
			// then throws.
			this.playerNameLabel = this.GetChild("PlayerNameLabel") as Soulcraft.UI.Labels.Label;
			this.playerLevelLabel = this.GetChild("PlayerLevelLabel") as Soulcraft.UI.Labels.Label;
			this.playerItemLevelLabel = this.GetChild("PlayerItemLevelLabel") as Soulcraft.UI.Labels.Label;
			this.playerVictoryCountLabel = this.GetChild("PlayerVictoryLabel") as Soulcraft.UI.Labels.Label;
			this.playerPotionCountLabel = this.GetChild("PlayerPotionLabel") as Soulcraft.UI.Labels.Label;
			
			this.playerWeaponItem = this.GetChild("PlayerWeaponItem") as Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget;
			this.playerAmuletItem = this.GetChild("PlayerAmuletItem") as Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget;
			this.playerBootsItem = this.GetChild("PlayerBootsItem") as Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget;
			this.playerArmorItem = this.GetChild("PlayerArmorItem") as Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget;
			
			this.enemyNameLabel = this.GetChild("EnemyNameLabel") as Soulcraft.UI.Labels.Label;
			this.enemyLevelLabel = this.GetChild("EnemyLevelLabel") as Soulcraft.UI.Labels.Label;
			this.enemyItemLevelLabel = this.GetChild("EnemyItemLevelLabel") as Soulcraft.UI.Labels.Label;
			this.enemyVictoryCountLabel = this.GetChild("EnemyVictoryLabel") as Soulcraft.UI.Labels.Label;
			this.enemyPotionCountLabel = this.GetChild("EnemyPotionLabel") as Soulcraft.UI.Labels.Label;
			
			this.enemyWeaponItem = this.GetChild("EnemyWeaponItem") as Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget;
			this.enemyAmuletItem = this.GetChild("EnemyAmuletItem") as Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget;
			this.enemyBootsItem = this.GetChild("EnemyBootsItem") as Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget;
			this.enemyArmorItem = this.GetChild("EnemyArmorItem") as Soulcraft.UI.Widgets.ShopItemWidgets.ItemWidget;
			
			this.statusLabel = this.GetChild("StatusLabel") as Soulcraft.UI.Labels.Label;
			this.statusLabel.Text = "Searching...";
		
			// A button with no background images, laid over the middle of the scene with its area
			// given in 256ths (x 6.75, y 86.5, width 242.5, height 100), so that panel acts as the
			// tap target that starts the match.
			this.screenControl = new Button() { Design = new UIElementDesign() { Background = null, Hover = null, DisabledBackground = null }, LocalArea = new Rectangle (6.75f / 256, 86.5f / 256, 242.5f / 256, (100f)/256) };
		    this.screenControl.Clicked += this.ScreenControlClicked;
			this.Add (this.screenControl);
		}
		
		/// <summary>
		/// Called when [open].
		/// </summary>
		public override void Open()
		{
			base.Open();
			
			// MasterScene.Player must be set before this scene opens, because FillPlayerData reads
			// its fields without a null check.
			FillPlayerData( MasterScene.Player );
		}
		
		/// <summary>
		/// writes stats of the player into the hud
		/// </summary>
		/// <param name='player'>
		/// The player.
		/// </param>
		private void FillPlayerData( BasePlayer player )
		{
			this.player = player;
			
			// left side
			this.playerNameLabel.Text = player.Name;
			this.playerLevelLabel.Text = player.Level.ToString();
			// Invariant culture keeps a dot as the decimal mark on every device, so an average of
			// 12.04 shows as 12.0.
			this.playerItemLevelLabel.Text = player.GetAverageItemLevel().ToString( "0.0", CultureInfo.InvariantCulture.NumberFormat );
			this.playerVictoryCountLabel.Text = "0";
			this.playerPotionCountLabel.Text = player.Potions.ToString();
			
			// Items must hold at least four entries, read in the fixed order weapon, amulet,
			// boots, armor.
			this.playerWeaponItem.Item = player.Items[ 0 ];
			this.playerAmuletItem.Item = player.Items[ 1 ];
			this.playerBootsItem.Item = player.Items[ 2 ];
			this.playerArmorItem.Item = player.Items[ 3 ];
		}
		
		/// <summary>
		/// writes stats of the enemy into the hud on the right side
		/// </summary>
		/// <param name='enemy'>
		/// The enemy.
		/// </param>
		private void FillEnemyData( BasePlayer enemy )
		{
			this.enemy = enemy;
			
			// right side
			this.enemyNameLabel.Text = enemy.Name;
			this.enemyLevelLabel.Text = enemy.Level.ToString();
			this.enemyItemLevelLabel.Text = enemy.GetAverageItemLevel().ToString( "0.0", CultureInfo.InvariantCulture.NumberFormat );

			this.enemyVictoryCountLabel.Text = "0";
			this.enemyPotionCountLabel.Text = enemy.Potions.ToString();
			
			this.enemyWeaponItem.Item = enemy.Items[ 0 ];
			this.enemyAmuletItem.Item = enemy.Items[ 1 ];
			this.enemyBootsItem.Item = enemy.Items[ 2 ];
			this.enemyArmorItem.Item = enemy.Items[ 3 ];
		}
		
		private void ScreenControlClicked( BaseUIElement sender, Command inputData )
		{
			inputData.IsHandled = true;
			// create dummy level meta data
			MetaLevel levelData = new MetaLevel() { Name = "location_china", FileName = "05_1Arena", IconName = "GametypeArena" };
			// determine new level Meta data
			levelData.Tier = MathHelper.Max( this.player.Level, ( this.enemy != null ? this.enemy.Level : 0 ) ) + 1;
			
			// before entering level we should disable NFC
			this.MasterScene.DeactivateNfc();
			
			// perpare starting vars and so on
			this.player.PrepareStartLevel();
			
			LoadingScene scene = new LoadingScene( MasterScene, levelData );
			// The switch bypasses MasterScene.Next, so MasterScene's current scene id and back
			// stack are not changed by this transition.
			Close(); scene.Open();
		}
	}
}
