using System;
using System.Collections.Generic;
using System.Threading;
using Android.OS;
using Android.Views;
using Android.Widget;
using Delta;
using Delta.Rendering;
using Delta.Rendering.Models;
using Delta.Rendering.Basics.Fonts;
using Delta.Scenes;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;
using Soulcraft.Billing;
using Soulcraft.ContentDownloader;
using Soulcraft.Engine;
using Soulcraft.Helpers;
using Soulcraft.Network;
using Soulcraft.Player;
using HoneyTracks;
using Soulcraft.UI.Widgets;
using Delta.Platforms.MonoDroid;
using Soulcraft.Level;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Progress;

namespace Soulcraft.Scenes
{
	/// <summary>
	/// The master scene that controls when to switch between the scenes and many extra things like music, gold, potions etc.
	/// </summary>
	public class MasterScene : Delta.Scenes.Scene
	{
		#region members

		public enum AdGravity
		{
			Top = 0,
			Bottom = 1,
			Left = 2,
			Right = 3,
			Center = 4,
		}

		private const int DefaultCapacity = 8;

		public const string MenuMusicName = "Soulcraft_Main";
		/// <summary>
		/// Static, so it is shared by every MasterScene instance.
		/// </summary>
		private static bool SetAdviewPublisherId = false;

		/// <summary>
		/// Indexed by the integer value of the Scenes id; slots stay null until a scene is added or
		/// preloaded.
		/// </summary>
		private SoulcraftScene[] scenes;

		private int currentSceneId;
		/// <summary>
		/// A scene id held back because a message box was open; -1 means nothing is pending. Tick
		/// retries it each frame.
		/// </summary>
		private int nextSceneIdOnMessageBoxClosed = -1;

		/// <summary>
		/// Back history for Previous; Next pushes the scene being left, even when that id is -1.
		/// </summary>
		private Stack<Scenes> lastSceneStack;

		private Scenes notificationSceneId = Scenes.Invalid;

		private Downloader downloader = null;
		private long lastNewsDowloadTime = 0;
		public bool NewsDownloaded { get; set; }

		private Font debugFont;
		private BralaVan.Dynamic.RunDelegate lastMessageSceneClosed;

		#region Music Stuff
		private Delta.Multimedia.Music menuMusic;
		#endregion

		// Player and animation
		private Matrix playerWaeponDrawMatrix;
		public Model PlayerModel { get; set; }
		public Matrix PlayerWeaponDrawMatrix { get { return playerWaeponDrawMatrix; } }
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the id of the start scene.
		/// </summary>
		public Scenes StartScene { get; set; }
		/// <summary>
		/// Gets or sets the login data.
		/// </summary>
		/// <value>The login data.</value>
		public LoginData LoginData { get; set; }
		/// <summary>
		/// Gets or sets the guest login data.
		/// </summary>
		public LoginData GuestLoginData { get; set; }

		/// <summary>
		/// Gets or sets the account data.
		/// </summary>
		/// <value>The account data.</value>
		public AccountData AccountData { get; set; }
		public AccountData ServerAccountData { get; set; }
		/// <summary>
		/// Gets or sets the player instance.
		/// </summary>
		/// <value>The player.</value>
		public BasePlayer Player { get; set; }
		/// <summary>
		/// Gets the current scene.
		/// </summary>
		public Scenes CurrentSceneId
		{
			get { return (Scenes)this.currentSceneId; }
		}

		/// <summary>
		/// last Scene that was opened
		/// </summary>
		public Scenes LastOpenedScene { get; private set; }

		/// <summary>
		/// Gets the previous scene.
		/// </summary>
		public Scenes PreviousScene
		{
			get
			{
				if (this.lastSceneStack.Count > 0)
				{
					return this.lastSceneStack.Peek();
				}
				else
				{
					return Scenes.Invalid;
				}
			}
		}

		/// <summary>
		/// Gets or sets the level.
		/// </summary>
		/// <value>The level.</value>
		public SoulcraftLevel Level { get; set; }

