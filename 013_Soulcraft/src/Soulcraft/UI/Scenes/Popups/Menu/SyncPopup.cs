/*
 * Runs an account save-game sync as a small state machine that Tick advances each frame. Open
 * resets the flags and sets SyncWanted. Tick then starts the root scene's sync and waits for it to
 * finish. After that it may run playerDataRequest and a league load on a thread-pool thread.
 * Finally it shows the success or failure page and calls the matching delegate. Page changes
 * animate through SwitchTiles, and Tick pauses while that animation or the background request
 * runs. OnBack closes only when exit is allowed or forced.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Delta.Platforms.MonoDroid;
using Delta.UserInterface;
using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Networking;
using Delta.Utilities.Helpers.Preloading;

using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Helpers;
using Soulcraft.Network;
using Soulcraft.Player;
using Soulcraft.Social.LadderSystem;
using Soulcraft.UI;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using Delta.UserInterface.I18n;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache(CacheInstance = false)]
	public class SyncPopup : BasePopupScene
	{
		/// <summary>
		/// Called once when the sync and any player-data request succeed. It is cleared on close
		/// unless the popup closes to resync another account.
		/// </summary>
		public SyncDelegate SuccessSyncDelegate;

		public SyncDelegate FailedSyncDelegate;

		ScrollablePanel cardPanel;
		Label popupHeader;
		ProgressIndicatorTile progressTile;
		Label popupDescription;
		/// <summary>
		/// Copied from OverrideAllowExit on every page setup. OnBack refuses to close unless this
		/// or forceClose is true.
		/// </summary>
		bool allowExit;

		/// <summary>
		/// True from SwitchTiles until the move-in phase ends.
		/// </summary>
		bool cardAnimationInProgress;
		SyncSavegameState syncState;

		/// <summary>
		/// Rebuilds the card contents between the move-out and move-in phases.
		/// </summary>
		FillCardsDelegate fillCardsDelegate;
		/// <summary>
		/// Runs after move-in ends; the success page uses it to close the popup, and the failure
		/// page uses it to show buttons.
		/// </summary>
		FillCardsDelegate animationFinishedDelegate;

		/// <summary>
		/// Passed to the root scene's sync call and reset to false on every close.
		/// </summary>
		public bool ForceLocalAccountData
		{
			get;
			set;
		}

		/// <summary>
		/// Starts true and is set back to true when a close clears the delegates, so a caller must
		/// set it again before each opening.
		/// </summary>
		public bool OverrideAllowExit
		{
			get;
			set;
		}

		/// <summary>
		/// Shows the server's message when the sync fails, for one opening.
		/// </summary>
		public bool ShowErrorOnFail
		{
			get;
			set;
		}

		/// <summary>
		/// Other players' data the sync also loads from the game server, as does the league while
		/// it needs a sync; true when all arrived.
		/// </summary>
		Func<SCClient, bool> playerDataRequest;
		/// <summary>
		/// Volatile because the pool thread writes it while Tick reads it on the UI thread.
		/// </summary>
		volatile bool playerDataRequestRunning;
		/// <summary>
		/// Set by the pool thread. While true, Tick treats the sync as failed and will not rerun
		/// the request until a retry resets it.
		/// </summary>
		bool playerDataRequestFailed;
		
		/// <summary>
		/// Makes the next Tick call OnBack, which closes even when allowExit is false.
		/// </summary>
		bool forceClose;
		/// <summary>
		/// False only when closing to resync a different account, so the delegates and request
		/// survive for the next popup.
		/// </summary>
		bool removeSyncDelegatesAfterClose;

		public SyncPopup() : this(false)
		{
		}

		public SyncPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Right | ButtonFlags.Report)
		{
			CloseOnDoubleClick = false;
			contentName = "InGamePaused";
			OverrideAllowExit = true;
			// Registers with the hook manager under the sync popup identifier.
			BaseElement.HookManager.RegisterElement(UIElementIdentifier.SyncPopup, this);
		}

		public override void Open()
		{
			base.Open();

			// Routes the device home button to OnBack; a completed close clears it again.
			MonoDroidActivity.OnHomeButtonPressed = OnHomeButtonPressed;

			forceClose = false;
			removeSyncDelegatesAfterClose = true;

			// Removes the handlers before adding them again, so repeated opens leave each handler
			// attached at most once.
			SetupButtonHandlers(true);

			syncState = SyncSavegameState.SyncWanted;
			cardAnimationInProgress = false;

			SetupStartSyncPage();
		}

		protected override void Tick()
		{
			base.Tick();

			if (forceClose)
			{
				OnBack(null);
			}

			// Nothing advances until the card animation or background request has finished.
			if (cardAnimationInProgress || playerDataRequestRunning)
			{
				return;
			}

			if (syncState == SyncSavegameState.SyncWanted)
			{
				// Moves to SyncInProgress first, so the root sync is started only once per
				// attempt.
				syncState = SyncSavegameState.SyncInProgress;
				playerDataRequestFailed = false;
				popupDescription.Text = Localization.Get("popuptext_savegamesync_inprogress");
				Program.RootScene.SyncAccountData(ShowErrorOnFail, ForceLocalAccountData);
			}
			else if ((syncState == SyncSavegameState.SyncInProgress))
			{
				// Once the root sync is done there are three outcomes: run the request, fail or
				// succeed. After a successful request, playerDataRequest is null and NeedSync is
				// false, so the next Tick takes the success branch. A failed request sets
				// playerDataRequestFailed, so the next Tick takes the failure branch.
				if (!Program.RootScene.AccountDataSyncInProgress)
				{
					if (Program.RootScene.LastSyncSuccessful && (playerDataRequest != null || rootScene.LadderContainer.NeedSync) && !playerDataRequestFailed)
					{
						RunPlayerDataRequest();
					}
					else if (!Program.RootScene.LastSyncSuccessful || playerDataRequestFailed)
					{
						// The sync switched accounts: close now and let the root scene open the
						// sync popup again, keeping the delegates.
						if (Program.RootScene.DifferentAccountsAfterSync)
						{
							// refresh other account
							forceClose = true;
							rootScene.ForceSyncPopup = true;
							removeSyncDelegatesAfterClose = false;
						}
						else
						{
							syncState = SyncSavegameState.SyncFailed;
							SetupSyncFailedPage();

							if (FailedSyncDelegate != null)
							{
								FailedSyncDelegate();
							}
							// Both outcomes mark the account data for saving.
							rootScene.SaveAccountData = true;
						}
					}
					else
					{
						syncState = SyncSavegameState.Idle;
						SetupSyncSuccessfulPage();

						if (SuccessSyncDelegate != null)
						{
							SuccessSyncDelegate();
						}
						rootScene.SaveAccountData = true;
					}
				}
			}
		}

		/// <summary>
		/// Runs twice per page switch. After move-out it refills the cards and starts move-in.
		/// After move-in it runs the finishing delegate and releases Tick.
		/// </summary>
		void HandleCardAnimationFinished(CardAnimationState oldState)
		{
			// check if we switch content here
			if (oldState == CardAnimationState.MoveOut)
			{
				if (fillCardsDelegate != null)
				{
					fillCardsDelegate();
				}

				// start move in
				cardPanel.StartCardAnimation(CardAnimationState.MoveIn);
			}
			else if (oldState == CardAnimationState.MoveIn)
			{
				// animation finished
				if (animationFinishedDelegate != null)
				{
					animationFinishedDelegate();
				}
				cardAnimationInProgress = false;
			}
		}

		void SwitchTiles(FillCardsDelegate newCardsDelegate)
		{
			SwitchTiles(newCardsDelegate, null);
		}

		/// <summary>
		/// Only one pair of delegates is held at a time; a new call overwrites the stored pair.
		/// </summary>
		void SwitchTiles(FillCardsDelegate newCardsDelegate, FillCardsDelegate animationFinishedDelegate)
		{
			// start animation and announce the tile switch in OnCardAnimationFinished
			this.fillCardsDelegate = newCardsDelegate;
			this.animationFinishedDelegate = animationFinishedDelegate;
			cardAnimationInProgress = true;
			cardPanel.StartCardAnimation(CardAnimationState.MoveOut);
		}
		
		/// <summary>
		/// With reRegister false it only detaches. The report button stays hidden until the failure
		/// page shows it.
		/// </summary>
		void SetupButtonHandlers(bool reRegister)
		{
			// remove all handlers
			buttonBar[3].Released -= OnBack;
			cardPanel.OnCardAnimationFinished -= HandleCardAnimationFinished;
			buttonBar[0].Released -= OnButtonLeftReleased;
			buttonBar[2].Released -= OnSendReport;
			buttonBar[3].Released -= OnButtonRightReleased;

			if (reRegister)
			{
				cardPanel.OnCardAnimationFinished += HandleCardAnimationFinished;
				buttonBar[0].Released += OnButtonLeftReleased;
				buttonBar[2].Released += OnSendReport;
				buttonBar[3].Released += OnButtonRightReleased;
			}

			if (buttonBar[2] != null)
			{
				buttonBar[2].Visible = false;
			}
		}

		/// <summary>
		/// The start, success and failure pages differ only in the tile mood, the progress state
		/// and the finishing delegate.
		/// </summary>
		void SetupStartSyncPage()
		{
			popupHeader.Text = Localization.Get("popuphead_sync_page", "");
			popupDescription.Text = "";

			HideAllButtons();
			allowExit = OverrideAllowExit;
			
			// animate tiles
			SwitchTiles(() =>
				{
					TileCache<BaseTile> tileCache = new TileCache<BaseTile>();

					tileCache.MoveFromScrollablePanel(cardPanel);

					SarielTile sarielTile = tileCache.Get<SarielTile>();
					sarielTile.Title = Localization.Get("tilehead_sariel_hint");
					sarielTile.State = SarielTileState.Normal;
					cardPanel.AddContent(sarielTile);

					progressTile = tileCache.Get<ProgressIndicatorTile>();
					progressTile.Refresh();
					progressTile.State = ProgressTileState.Running;
					cardPanel.AddContent(progressTile);
				});
		}

		void SetupSyncSuccessfulPage()
		{
			popupDescription.Text = Localization.Get("popuptext_savegamesync_success");
			
			// Buttons stay hidden during the animation; only the failure page brings some back
			// afterwards.
			HideAllButtons();
			allowExit = OverrideAllowExit;

			// animate tiles
			SwitchTiles(() =>
				{
					// end progress indicator
					TileCache<BaseTile> tileCache = new TileCache<BaseTile>();

					tileCache.MoveFromScrollablePanel(cardPanel);
				
					SarielTile sarielTile = tileCache.Get<SarielTile>();
					sarielTile.Title = Localization.Get("tilehead_sariel_hint");
					sarielTile.State = SarielTileState.Happy;
					cardPanel.AddContent(sarielTile);
					
					progressTile = tileCache.Get<ProgressIndicatorTile>();
					progressTile.State = ProgressTileState.Success;
					cardPanel.AddContent(progressTile);
				},
				()=>
				{
					// finish animation
					forceClose = true;
				});
		}

		void SetupSyncFailedPage()
		{
			popupDescription.Text = Localization.Get("popuptext_savegamesync_failed");
			
			HideAllButtons();
			allowExit = OverrideAllowExit;

			// animate tiles
			SwitchTiles( () =>
				{
					// end progress indicator
					TileCache<BaseTile> tileCache = new TileCache<BaseTile>();

					tileCache.MoveFromScrollablePanel(cardPanel);
				
					SarielTile sarielTile = tileCache.Get<SarielTile>();
					sarielTile.Title = Localization.Get("tilehead_sariel_hint");
					sarielTile.State = SarielTileState.Sad;
					cardPanel.AddContent(sarielTile);
					
					progressTile = tileCache.Get<ProgressIndicatorTile>();
					progressTile.State = ProgressTileState.Failed;
					cardPanel.AddContent(progressTile);
				},
				() =>
				{
					// finish animation
					Program.RootScene.SetupButton(buttonBar[2], ActionButtonState.Report, 0L, false);
					Program.RootScene.SetupButton(buttonBar[3], ActionButtonState.Retry, 0L, false);
					if( allowExit ) {
						Program.RootScene.SetupButton(buttonBar[0], ActionButtonState.Back, 0L, false);
					}
					Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
				});
		}
		
		void HideAllButtons()
		{
			buttonBar[0].Visible = false;
			buttonBar[1].Visible = false;
			buttonBar[2].Visible = false;
			buttonBar[3].Visible = false;
		}

		public override void AssignReferences()
		{
			base.AssignReferences();

			// Scrolling is locked because the panel only shows the fixed status tiles.
			cardPanel = GetChild<ScrollablePanel>("ScrollablePanel0", true);
			cardPanel.UseOverscrolling = false;
			cardPanel.LockScrolling = true;

			popupHeader = GetChild<Label>("Headline", true);
			popupDescription = GetChild<Label>("Label0", true);

			Panel characterImage = GetChild<Panel>("CharacterPanel");
			if (characterImage != null)
			{
				characterImage.Visible = false;
			}
		}		

		public override void OnBack(BaseControl sender)
		{
			if( allowExit || forceClose)
			{
				base.OnBack(sender);

				MonoDroidActivity.OnHomeButtonPressed = null;

				// Skipped when closing to resync a different account.
				if (removeSyncDelegatesAfterClose)
				{
					SuccessSyncDelegate = null;
					FailedSyncDelegate = null;
					playerDataRequest = null;
					OverrideAllowExit = true;
				}

				forceClose = false;
				ForceLocalAccountData = false;
				ShowErrorOnFail = false;
			}
		}

		/// <summary>
		/// Loads the characters of the enemy clan's fighters, by user id and character id, into
		/// the root scene's ClanFightersDataList.
		/// </summary>
		public void GetClanFightPlayerData(Dictionary<long, int> fighterIds)
		{
			playerDataRequest = client =>
			{
				rootScene.ClanFightersDataList.Clear();
				foreach (KeyValuePair<long, int> fighter in fighterIds)
				{
					BasePlayer fighterData = LoadCharacter(client, fighter.Key, fighter.Value);
					if (fighterData == null)
					{
						return false;
					}
					rootScene.ClanFightersDataList.Add(fighterData);
				}
				return true;
			};
		}

		/// <summary>
		/// Loads the characters of a friend into the friends' CurrentFriendCharacters.
		/// </summary>
		public void GetFriendCharacters(long friendUserId)
		{
			playerDataRequest = client =>
			{
				AccountData friendAccount = LoadAccount(client, friendUserId);
				if (friendAccount == null)
				{
					return false;
				}
				List<LadderPlayer> characters = new List<LadderPlayer>();
				// The character id stored for each entry is its index in the friend's character
				// list.
				for (int characterId = 0; characterId < friendAccount.CharacterList.Count; characterId++)
				{
					BasePlayer character = friendAccount.CharacterList[characterId];
					LadderPlayer ladderPlayer = new LadderPlayer();
					ladderPlayer.UserId = friendUserId;
					ladderPlayer.CharacterId = characterId;
					ladderPlayer.Shape = (int)character.ShapeId;
					ladderPlayer.PlayerLevel = character.Level;
					ladderPlayer.DefenseLevel = character.DefenseLevel;
					ladderPlayer.PlayerName = character.Name;
					characters.Add(ladderPlayer);
				}
				rootScene.FriendsContainer.CurrentFriendCharacters = characters;
				return true;
			};
		}

		/// <summary>
		/// Loads the league opponent's character into the root scene's SocialEnemyPlayer.
		/// </summary>
		public void GetSocialEnemyPlayerData(long userId, int characterId)
		{
			playerDataRequest = client =>
			{
				// A missing account or character leaves SocialEnemyPlayer null, which fails the
				// request.
				rootScene.SocialEnemyPlayer = LoadCharacter(client, userId, characterId);
				return rootScene.SocialEnemyPlayer != null;
			};
		}

		void RunPlayerDataRequest()
		{
			// Works on a local copy of the request delegate.
			Func<SCClient, bool> request = playerDataRequest;
			playerDataRequestRunning = true;
			ThreadPool.QueueUserWorkItem(state =>
				{
					bool success = false;
					// The parts are short-circuited: a failed request skips the league load, and
					// with no request only the league is loaded when needed.
					rootScene.Authenticator.ConnectToSoulcraft(client => success = client != null &&
						(request == null || request(client)) && (!rootScene.LadderContainer.NeedSync || LoadLeague(client)));
					// The failure flag is set before the running flag clears, so Tick never sees a
					// finished request without its result.
					playerDataRequestFailed = !success;
					if (success)
					{
						// Clearing the request on success is what lets the next Tick choose the
						// success branch.
						playerDataRequest = null;
					}
					playerDataRequestRunning = false;
				});
		}

		bool LoadLeague(SCClient client)
		{
			client.SendLoadLeague();
			// A timeout returns false and leaves NeedSync true.
			if (!client.BlockUntilLeagueAvailable(NetworkHelper.DefaultLongTimeout))
			{
				return false;
			}
			client.GetLeague(rootScene.LadderContainer);
			rootScene.LadderContainer.NeedSync = false;
			return true;
		}

		static AccountData LoadAccount(SCClient client, long userId)
		{
			client.SendLoadPlayerSavegame(userId);
			// Returns null when the save game does not arrive within the long timeout.
			return client.BlockUntilSavegameAvailable(NetworkHelper.DefaultLongTimeout) ? client.GetSaveGame() : null;
		}

		static BasePlayer LoadCharacter(SCClient client, long userId, int characterId)
		{
			AccountData account = LoadAccount(client, userId);
			// Returns null for a missing account or an id outside the list. For example, with 2
			// characters, id 2 returns null.
			return account != null && characterId >= 0 && characterId < account.CharacterList.Count
				? account.CharacterList[characterId]
				: null;
		}

		void OnButtonLeftReleased(BaseControl sender)
		{
			if (buttonBar[0].ActionState == ActionButtonState.Back)
			{
				OnBack(sender);
			}
		}

		void OnButtonRightReleased(BaseControl sender)
		{
			// With the Retry state, the button hides all buttons and, after a failure, restarts
			// the sync. Setting SyncWanted lets Tick start it, and the progress tile shows running
			// again.
			if (buttonBar[3].ActionState == ActionButtonState.Back)
			{
				OnBack(sender);
			}
			else
			{
				HideAllButtons();
				if (syncState == SyncSavegameState.SyncFailed)
				{
					progressTile.State = ProgressTileState.Running;
					syncState = SyncSavegameState.SyncWanted;
				}
			}
		}

		void OnSendReport(BaseControl sender)
		{
			if (buttonBar[2].ActionState == ActionButtonState.Report)
			{
				MonoDroidActivity activity = MonoDroidActivity.Current;

				if (activity != null)
				{
					// The report carries the authenticator's error text plus the login and account
					// data files from the base data directory.
					string loginDataFilename = Path.Combine(DirectoryHelper.GetBaseDataDirectory(), "LoginData.xml");
					string accountDataFilename = Path.Combine(DirectoryHelper.GetBaseDataDirectory(), "AccountData.xml");

					NetworkErrorData networkErrorData = new NetworkErrorData();

					activity.SendReport(rootScene.Authenticator.ErrorText, networkErrorData, new string[] { loginDataFilename, accountDataFilename });
				}
			}
		}

		private void OnHomeButtonPressed()
		{
			OnBack(null);
		}
	}
}
