using System.Collections.Generic;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.I18n;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Controls;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Soulcraft.Helpers;
using Soulcraft.Level;
using Delta.Utilities.Datatypes.AntiHack;
using Soulcraft.Entities.Units.Player;
using RandomHelper = Soulcraft.Helpers.RandomHelper;

namespace Soulcraft.UI.Scenes.Pages.SubPages;

/// <summary>
/// Subpage of the play page for the play custom game mode.
/// </summary>
[HideFromEditor]
[UICache]
public class PlayCustomPage : BasePlayPage
{
	/// <summary>
	/// Index of the tile that was played last, stored at the player.
	/// </summary>
	public int LastPlayedTileIndex 
	{ 
		get 
		{
			return rootScene.Player.LastCustomIndex;
		} 
		set
		{
			rootScene.Player.LastCustomIndex = value;
		}
	}

	public int LastSelectedLevelId 
	{ 
		get 
		{
			return rootScene.Player.LastSelectedLevelId;
		} 
		set
		{
			rootScene.Player.LastSelectedLevelId = value;
		}
	}

	public int LastSelectedDifficultLevel 
	{ 
		get 
		{
			return rootScene.Player.LastSelectedDifficultyLevel;
		} 
		set
		{
			rootScene.Player.LastSelectedDifficultyLevel = value;
		}
	}

	/// <summary>
	/// Reference to the location tile, that is currently selected by the player
	/// </summary>
	private LocationTile selectedTile;

	/// <summary>
	/// Local cache for recently used tiles. We do not need to remake tiles that are still valid
	/// </summary>
	private List<BaseTile> localTileCache;
	
	/// <summary>
	/// Whether the player is online or not.
	/// </summary>
	private bool isOnline;

	/// <summary>
	/// Constructs this scene
	/// </summary>
	public PlayCustomPage() : this(false) { }

	/// <summary>
	/// Constructs this scene
	/// </summary>
	/// <param name="constructFromContent">Whether this scene should be constructed from the playpage content file</param>
	public PlayCustomPage(bool constructFromContent) : base(constructFromContent)
	{
		contentName = "CardPanel";
		TitleIdentifier = "tab_play3";
		selectedTile = null;

		BaseElement.HookManager.RegisterElement( UIElementIdentifier.PlayPage_ClaimCustom, this );
	}

	/// <summary>
	/// Creates all page controls when opened first time
	/// </summary>
	public override void Open()
	{
		base.Open();
		// The sync check runs before the online check and the content update, so any data from a
		// started sync can be picked up when the page refreshes.
		if (CheckForSync())
			StartSync();
		isOnline = NetworkHelper.IsOnline();
		UpdatePageContent();
	}

	/// <summary>
	/// Destroys all page controls when closed matching Open function
	/// </summary>
	public override void Close()
	{
		base.Close();
		selectedTile = null;
		localTileCache = null;
	}

	/// <summary>
	/// Called when the active tile is changed
	/// </summary>
	/// <param name="active">The new aktive tile</param>
	/// <param name="wasActive">The previouse active tile</param>
	/// <param name="changedOnAdding">Whether the change was caused through adding a new tile</param>
	protected override void ActiveTileChanged( BaseControl active, BaseControl wasActive, bool changedOnAdding )
	{
		base.ActiveTileChanged( active, wasActive, changedOnAdding );

		//Special tile was selected
		if( active is LocationTile )
			selectedTile = active as LocationTile;
		UpdateButtons();
	}