		/// <summary>
		/// Indicates if player is ingame; ie a player exists. And is not null
		/// </summary>
		public bool PlayerIsIngame
		{
			get
			{
				if (Player != null && Player.IsIngame)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Indicates if an account data sync is running.
		/// </summary>
		public bool OnAccountDataSync { get; private set; }

		public Delta.Multimedia.Music MainMusic
		{
			get { return this.menuMusic; }
		}


		/// <summary>
		/// The In-Game Purchase Service
		/// </summary>
		public BillingService PurchaseService { get; set; }

		/// <summary>
		/// NFC sending object for connection handling and file tranfer
		/// </summary>
		public NfcSender NfcSender { get; set; }
		/// <summary>
		/// NFC receiving object for connection handling and file tranfer
		/// </summary>
		public NfcReceiver NfcReceiver { get; set; }

		/// <summary>
		/// Received NFC message. Is handed to the multiplayer scene and cleared in Tick
		/// </summary>
		public string NfcMessage { get; set; }



		/// <summary>
		/// Indicate if add is visible
		/// </summary>
		public static bool AdVisibility { get; private set; }
		/// <summary>
		/// ad vertical gravity
		/// </summary>
		public static AdGravity AdVerticalGravity { get; private set; }
		/// <summary>
		/// ad horizontal gravity
		/// </summary>
		public static AdGravity AdHorizontalGravity { get; set; }
		#endregion

		#region constructor/destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="Soulcraft.Scenes.MasterScene"/> class.
		/// </summary>
		public MasterScene()
			: base("<MasterScene>", false)
		{
			// Starts with 8 slots; Add grows the array when a scene id does not fit.
			this.scenes = new SoulcraftScene[DefaultCapacity];
			this.lastSceneStack = new Stack<Scenes>();

			this.StartScene = Scenes.Invalid;
			this.AccountData = null;
			this.ServerAccountData = null;
			this.LoginData = null;
			this.Player = null;
			this.NewsDownloaded = false;
			this.lastNewsDowloadTime = 0;
			this.notificationSceneId = Scenes.Invalid;
			this.NfcMessage = "";

			this.OnAccountDataSync = false;

			this.nextSceneIdOnMessageBoxClosed = -1;


			//Ad
			AdVisibility = false;
			AdVerticalGravity = AdGravity.Bottom;
			AdHorizontalGravity = AdGravity.Left;

			// downloader for news page
			this.downloader = new Downloader(NetworkHelper.SoulcraftNewsHttpUrl,
			                                      DirectoryHelper.GetBaseDirectory() + "/NewsTemp.xml");
			// The callback reads NewsTemp.xml, so it must keep the same path as the downloader
			// target above.
			this.downloader.OnDownloadFinished = new Downloader.DownloadFinishedDelegate(this.FinishedNewsDownloading);

			this.debugFont = Font.GetDefaultFont(Delta.Rendering.Enums.RenderLayer.Text);
		}
		#endregion

		/// <summary>
		/// Adds the specified scene.
		/// </summary>
		/// <param name="scene">The scene.</param>
		public void Add(SoulcraftScene scene)
		{
			// A null scene keeps -1 and is ignored. A negative id is also ignored.
			int intID = -1;

			if (scene != null)
			{
				intID = (int)scene.Id;
			}

			if (intID > -1)
			{
				// Each Expand call turns length n into (n + 1) * 2, for example 8 becomes 18 and
				// then 38. The loop runs until the id fits.
				while (intID > this.scenes.Length - 1)
				{
					Expand();
				}

				scene.MasterScene = this;
				this.scenes[intID] = scene;
			}
		}

		/// <summary>
		/// Gets a scene of the master scene.
		/// </summary>
		/// <returns>The scene.</returns>
		/// <param name="sceneId">The id of the scene.</param>
		public SoulcraftScene Get(Scenes sceneId)
		{
			int intID = (int)sceneId;

			// The preload branch indexes scenes[intID] again. An id past the array end only works
			// if preloading adds the scene through Add, which expands the array.
			if (intID >= this.scenes.Length || this.scenes[intID] == null)
			{
				if (!Preloader.IsValidScene(sceneId.ToString()))
				{
					Preloader.PreloadScene(Preloader.SceneTypeMap[intID]);

					if (this.scenes[intID] == null)
					{
						Log.Warning("The next scene '" + sceneId.ToString() + "' could not be created dynamically.");
					}
				}
				else
				{
					Log.Warning("The next scene '" + sceneId.ToString() + "' does not exist.");
				}
			}

			return this.scenes[intID];
		}

		/// <summary>
		/// sets the notification on/off for the specified level scene and all related sub scenes
		/// </summary>
		/// <param name="endSceneId">End scene identifier.</param>
		/// <param name="notify">If set to <c>true</c> notify.</param>
		public void SetButtonNotifications(Scenes endSceneId, bool notify)
		{
			// in this special case, we want no notification at the main scene and the scene that started the level
			// hence return, if the notificationSceneId is != Scenes.Invalid
			if (notificationSceneId != Scenes.Invalid)
				return;
			
			// Set while the loop below runs so that a nested call returns at the guard above
			// instead of starting a second pass.
			notificationSceneId = endSceneId;
			// we want only notifications for the direct predecessor of the endscene. However, any predecessor has this flag set (because it has been passed by the recursion tree)
			// -> we have to iterate the whole recursion tree
			// btw - we pass in the scene id of the end scene
			for (int i = 0; i < this.scenes.Length; i++)
			{
				if (this.scenes[i] != null)
				{
					this.scenes[i].SetButtonNotifications(endSceneId, notify);
				}
			}
			// reset for further use
			notificationSceneId = Scenes.Invalid;
		}

		/// <summary>
		/// Opens the master scene and the start scene.
		/// </summary>
		public override void Open()
		{
			base.Open();

			// Opens the start scene when its slot is filled. When the slot is empty but
			// IsValidScene is false, the scene is created through Get, and Open is skipped if it
			// is still missing.
			if ((int)this.StartScene > -1 && this.StartScene != Scenes.Invalid &&
			    (this.scenes[(int)this.StartScene] != null || !Preloader.IsValidScene(this.StartScene.ToString())))
			{
				this.currentSceneId = (int)this.StartScene;
				SoulcraftScene startScene = this.Get(this.StartScene);
				if (startScene != null) startScene.Open();
			}
			else
			{
				Log.Warning("The current scene '" + this.StartScene.ToString() + "' doesn't exist.");
			}

			// download news if the old temporary file could be deleted
			string tempFileName = DirectoryHelper.GetBaseDirectory() + "/NewsTemp.xml";
			// The news download starts only if the old temp file could be removed, so a stale temp
			// file is never parsed as fresh news.
			if( FileHelper.SafeDelete( tempFileName ) )
			{
				downloader.Download();
				lastNewsDowloadTime = BralaVan.Time.Milliseconds;
			}

			// hide ad (for division between mainscene and the sub scenes)
			HideAd();

			// tracking of ingame and out game purchase is done via billing service and purchase observer
			MonoDroidActivity.Current.RunOnUiThread( new Action( () => {
				// create handler
				Handler uiHandler = new Handler();
				
				// create backend observer
				SoulcraftPurchaseObserver soulcraftObserver = new SoulcraftPurchaseObserver(uiHandler);
				// The billing objects are built on the Android UI thread because the Handler binds
				// to the looper of the thread that creates it.
				this.PurchaseService = new BillingService();

				this.PurchaseService.SetContext(MonoDroidActivity.Current);
					
				ResponseHandler.SetObserver(soulcraftObserver);

				if(!PurchaseService.CheckBillingSupported())
				{
					Soulcraft.UI.Widgets.MessageBox.Show("Warning","Billing not supported/can not connect",Soulcraft.UI.Widgets.MessageButton.OK);
				}
			}) );
		}

		public void ActivateNfc()
		{
			// NFC is enabled only after login data has been validated.
			if( this.LoginData != null && this.LoginData.UserdataValidated )
			{
				if( NfcSender != null ) NfcSender.Enable( MonoDroidActivity.NfcAdapter, false );
				if( NfcReceiver != null ) NfcReceiver.Enable( MonoDroidActivity.NfcAdapter, false );
			}
		}
		public void DeactivateNfc()
		{
			if( NfcSender != null ) NfcSender.Disable( MonoDroidActivity.NfcAdapter, false );
			if( NfcReceiver != null ) NfcReceiver.Disable( MonoDroidActivity.NfcAdapter, false );
		}

		/// <summary>
		/// Tick this instance.
		/// </summary>
		public void Tick()
		{
			
			// update master scene
			base.Update();
			// Retries a Next that was deferred while a message box was open. Next sets the pending
			// id back to -1 once it gets past the message box check.
			if(nextSceneIdOnMessageBoxClosed >= 0) this.Next((Scenes)nextSceneIdOnMessageBoxClosed);
			// don't catch up sound when Game is paused
			bool isPuased = (this.Level != null && this.Level.IsPaused);

			// A non-empty NFC message starts arena matchmaking with that message as the hash.
			if( NfcMessage != "" )
			{
				MultiplayerScene multiScene = this.Get( Scenes.MultiplayerScene ) as MultiplayerScene;
				multiScene.MatchmakingHash = NfcMessage;
				this.Next( Scenes.MultiplayerScene );
				// Cleared right away so the same message does not switch scenes again on the next
				// tick.
				NfcMessage = ""; // important to avoid unexpected data loops
			}
			
			// update sound
			if( !isPuased ) Sound.Tick();
			
			if( this.PlayerModel != null )
			{
				PlayerModel.Tick();
				
				// The weapon matrix is only worked out when there is an item in slot 0 and an
				// active animation.
				if( 
					Player != null && 
					Player.Items != null && 
					Player.Items[ 0 ] != null && 
				    Player.ActiveAnimation != null
				) 
				{
					if( this.CurrentSceneId == Scenes.MainScene || this.CurrentSceneId == Scenes.LevelEndScene )
					{
						// Puts the animated bone matrix together with the inverse of the bind pose
						// for the hand bone, giving the hand transform used to place the weapon.
						Matrix modelBoneMatrix = PlayerModel.Animation.CurrentBoneMatrices[Player.HandBoneId];
						Matrix inverseBindBoneMatrix = PlayerModel.Mesh.Geometry.Data.Bones[ Player.HandBoneId ].InverseTransformMatrix.Inverse;
						Matrix.Multiply( ref inverseBindBoneMatrix, ref modelBoneMatrix, ref inverseBindBoneMatrix );
						Matrix.Multiply(ref inverseBindBoneMatrix, ref Matrix.Identity, ref inverseBindBoneMatrix);
						
						// take the center of the item model into account (position offset of the item mesh)
						Vector itemModelOffset = Player.Items[0].Model.Mesh.PositionOffset;
						
						Vector position = default(Vector); Vector scale = default(Vector); Matrix rotation = default(Matrix);
						Soulcraft.Helpers.MatrixHelper.Decompose( ref inverseBindBoneMatrix, ref position, ref scale, ref rotation );
						
						// Builds the weapon matrix in three steps: translate by the item mesh
						// offset, then rotate by the hand rotation, then move to the hand
						// position. The offset is taken back out so the mesh's own center ends up
						// at the hand.
						playerWaeponDrawMatrix = Matrix.Identity;
						playerWaeponDrawMatrix.Translation = itemModelOffset;
						Delta.Utilities.Datatypes.Matrix.Multiply( ref playerWaeponDrawMatrix, ref rotation, ref playerWaeponDrawMatrix );
						playerWaeponDrawMatrix.Translation += ( position - itemModelOffset );
					}
				}
			}
			
		}

		/// <summary>
		/// Updates the gold and points of the atual scene
		/// </summary>
		public void UpdatePlayerStats()
		{
			// currentSceneId can be -1 after DisposeAll, so it is checked before indexing.
			if (this.currentSceneId != -1 && this.scenes[currentSceneId] != null)
			{
				this.scenes[currentSceneId].UpdatePlayerStats();
			}
		}

		/// <summary>
		/// Disposes all scenes and removes all player data
		/// </summary>
		public void DisposeAll()
		{
			DisposeAll( null );
		}

		/// <summary>
		/// Disposes all scenes and removes all player data
		/// </summary>
		/// <param name="ruleOutScenes">list of scenes that are in this case ruled out</param>
		public void DisposeAll( List< Scenes > ruleOutScenes )
		{
			for (int i = 0; i < this.scenes.Length; i++)
			{
				if (this.scenes[i] != null)
				{
					bool dispose = true;
					// check if the scene should be ruled out
					if( ruleOutScenes != null )
					{
						// Scenes named in ruleOutScenes stay alive and keep their slots.
						if( ruleOutScenes.Contains( this.scenes[ i ].Id ) )
						{
							dispose = false;
						}
					}
					// register, if it should be disposed
					if( dispose )
					{
						// If the current scene is disposed, the current id is reset to Invalid so
						// later Next and Previous calls skip closing it.
						if ((int)this.CurrentSceneId == i)
						{
							this.currentSceneId = (int)Scenes.Invalid;
						}
						this.scenes[i].Dispose();
						this.scenes[i] = null;
					}
				}
			}
			
			// The back history is always emptied, even when some scenes are kept.
			this.lastSceneStack.Clear();
		}

		/// <summary>
		/// Sets the window as the next scene (stands for current scene now).
		/// </summary>
		/// <param name="nextSceneId">The scene id as the next scene.</param>
		public void Next(Scenes nextSceneId)
		{
			int intNextSceneId = (int)nextSceneId;
			// While the current scene shows a message box, the switch is only stored and Tick
			// carries it out later.
			if (this.currentSceneId != -1 && this.scenes[this.currentSceneId] != null && this.scenes[this.currentSceneId].IsMessageBoxOpen)
			{
				nextSceneIdOnMessageBoxClosed = intNextSceneId;
				return;
			}
			nextSceneIdOnMessageBoxClosed = -1;

			// A missing scene is created on demand through the preloader. The switch is cancelled
			// when IsValidScene reports the id as valid but the slot is empty.
			if (intNextSceneId >= this.scenes.Length || this.scenes[intNextSceneId] == null)
			{
				if (!Preloader.IsValidScene(nextSceneId.ToString()))
				{
					Preloader.PreloadScene(Preloader.SceneTypeMap[intNextSceneId]);

					if (this.scenes[intNextSceneId] == null)
					{
						Log.Warning("The next scene '" + nextSceneId.ToString() + "' could not be created dynamically.");
					}
				}
				else
				{
					Log.Warning("The next scene '" + nextSceneId.ToString() + "' does not exist.");
					return;
				}
			}

			if (this.currentSceneId != -1 && this.scenes[this.currentSceneId] != null)
			{
				HideAd();
				this.scenes[this.currentSceneId].Close();
			}

			// The id being left is pushed before the switch, so Previous can return to it.
			this.lastSceneStack.Push((Scenes)this.currentSceneId);
			LastOpenedScene = this.lastSceneStack.Peek();

			this.currentSceneId = intNextSceneId;

			if (this.currentSceneId != -1 && this.scenes[this.currentSceneId] != null)
			{
				this.scenes[this.currentSceneId].Open();
				
				// track screen change
				Tracking.GetInstance().TrackFeatureUsage("ScreenChange", LastOpenedScene.ToString(), nextSceneId.ToString(), 1);
			}
		}

		/// <summary>
		/// Closes the actual window and opens the previous window.
		/// </summary>
		public void Previous()
		{
			if (this.lastSceneStack.Count > 0)
			{
				if (this.currentSceneId != -1 && this.scenes[this.currentSceneId] != null)
				{
					HideAd();
					this.scenes[this.currentSceneId].Close();
				}
				else
				{
					Log.Warning("You try to close an unopened scene.");
				}

				// LastOpenedScene holds the scene being left, and the tracking call below uses it
				// as the source.
				LastOpenedScene = (Scenes)this.currentSceneId;
				this.currentSceneId = (int)this.lastSceneStack.Pop();
				if (this.currentSceneId != -1 && this.scenes[this.currentSceneId] != null)
				{
					this.scenes[this.currentSceneId].Open();
					
					// track back
					Tracking.GetInstance().TrackFeatureUsage("ScreenChange", LastOpenedScene.ToString(), scenes[this.currentSceneId].Id.ToString(), 1);
				}
			}
			else
			{
				Log.Warning("You have no opened scene.");
			}
		}

		/// <summary>
		/// Shows an advertising banner on the device.
		/// </summary>
		/// <param name="gravity">Vertical gravity.</param>
		/// <param name="horizontalGravity">Horizontal gravity.</param>
		public static void ShowAd( AdGravity gravity, AdGravity horizontalGravity )
		{
			// Without an ad layout the static flags stay as they are.
			if( MonoDroidActivity.AdViewLayout == null ) return;
			
			MonoDroidActivity.Current.RunOnUiThread( new Action( () => {
				LinearLayout adViewLayout = MonoDroidActivity.AdViewLayout;
				GravityFlags verticalGravity = GravityFlags.Top;
				GravityFlags horGravity = GravityFlags.Left;
				
				switch( gravity )
				{
					case AdGravity.Top: { verticalGravity = GravityFlags.Top; break; }
					case AdGravity.Center: { verticalGravity = GravityFlags.Center; break; }
					case AdGravity.Bottom: { verticalGravity = GravityFlags.Bottom; break; }
				}
				switch( horizontalGravity )
				{
					case AdGravity.Left: { horGravity = GravityFlags.Left; break; }
					case AdGravity.Center: { horGravity = GravityFlags.Center; break; }
					case AdGravity.Right: { horGravity = GravityFlags.Right; break; }
				}
				
				adViewLayout.SetGravity( verticalGravity );
				adViewLayout.SetHorizontalGravity( horGravity );
				adViewLayout.Visibility = ViewStates.Visible;
			}) );
			// The flags are set right away, while the layout change waits on the UI thread.
			AdVisibility = true;
			AdVerticalGravity = gravity;
			AdHorizontalGravity = horizontalGravity;
		}

		/// <summary>
		/// Hides the advertising banner.
		/// </summary>
		public static void HideAd()
		{
			// Returns early when there is no ad layout or the banner is already invisible, so no
			// extra UI-thread work is posted.
			if( MonoDroidActivity.AdViewLayout == null || MonoDroidActivity.AdViewLayout != null && MonoDroidActivity.AdViewLayout.Visibility == ViewStates.Invisible ) return;
			
			MonoDroidActivity.Current.RunOnUiThread( new Action( () => {
                MonoDroidActivity.AdViewLayout.Visibility = ViewStates.Invisible;
			}) );
			AdVisibility = false;
		}

		private void FinishedNewsDownloading()
		{
			string filename = DirectoryHelper.GetBaseDirectory() + "/NewsData.xml";
			string tempFileName = DirectoryHelper.GetBaseDirectory() + "/NewsTemp.xml";
			
			// delete old news file
			if( FileHelper.SafeDelete( filename ) )
			{
				string text = FileHelper.GetText( tempFileName );
				
				NewsData news = new NewsData();
				news.Load( text );
				news.Save();
				
				// delete downloaded file
				FileHelper.SafeDelete( tempFileName );
			}
			NewsDownloaded = true;
		}

		/// <summary>
		/// check if certain menu element (scene) is unlocked
		/// </summary>
		/// <returns><c>true</c> if this instance unlocked the specified sceneId; otherwise, <c>false</c>.</returns>
		/// <param name="sceneId">Scene identifier.</param>
		public bool Unlocked( Scenes sceneId )
		{
			if( sceneId == Scenes.Invalid ||
			    this.Player == null )
			{
				return false;
			}
			
			switch( sceneId )
			{
				case Scenes.GoldScene:
				{
					if( ProgressManager.Instance.Unlocked( "Gold Shop", Player.Level ) )
					{
						return true;
					}
					break;
				}
				case Scenes.InventoryScene:
				{
					if( ProgressManager.Instance.Unlocked( "Inventory", Player.Level ) )
					{
						return true;
					}
					break;
				}
				case Scenes.ShopScene:
				{
					if( ProgressManager.Instance.Unlocked( "Item Shop", Player.Level ) )
					{
						return true;
					}
					break;
				}
				case Scenes.MultiplayerScene:
				{
					if( ProgressManager.Instance.Unlocked( "Multiplayer", Player.Level ) )
					{
						return true;
					}
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns all condensed account data as xml text
		/// </summary>
		/// <returns>a xml string if successful, otherwise an empty string</returns>
		public string GetAccountXmlText()
		{
			if( AccountData == null ) return "";
			
			XmlNode node = new XmlNode( "AccountDataFile", true );
			// The XML is built in saving mode and LoadSaveFinished is called before the text is
			// read.
			XmlInfo xmlInfo = new XmlInfo( node, 77, Delta.Utilities.Xml.LoadSaveMode.FullMode );
			AccountData.SaveToXml( node, xmlInfo );
			xmlInfo.LoadSaveFinished();
			
			return node.GetXmlText();
		}

		/// <summary>
		/// for each online relativ savegame introducing operation:
		/// - sync the savegame file number differences (usually +1 or -1)
		/// - store the savegame to the server data base
		/// </summary>
		public void SyncAccountData()
		{
			// check data
			if( this.AccountData == null || this.LoginData == null || this.LoginData == null || !this.LoginData.UserdataValidated || !NetworkHelper.IsOnline() ) return;
			
			// update sync time to avoid multiple sync events
			DateTime lastSyncTimeStamp = this.AccountData.SyncTimeStamp;
			// The timestamp is moved forward before the send so repeated calls don't start
			// overlapping syncs. It is put back if the send fails.
			this.AccountData.UpdateSyncTimeToNow();
			
			// get xml string, update timestamp
			string accountDataXmlText = GetAccountXmlText();
			// check data
			if( accountDataXmlText == "" )
			{
				// With no XML text there is nothing to send, so the earlier timestamp is restored.
				this.AccountData.SyncTimeStamp = lastSyncTimeStamp;
				return;
			}
			
			// start thread for sending the data
			Thread updateThread = new Thread( () => {
				// The sync runs on a background thread. OnAccountDataSync stays true until the
				// connection is disposed.
				OnAccountDataSync = true;
				
				// setting up connection
				SCClient connection = new SCClient( NetworkHelper.SoulcraftServerAdress,
					NetworkHelper.SoulcraftServerPort, this.LoginData.Username, this.LoginData.HashedPassword, false );
			
				// authentication
				if( connection.BlockUntilAuthenticated( NetworkHelper.DefaultTimeout ) )
				{
					connection.SendStoreSavegame( accountDataXmlText );
					if( !connection.BlockUntilSavegameSent( NetworkHelper.DefaultLongTimeout ) )
					{
						// Rolls the timestamp back so the next sync tries again.
						this.AccountData.SyncTimeStamp = lastSyncTimeStamp;
						Soulcraft.UI.Widgets.MessageBox.Show( "ERROR", "Could not store savegame on Server", Soulcraft.UI.Widgets.MessageButton.OK );
					}
				}
				if( connection != null ) { connection.Dispose(); connection = null; }
				
				OnAccountDataSync = false;
				// Saves locally whether the upload worked or not, including after a failed
				// authentication.
				AccountData.Save();
			});
			updateThread.Start();
		}

		public void PlayMainMusic()
		{
			this.menuMusic = Music.Play( MenuMusicName );
		}
		public void StopMainMusic()
		{
			if( this.menuMusic != null )
			{
				Music.Stop( this.menuMusic );
				this.menuMusic = null;
			}
		}

		#region helper

		private void Expand()
		{
			// The new array gets the old entries at the same indices.
			SoulcraftScene[] scenes = new SoulcraftScene[(this.scenes.Length + 1) * 2];
			this.scenes.CopyTo(scenes, 0);
			this.scenes = scenes;
		}
		#endregion
	}
}
