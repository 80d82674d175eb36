using Delta.UserInterface.Controls;
using Delta.UserInterface.Base;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Helpers;
using BralaVan;
using Soulcraft.Engine;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Equipment;
using Soulcraft.Helpers;
using Soulcraft.Skills;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using System;

namespace Soulcraft.UI.Scenes.Pages.SubPages
{
	/// <summary>
	/// Play sub-page base: makes the low-potion button wobble and gates the daily server sync.
	/// </summary>
	public class BasePlayPage : BaseSubPage
	{
		private const float PotionWobbleSpeed = 0.25f;
		private const float PotionWobbleRange = 0.00075f;

		/// <summary>
		/// At or below this many potions the button at lowPotionsButtonIndex wobbles.
		/// </summary>
		protected const int LowPotionsWarning = 2;

		protected int lowPotionsButtonIndex;

		protected DateTime lastSyncTime;

		/// <summary>
		/// Whether the page shows its own content or the preparation for a game.
		/// </summary>
		protected PlayPageState playPageState;

		public BasePlayPage() : this(false)
		{
		}

		public BasePlayPage(bool constructFromContent) : base(constructFromContent)
		{
			// -1 means no button wobbles until a subclass sets an index.
			lowPotionsButtonIndex = -1;
			playPageState = PlayPageState.Default;
		}

		protected override void UpdateControl()
		{
			base.UpdateControl();

			if (Visible && lowPotionsButtonIndex >= 0 && buttonBar[lowPotionsButtonIndex] != null && buttonBar[lowPotionsButtonIndex].Visible && rootScene.Player != null && rootScene.Player.Potions <= LowPotionsWarning)
			{
				// Adds a sine offset of at most ±0.00075 each frame; the wobble comes from the
				// sign changing over time.
				buttonBar[lowPotionsButtonIndex].Scale += PotionWobbleRange * MathHelper.Sin(Time.Milliseconds * PotionWobbleSpeed * 2.0f);
			}
		}

		public override void Open()
		{
			base.Open();

			// A page always opens on its own content, not on the preparation for a game.
			playPageState = PlayPageState.Default;
		}

		/// <summary>
		/// Turns to the preparation for the game: the tiles of the potions, boosters and items the
		/// player goes in with, and the play button.
		/// </summary>
		protected virtual void DecideOnPrePlayState()
		{
			playPageState = PlayPageState.PrePlayState;
			SwitchTiles(delegate
			{
				TileCache<BaseTile> tileCache = new TileCache<BaseTile>();
				tileCache.MoveFromScrollablePanel(cardPanel);
				GeneratePrePlayTiles(tileCache);
			}, SetupButtons);
			SetupButtons();
		}

		/// <summary>
		/// Adds the tiles shown before a game starts.
		/// </summary>
		protected virtual void GeneratePrePlayTiles(TileCache<BaseTile> tileCache, bool potions = true, bool boosters = true, bool items = true)
		{
			if (potions)
			{
				cardPanel.AddContent(tileCache.Get<PotionTile>());
			}

			if (boosters)
			{
				cardPanel.AddContent(tileCache.Get<BoosterOverviewTile>());
			}

			if (items)
			{
				cardPanel.AddContent(tileCache.Get<EquippedItemsTile>());
			}
		}

		/// <summary>
		/// Sets the buttons of the page. Before a game the page offers going back and playing.
		/// </summary>
		protected virtual void SetupButtons()
		{
			if (playPageState == PlayPageState.PrePlayState)
			{
				HideAllButtons();
				rootScene.SetupButton(buttonBar[0], ActionButtonState.Back);
				rootScene.SetupButton(buttonBar[3], ActionButtonState.Play);
			}
		}

		/// <summary>
		/// Starts the game when the play button is pressed.
		/// </summary>
		protected virtual void TryStart()
		{
			StartPlaying();
		}

		protected virtual void StartPlaying()
		{
		}

		protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
		{
			base.ActiveTileChanged(active, wasActive, changedOnAdding);
			SetupButtons();
		}

		protected override void Button1Clicked(BaseControl sender)
		{
			base.Button1Clicked(sender);

			// Back from the preparation shows the page's own content again.
			if (playPageState == PlayPageState.PrePlayState)
			{
				playPageState = PlayPageState.Default;
				SwitchTiles(UpdatePageContent, SetupButtons);
			}
		}

		protected override void Button4Clicked(BaseControl sender)
		{
			base.Button4Clicked(sender);

			if (buttonBar[3].ActionState == ActionButtonState.Play)
			{
				TryStart();
			}
		}

		public virtual void ResetActiveTile()
		{
			if (activeTile != null)
			{
				ActiveTileChanged(activeTile, null, false);
			}
		}

		protected bool CheckForSync()
		{
			// Sync only after the daily reset, at most once per 60 seconds, and only when online.
			if (DateTime.UtcNow > rootScene.GetNextResetTime())
			{
				if ((DateTime.UtcNow - lastSyncTime).TotalSeconds > 60)
				{
					return NetworkHelper.IsOnline();
				}
			}

			return false;
		}

		protected void StartSync()
		{
			// Set first so that CheckForSync blocks repeat starts while the popup is open.
			lastSyncTime = DateTime.UtcNow;

			SyncPopup syncPopup = rootScene.GetUIInstance<SyncPopup>();

			// The popup is a shared instance, so callbacks left by earlier users are cleared.
			syncPopup.FailedSyncDelegate = null;
			syncPopup.SuccessSyncDelegate = null;
			syncPopup.CloseDelegate = delegate(Popups.Base.BasePopupScene a)
			{
				// Unhooks itself so that a later use of the shared popup does not switch tabs
				// again.
				syncPopup.CloseDelegate = null;
				rootScene.SwitchTab(typeof(PlayPage), GetType());
			};

			rootScene.OpenPopupScene(syncPopup);
		}
	}
}