	/// <summary>
	/// Adds and updates all LocationTiles for this page
	/// </summary>
	public override void UpdatePageContent()
	{
		base.UpdatePageContent();

		BaseTile first = null;

		//Setup local tile cache if not already set up.
		if( localTileCache == null || localTileCache.Count == 0 )
		{
			//Update all tiles
			TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
			// Existing tiles are moved out of the panel into the pool, so the Get calls below can
			// reuse them instead of building new ones.
			tileCache.MoveFromScrollablePanel( cardPanel );

			localTileCache = new List<BaseTile>();

			HintTile newHint = tileCache.Get<HintTile>();
			newHint.SarielsHintText = Localization.Get( "tilecontent_sariel_play_custom" );
			newHint.SarielsPopupHeaderText = Localization.Get( "popuphead_play_custom" );
			newHint.SarielsPopupLongText = Localization.Get( "popuptext_play_custom" );
			newHint.Refresh();
			cardPanel.AddContent( newHint );

			//First add selection tile
			CustomSelectionTile selectionTile = tileCache.Get<CustomSelectionTile>();
			selectionTile.OwnerPage = this;
			selectionTile.RewardType = rootScene.Player.CustomBonusSelectionType;
			selectionTile.ShowDetailsButton = false;
			cardPanel.AddContent( selectionTile );

			// Get locations:
			List<KeyValuePair<int, LocationTile>> lockedLocations = new List<KeyValuePair<int, LocationTile>>();
			List<LocationTile> unlockedLocations = new List<LocationTile>();
			
			//Add normal location tiles
			for( int i = 1; i < MetaLevelData.Count; i++ )
			{
				LocationTile tile = tileCache.Get<LocationTile>();
				// Normal location tiles always show level 1 of their location. Only the boss tile
				// and a restored last-played tile use another level.
				tile.LevelId = 1;
				tile.LocationId = i;
				tile.DifficultyLevel = rootScene.Player.Level;
				tile.Index = i + 1;
				tile.ShowDetailsButton = false;
				tile.IsGamemodeVisible = true;

				// Add tile to corresponding list, based on player's level.
				MetaLocation location = MetaLevelData.Get( i );
				// Owned locations go first in their data order. Locked ones are gathered with
				// their required character level so they can be sorted afterwards.
				if(location.IsOwnedLocation( rootScene.Player ))
				{
					unlockedLocations.Add(tile);
					
					if( first == null ) //first entry is not a warlord
						first = tile;
				}
				else
				{
					lockedLocations.Add(new KeyValuePair<int, LocationTile>(location.RequiredCharacterLevel, tile));
				}
				tile.Refresh();
			}
			
			//Add to local cache
			foreach(LocationTile unlocked in unlockedLocations)
			{
				localTileCache.Add(unlocked);
			}
			
			// Sort locked based on their character level.
			lockedLocations.Sort((first, second) => first.Key.CompareTo(second.Key));
			
			//Add to local cache
			foreach( KeyValuePair<int, LocationTile> lockedLocation in lockedLocations)
			{
				localTileCache.Add(lockedLocation.Value);
			}

			if( unlockedLocations != null && unlockedLocations.Count > 0 )
			{
				// RandomInt(0, Count) is used as an index into unlockedLocations, so the upper
				// bound is treated as exclusive; the Count > 0 check above keeps it from being
				// called on an empty range.
				int tileIndex = RandomHelper.RandomInt( 0, unlockedLocations.Count );
				LocationTile temp = unlockedLocations[ tileIndex ];

				int fitBoss = 5;
				// Finds the highest boss level (1 to 5) of the chosen location the player already
				// meets. The first level whose required level exceeds the player's level ends the
				// scan, so if level 3 is too high, fitBoss becomes 2. If all five fit, fitBoss
				// stays 5.
				for( int i = 1; i < 6; i++ )
				{
					MetaLevel level = MetaLevelData.Get( temp.LocationId, i );
					if( rootScene.Player.Level < level.GetRequiredLevel() )
					{
						fitBoss = i - 1;
						break;
					}
				}

				// Picks a level from 1 to fitBoss, for example 1 or 2 when fitBoss is 2. If even
				// level 1 is too high, fitBoss is 0 and the range becomes (1, 1).
				int customLevel = RandomHelper.RandomInt( 1, (fitBoss + 1) );

				//Add warlord tile
				LocationTile tempTile = tileCache.Get<LocationTile>();
				tempTile.LevelId = customLevel;
				tempTile.LocationId = temp.LocationId;
				tempTile.DifficultyLevel = rootScene.Player.Level;
				// The boss tile takes Index 1 and the normal location tiles take i + 1, starting
				// at 2. Each index stays unique, which lets LastPlayedTileIndex find the same tile
				// again after a rebuild.
				tempTile.Index = 1;
				tempTile.ShowDetailsButton = false;
				tempTile.IsGamemodeVisible = false;
				tempTile.Refresh();
				// Inserted at position 0 so the boss tile comes before all owned and locked
				// locations, and it replaces the owned tile as the preselected one.
				localTileCache.Insert( 0, tempTile );

				first = tempTile;
			}

			//Add again, because we moved them out previously
			foreach( BaseTile tile in localTileCache )
				cardPanel.AddContent( tile );
		}

		//Update existing tiles
		if( LastPlayedTileIndex != 0 )
		{
			foreach( BaseTile tile in localTileCache )
			{
				if( tile is LocationTile )
				{
					LocationTile locationTile = tile as LocationTile;
					if( locationTile.Index == LastPlayedTileIndex )
					{
						locationTile.LevelId = LastSelectedLevelId;
						locationTile.DifficultyLevel = LastSelectedDifficultLevel;
						first = locationTile;
					}
					locationTile.Refresh();
				}
			}
		}

		//Select the first active tile
		if( first != null )
			SetActiveTile( first );
	}

	/// <summary>
	/// The first button was clicked on some location
	/// </summary>
	/// <param name="sender">The button sender</param>
	protected override void Button1Clicked( BaseControl sender )
	{
		base.Button1Clicked( sender );
		if( sender is ActionButton )
		{
			ActionButton button = sender as ActionButton;
			switch( button.ActionState )
			{
				case ActionButtonState.Gold:
					selectedTile?.BuyLocationForGold();
					break;
				case ActionButtonState.Free:
					selectedTile?.ClaimLocationForFree();
					break;
				case ActionButtonState.Heart:
					rootScene.SwitchTab(typeof(Scenes.Pages.MainPages.ElixirPage), typeof(ElixirPotionsPage));
					break;
			}
		}

		//Refresh with new sync information
		localTileCache = null;
		UpdatePageContent();
	}

	/// <summary>
	/// The second button was clicked on some location
	/// </summary>
	/// <param name="sender">The button sender</param>
	protected override void Button2Clicked( BaseControl sender )
	{
		base.Button2Clicked( sender );
		if( sender is ActionButton )
		{
			ActionButton button = sender as ActionButton;
			switch( button.ActionState )
			{
				case ActionButtonState.Souls:
					selectedTile?.BuyLocationForSoul();
					break;
				case ActionButtonState.Heart:
					rootScene.SwitchTab(typeof(Scenes.Pages.MainPages.ElixirPage), typeof(ElixirPotionsPage));
					break;
			}
		}

		//Refresh with new sync information
		localTileCache = null;
		UpdatePageContent();
	}

	/// <summary>
	/// The start multiplayer button was clicked
	/// </summary>
	/// <param name="sender">The button sender</param>
	protected override void Button3Clicked( BaseControl sender )
	{
		base.Button3Clicked( sender );

		// Without a guardian spirit the player is sent to a popup instead. Any open popup is
		// closed first so the new one can open.
		if(rootScene.Player.GuardianSpirit == null)
		{
			if( rootScene.IsAnyPopupOpen() )
				rootScene.ClosePopupScene();
			
			NoGuardianEquippedPopup popup = rootScene.GetUIInstance<NoGuardianEquippedPopup>();
			popup.SetupNoGuardianPopup();
			rootScene.OpenPopupScene( popup );
			return;
		}

		if( selectedTile != null )
		{
			PlayPage playPage = ParentPage as PlayPage;
			playPage.SelectedMultiplayerLevel = MetaLevelData.Get( selectedTile.LocationId, selectedTile.LevelId );
			playPage.SelectedMultiplayerLevel.Difficulty = selectedTile.Difficulty;
			playPage.SelectedMultiplayerLevel.DifficultyLevel = selectedTile.DifficultyLevel;
			// Clears the campaign level so the multiplayer page uses only the custom level chosen
			// here.
			playPage.SelectedCampaignLevel = null;
			playPage.LastSelectedGameMode = this;
			Program.RootScene.SwitchTab( typeof( PlayPage ), typeof( PlayMultiplayerPage ) );
		}
	}

	/// <summary>
	/// The play button was clicked
	/// </summary>
	/// <param name="sender">The button sender</param>
	protected override void Button4Clicked( BaseControl sender )
	{
		base.Button4Clicked( sender );
		// Play button
		if( sender is ActionButton )
		{
			ActionButton button = sender as ActionButton;
			switch( button.ActionState )
			{
				case ActionButtonState.Play:
					// selectedTile is not null-checked here, unlike the purchase buttons. The Play
					// state is only set up for an unlocked location tile, and that sets
					// selectedTile first.
					selectedTile.Play();
					// Stored on the player so the next UpdatePageContent can reselect this tile
					// with the same level and difficulty.
					LastPlayedTileIndex = selectedTile.Index;
					LastSelectedLevelId = selectedTile.LevelId;
					LastSelectedDifficultLevel = selectedTile.DifficultyLevel;
					break;
			}
		}
	}

	/// <summary>
	/// Updates what buttons should be visible and what their actionstate should be.
	/// </summary>
	public void UpdateButtons()
	{
		if( activeTile != null )
		{
			//Default empty buttons
			buttonBar[ 0 ].Visible = false;
			buttonBar[ 1 ].Visible = false;
			buttonBar[ 2 ].Visible = false;
			buttonBar[ 3 ].Visible = false;
			lowPotionsButtonIndex = -1;

			//If a location tile
			if( activeTile is LocationTile )
			{
				MetaLocation activeLocation = MetaLevelData.Get( ( activeTile as LocationTile ).LocationId );

				//Handle locations
				if( ( activeTile as LocationTile ).IsLocationLocked )
				{
					// A gold price of zero or less means the location can be claimed for free.
					if( (long)( activeTile as LocationTile ).LocationGoldPrice > 0 )
					{
						rootScene.SetupButton( buttonBar[ 0 ], ActionButtonState.Gold, ( activeTile as LocationTile ).LocationGoldPrice, true );
						buttonBar[ 0 ].ButtonLabel.Text = Localization.Get( "button_unlock_amount", ( activeTile as LocationTile ).LocationGoldPrice.GetValue().ToString() );
					}
					else
					{
						rootScene.SetupButton( buttonBar[ 0 ], ActionButtonState.Free, (SecureLong) 0L, true );
					}
				}
				else
				{
					//Handle level buttons
					rootScene.SetupButton( buttonBar[ 3 ], ActionButtonState.Play, (SecureLong) 0L, true );
					buttonBar[ 3 ].Enable = !( activeTile as LocationTile ).IsLevelLocked;
				}

				//Handle potion low stock
				if( buttonBar[ 3 ] != null )
				{
					// The potion button is shown only when Play is visible and enabled and no
					// tutorial is running. It takes slot 0, which is unused while the location is
					// unlocked.
					if( buttonBar[ 3 ].ActionState == ActionButtonState.Play && buttonBar[ 3 ].Visible && buttonBar[ 3 ].Enable
						&& rootScene.Player.TutorialState == Soulcraft.Tutorial.MenuTutorialState.Finished )
					{
						// With 2 or fewer potions the button is set up highlighted. With more, but
						// below the maximum, it is set up plain with a "get potions" label. At the
						// maximum, no potion button is shown.
						if( rootScene.Player.Potions <= 2 )
						{
							rootScene.SetupButton( buttonBar[ 0 ], ActionButtonState.Heart, (SecureLong)(long)rootScene.Player.Potions, true );
							lowPotionsButtonIndex = 0;
						}
						else if( rootScene.Player.Potions < BasePlayer.MaxPotionCount )
						{
							rootScene.SetupButton( buttonBar[ 0 ], ActionButtonState.Heart, (SecureLong)(long)rootScene.Player.Potions, false );
							buttonBar[ 0 ].ButtonLabel.FontColor = Color.White;
							buttonBar[ 0 ].ButtonLabel.Text = Localization.Get( "button_get_potions" );
							lowPotionsButtonIndex = 0;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Resets the active tile.
	/// </summary>
	public override void ResetActiveTile()
	{
		// Reset the hint message
		List<HintTile> hintTiles = cardPanel.GetContent<HintTile>();
		if( hintTiles.Count > 0 )
		{
			// Clears any timer on the hint and puts back the default text before the base class
			// resets the active tile.
			hintTiles[ 0 ].TimerType = TilesTimerType.None;
			hintTiles[ 0 ].SarielsHintText = Localization.Get( "tilecontent_sariel_play_custom" );
			hintTiles[ 0 ].Refresh();
		}

		base.ResetActiveTile();
	}
}
