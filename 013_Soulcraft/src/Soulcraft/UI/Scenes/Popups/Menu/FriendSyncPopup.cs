/*
 * Runs friend-server operations behind a modal popup that is driven by a command queue. Callers
 * add commands with AddCommand, and each Tick drains the queue. A request command shows a progress
 * page and starts a background thread that talks to the friend server and queues a success or
 * failure command; those result commands then swap in a result page. Every page change goes
 * through a two-phase card animation: the tiles move out, are rebuilt, move back in, and then a
 * follow-up runs. A savegame-sync request hands control to the sync popup, which reopens this one
 * on success, and the popup can only be left once a result page has been set.
 */
using Delta.Platforms.MonoDroid;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Friends;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Threading;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.Authentication;
using Soulcraft.Helpers;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Scenes.Tiles;
using Soulcraft.UI.Tiles;
using System;
using System.Threading;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Base;
using Delta.Utilities.Datatypes.AntiHack;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
  /// <summary>
  /// Worker threads never touch the UI directly; they report through the command queue, whose
  /// handler runs when Tick processes it.
  /// </summary>
  [UICache]
  [HideFromEditor]
  public class FriendSyncPopup : BasePopupScene
  {
    /// <summary>
    /// Gates Tick. SyncWanted triggers the hand-off to the sync popup. SyncInProgress and
    /// SyncFailed stop the queue from being processed until Open resets the state to Idle.
    /// </summary>
    private SyncSavegameState syncState;
    /// <summary>
    /// Invoked when a success result command is handled. OnBack clears it on closing, so callers
    /// must assign it again for each use.
    /// </summary>
    public FriendSyncDelegate SuccessSyncDelegate;
    /// <summary>
    /// Invoked for failure result commands except SendUserInfoFailed. Like the success delegate, it
    /// is cleared by OnBack.
    /// </summary>
    public FriendSyncDelegate FailureSyncDelegate;
    /// <summary>
    /// Holds commands from callers and from the network threads; HandleCommand runs for them only
    /// when Tick calls ProcessCommands.
    /// </summary>
    private CommandQueue<FriendCommandType> commandQueue;
    /// <summary>
    /// False while an operation runs (set by SetupDefaultPage) and true once a success or failure
    /// page is set. While false, OnBack ignores back requests unless forceClose is set. It is also
    /// handed to the sync popup as its exit override.
    /// </summary>
    private bool allowExit;
    private ScrollablePanel cardPanel;
    private Label popupHeader;
    private Label popupDescription;
    /// <summary>
    /// Pending animation callbacks: the first rebuilds the tiles when MoveOut ends, and the second
    /// runs when MoveIn ends. Every SwitchTiles call replaces both.
    /// </summary>
    private FillCardsDelegate fillCardsDelegate;
    private FillCardsDelegate animationFinishedDelegate;
    private bool cardAnimationInProgress;
    /// <summary>
    /// Points at the running progress tile on the default page and is nulled when a result page
    /// replaces the tiles.
    /// </summary>
    private ProgressIndicatorTile progressTile;
    /// <summary>
    /// Set only when SendUserInfoFailed is handled. It makes OnBack switch to the main home tab
    /// instead of doing a plain back navigation, and Open resets it.
    /// </summary>
    private bool switchToMainPage;
    /// <summary>
    /// Set by a success page's follow-up. The next Tick then calls OnBack, which closes the popup
    /// without a button press and resets the flag.
    /// </summary>
    private bool forceClose;

    public FriendSyncPopup()
      : this(false)
    { }

    public FriendSyncPopup(bool constructFromContent)
      : base(constructFromContent, ButtonFlags.Right | ButtonFlags.Back)
    {
      this.CloseOnDoubleClick = false;
      this.contentName = "InGamePaused";
      this.syncState = SyncSavegameState.Idle;
      // HandleCommand is bound as the queue's handler and runs whenever Tick calls
      // ProcessCommands.
      this.commandQueue = new CommandQueue<FriendCommandType>(this.HandleCommand, true);
    }

    public override void AssignReferences()
    {
      base.AssignReferences();
      // Controls are looked up by their names in the loaded layout; the fields set here are used
      // by every page setup.
      this.cardPanel = this.GetChild<ScrollablePanel>("ScrollablePanel0", true);
      this.cardPanel.UseOverscrolling = false;
      this.popupHeader = this.GetChild<Label>("Headline", true);
      this.popupDescription = this.GetChild<Label>("Label0", true);
      // The character panel may be absent from the layout, so it is hidden only if it is found.
      Panel panel = this.GetChild<Panel>("CharacterPanel");
      if (panel != null)
        panel.Visible = false;
    }

    /// <summary>
    /// Resets per-opening state, so a reopened popup (for example after the sync popup's success
    /// delegate) starts Idle with freshly registered handlers and no pending close.
    /// </summary>
    public override void Open()
    {
      base.Open();
      this.switchToMainPage = false;
      if(this.buttonBar[3] != null)
        this.buttonBar[3].RemoveAllEventHandlers();
      // Routes the device home key to OnBack, which removes this hook again when it actually
      // closes.
      MonoDroidActivity.OnHomeButtonPressed = this.OnHomeButtonPressed;
      this.syncState = SyncSavegameState.Idle;
      this.SetupButtonHandlers(true);
      this.cardAnimationInProgress = false;
      this.forceClose = false;
    }

    protected override void Tick()
    {
      base.Tick();
      // Checked before the sync state so that a close requested by a success page happens on the
      // very next frame.
      if (this.forceClose)
        this.OnBack(null);
      // The state moves to SyncInProgress before the popups are switched, so this branch runs once
      // per request. The queue then stays unprocessed until Open sets the state back to Idle.
      if (this.syncState == SyncSavegameState.SyncWanted)
      {
        this.syncState = SyncSavegameState.SyncInProgress;
        var syncPopup = this.rootScene.GetUIInstance<SyncPopup>();
        syncPopup.OverrideAllowExit = this.allowExit;
        // On sync success the sync popup closes and this popup reopens; its Open resets syncState,
        // so queued commands resume.
        syncPopup.SuccessSyncDelegate = () =>
          {
            rootScene.ClosePopupScene();
            rootScene.OpenPopupScene(this);
          };
        // This popup is closed before the sync popup opens; commands already queued stay in the
        // queue.
        this.rootScene.ClosePopupScene();
        this.rootScene.OpenPopupScene(syncPopup);
      }
      else if(this.syncState != SyncSavegameState.SyncFailed && this.syncState != SyncSavegameState.SyncInProgress)
        this.commandQueue.ProcessCommands();
    }

    /// <summary>
    /// Removing before adding keeps each handler subscribed at most once across repeated Open
    /// calls. With reRegister false (from OnBack), the popup is left with no handlers.
    /// </summary>
    private void SetupButtonHandlers(bool reRegister)
    {
      this.cardPanel.OnCardAnimationFinished -= this.HandleCardAnimantionFinished;
      this.buttonBar[0].RemoveAllEventHandlers();
      this.buttonBar[3].RemoveAllEventHandlers();
      if (reRegister)
      {
        this.cardPanel.OnCardAnimationFinished += this.HandleCardAnimantionFinished;
        this.buttonBar[0].Released += this.OnButtonLeftReleased;
        this.buttonBar[3].Released += this.OnButtonRightReleased;
      }
    }

    /// <summary>
    /// Both buttons are hidden during every page change. Only the failure page later turns the
    /// right button into a Back button.
    /// </summary>
    private void HideAllButtons()
    {
      if (this.buttonBar[0] != null)
        this.buttonBar[0].Visible = false;
      if(this.buttonBar[3] != null)
        this.buttonBar[3].Visible = false;
    }

    /// <summary>
    /// A press reaches OnBack only when the button's action state is Back; otherwise it is ignored.
    /// </summary>
    private void OnButtonLeftReleased(BaseControl sender)
    {
      if(this.buttonBar[0].ActionState == ActionButtonState.Back)
        this.OnBack(sender);
    }

    private void OnButtonRightReleased(BaseControl sender)
    {
      if (this.buttonBar[3].ActionState == ActionButtonState.Back)
        this.OnBack(sender);
    }

    /// <summary>
    /// Back requests do nothing while an operation is running. When closing is allowed, the method
    /// clears both sync delegates. It then either switches to the main home tab (after a failed
    /// user-info update) or does the base back navigation. Finally it unregisters the handlers and
    /// the home-button hook.
    /// </summary>
    public override void OnBack(BaseControl sender)
    {
      if (this.allowExit || this.forceClose)
      {
        this.forceClose = false;
        this.SuccessSyncDelegate = null;
        this.FailureSyncDelegate = null;
        if (this.switchToMainPage)
        {
          this.rootScene.ClosePopupScene();
          this.rootScene.SwitchTab(typeof(MainPage), typeof(MainHomePage));
        }
        else
          base.OnBack(sender);
        this.SetupButtonHandlers(false);
        MonoDroidActivity.OnHomeButtonPressed = null;
      }
    }

    private void OnHomeButtonPressed()
    {
      this.OnBack(null);
    }

    /// <summary>
    /// Drives the two-phase page change. When MoveOut ends, the stored fill delegate rebuilds the
    /// panel and MoveIn starts. When MoveIn ends, the follow-up delegate runs and the animation
    /// flag is cleared. Other states are ignored.
    /// </summary>
    private void HandleCardAnimantionFinished(CardAnimationState oldState)
    {
      if(oldState == CardAnimationState.MoveOut)
      {
        if(this.fillCardsDelegate != null)
          this.fillCardsDelegate();
        this.cardPanel.StartCardAnimation(CardAnimationState.MoveIn);
      }
      else if(oldState == CardAnimationState.MoveIn)
      {
        if(this.animationFinishedDelegate != null)
          this.animationFinishedDelegate();
        this.cardAnimationInProgress = false;
      }
    }

    private void SwitchTiles(FillCardsDelegate newCardsDelegate)
    {
      this.SwitchTiles(newCardsDelegate, null /* animationFinishedDelegate */);
    }

    /// <summary>
    /// The delegates are stored before MoveOut starts because they are read only later, in
    /// HandleCardAnimantionFinished. A second call before the animation ends overwrites the pending
    /// pair.
    /// </summary>
    private void SwitchTiles(FillCardsDelegate newCardsDelegate, FillCardsDelegate animationFinishedDelegate)
    {
      this.fillCardsDelegate = newCardsDelegate;
      this.animationFinishedDelegate = animationFinishedDelegate;
      this.cardAnimationInProgress = true;
      this.cardPanel.StartCardAnimation(CardAnimationState.MoveOut);
    }

    /// <summary>
    /// Called by UI code and by the network threads. A command takes effect only when Tick next
    /// processes the queue.
    /// </summary>
    public void AddCommand(Command<FriendCommandType> cmd)
    {
      this.commandQueue.Enqueue(cmd);
    }

    public void ClearCommands()
    {
      this.commandQueue.Clear();
    }

    /// <summary>
    /// Request commands show the progress page and start a worker; result commands show a result
    /// page. For example, AddFriend(id) shows progress and starts HandleAddFriend. Its success
    /// queues GetFriendsAndMessages, which again shows progress and ends in
    /// GetFriendsAndMessagesSuccessful. That success page then closes the popup through forceClose.
    /// </summary>
    private void HandleCommand(Command<FriendCommandType> cmd)
    {
      switch(cmd.Type)
      {
        case FriendCommandType.SyncSavegame:
          // This only flags the request; Tick performs the popup switch on its next run.
          this.syncState = SyncSavegameState.SyncWanted;
          break;
        case FriendCommandType.AddFriend:
          // Callers must queue the one-parameter command variant carrying a long id; otherwise the
          // cast yields null before Param1 is read.
          CommandOne<FriendCommandType, long> addFriend = cmd as CommandOne<FriendCommandType, long>;
          this.SetupDefaultPage(FriendCommandType.AddFriend);
          this.HandleAddFriend(addFriend.Param1);
          break;
        case FriendCommandType.AddFriendByName:
          CommandOne<FriendCommandType, string> addFriendByName = cmd as CommandOne<FriendCommandType, string>;
          this.SetupDefaultPage(FriendCommandType.AddFriendByName);
          this.HandleAddFriendByName(addFriendByName.Param1);
          break;
        case FriendCommandType.RemoveFriend:
          CommandOne<FriendCommandType, long> removeFriend = cmd as CommandOne<FriendCommandType, long>;
          this.SetupDefaultPage(FriendCommandType.RemoveFriend);
          this.HandleRemoveFriend(removeFriend.Param1);
          break;
        case FriendCommandType.WriteMessage:
          CommandOne<FriendCommandType, FriendMessage> writeMessage = cmd as CommandOne<FriendCommandType, FriendMessage>;
          this.SetupDefaultPage(FriendCommandType.WriteMessage);
          this.HandleSendMessage(writeMessage.Param1);
          break;
        case FriendCommandType.GetFriendsAndMessages:
          this.SetupDefaultPage(FriendCommandType.GetFriendsAndMessages);
          this.HandleGetFriendsAndMessages();
          break;
        case FriendCommandType.SendUserInfo:
          // Param1 is the account name and Param2 the profile picture data, both passed on to
          // HandleUpdateUserInfo.
          CommandTwo<FriendCommandType, string, ProfilePictureData> mapUserId = cmd as CommandTwo<FriendCommandType, string, ProfilePictureData>;
          this.SetupDefaultPage(FriendCommandType.SendUserInfo);
          this.HandleUpdateUserInfo(mapUserId.Param1, mapUserId.Param2);
          break;
        case FriendCommandType.UserInfoRequired:
          this.SetupDefaultPage(FriendCommandType.UserInfoRequired);
          this.HandleUserInfoRequired();
          break;
        case FriendCommandType.AddFriendSuccessful:
        case FriendCommandType.AddFriendByNameSuccessful:
        case FriendCommandType.RemoveFriendSuccessful:
        case FriendCommandType.WriteMessageSuccessful:
        case FriendCommandType.GetFriendsAndMessagesSuccessful:
        case FriendCommandType.SendUserInfoSuccessful:
          // The success delegate runs immediately, before the page animation has finished.
          this.SetupSuccessPage(cmd.Type);
          if(this.SuccessSyncDelegate != null) this.SuccessSyncDelegate();
					break;
        case FriendCommandType.AddFriendFailed:
        case FriendCommandType.AddFriendByNameFailed:
        case FriendCommandType.RemoveFriendFailed:
        case FriendCommandType.WriteMessageFailed:
        case FriendCommandType.GetFriendsAndMessagesFailed:
          this.SetupFailedPage(cmd.Type);
          if (this.FailureSyncDelegate != null) this.FailureSyncDelegate();
          break;
        // A failed user-info update calls no failure delegate. Instead, the popup leaves to the
        // main home tab when it is closed.
        case FriendCommandType.SendUserInfoFailed:
          this.SetupFailedPage(cmd.Type);
          this.switchToMainPage = true;
          break;
        default:
          Log.Info("Unknown FriendPopupMessage: " + cmd.Type.ToString());
          break;
      }
    }

    private void SetupDefaultPage(FriendCommandType layoutType)
    {
      // The description key is built from the lowercased command name; for example, AddFriend
      // gives popuptext_friend_addfriend.
      string headerTextTypeString = layoutType.ToString().ToLower();

      this.popupHeader.Text = Localization.Get("popuphead_friendsync");
      this.popupDescription.Text = Localization.Get("popuptext_friend_" + headerTextTypeString);

      this.HideAllButtons();
      // This blocks OnBack until a result page arrives.
      this.allowExit = false;
      this.SwitchTiles(delegate
      {
        // The panel's current tiles are moved into a temporary cache, and the new tiles are taken
        // from it. The Sariel hint tile and a running progress tile are then added.
        TileCache<BaseTile> tempTileCache = new TileCache<BaseTile>();
        tempTileCache.MoveFromScrollablePanel(this.cardPanel);

        SarielTile sarielTile = tempTileCache.Get<SarielTile>();
        sarielTile.Title = Localization.Get("tilehead_sariel_hint");
        sarielTile.State = SarielTileState.Normal;
        this.cardPanel.AddContent(sarielTile);

        this.progressTile = tempTileCache.Get<ProgressIndicatorTile>();
        this.progressTile.State = ProgressTileState.Running;
        this.cardPanel.AddContent(this.progressTile);  
      });
    }

    private void SetupSuccessPage(FriendCommandType layoutType)
    {
      // For example, SendUserInfoSuccessful gives the key popuptext_friend_senduserinfosuccessful.
      string headerTextTypeString = layoutType.ToString().ToLower();

      this.popupHeader.Text = Localization.Get("popuphead_friendsync");
      this.popupDescription.Text = Localization.Get("popuptext_friend_" + headerTextTypeString);
      
      this.HideAllButtons();
      // Exit is allowed, but no button is shown. The follow-up below either chains on or closes
      // the popup itself.
      this.allowExit = true;
      this.SwitchTiles(delegate
        {
          TileCache<BaseTile> tempTileCache = new TileCache<BaseTile>();
          tempTileCache.MoveFromScrollablePanel(this.cardPanel);

          SarielTile sarielTile = tempTileCache.Get<SarielTile>();
          sarielTile.Title = Localization.Get("tilehead_sariel_hint");
          sarielTile.State = SarielTileState.Normal;
          this.cardPanel.AddContent(sarielTile);

          this.progressTile = null;
        }, delegate
        {
          // After a user-info update, friends and messages are fetched next. Any other success
          // closes the popup on the next Tick through forceClose.
          if(layoutType == FriendCommandType.SendUserInfoSuccessful)
            this.AddCommand(new Command<FriendCommandType>(FriendCommandType.GetFriendsAndMessages));
          else
            this.forceClose = true;
        });
    }

    private void SetupFailedPage(FriendCommandType layoutType)
    {
      string headerTextTypeString = layoutType.ToString().ToLower();
      this.popupHeader.Text = Localization.Get("popuphead_friendsync");
      this.popupDescription.Text = Localization.Get("popuptext_friend_" + headerTextTypeString);

      this.HideAllButtons();
      this.allowExit = true;
      this.SwitchTiles(delegate
        {
          TileCache<BaseTile> tempTileCache = new TileCache<BaseTile>();
          tempTileCache.MoveFromScrollablePanel(this.cardPanel);

          SarielTile sarielTile = tempTileCache.Get<SarielTile>();
          sarielTile.Title = Localization.Get("tilehead_sariel_hint");
          // The sad state sets the failure page apart from the success page, which is otherwise
          // built the same way.
          sarielTile.State = SarielTileState.Sad;
          this.cardPanel.AddContent(sarielTile);

          this.progressTile = null;
        }, delegate
        {
          // Only once MoveIn has finished does the right button become a Back button, letting
          // OnButtonRightReleased close the popup.
          Program.RootScene.SetupButton(this.buttonBar[3], ActionButtonState.Back);
        }); 
    }

#region Network calls

    /// <summary>
    /// The work runs on a background thread, so the blocking wait does not stall the UI. Each
    /// outcome is reported by queuing a command. On success the friend lists are refreshed through
    /// GetFriendsAndMessages rather than by queuing AddFriendSuccessful.
    /// </summary>
    private void HandleAddFriend(long userId)
    {
      new Thread(delegate()
      {
        var auth = this.rootScene.Authenticator;
        if(!auth.AllowNetworkOperation())
        {
          Log.Info("HandleAddFriend: Could not login to Server");
          this.AddCommand(new Command<FriendCommandType>(FriendCommandType.AddFriendFailed));
          return;
        }
        auth.ConnectToFriends(delegate(FriendClient client)
          {
            // A null client is treated as a failed connection.
            if(client != null)
            {
              client.SendAddFriend(userId);
              // Waits up to the long default timeout. On timeout the error data is tracked here
              // and the method returns, so the tracking call at the end is skipped.
              if (!client.BlockUntilFriendAdded(NetworkHelper.DefaultLongTimeout))
              {
                Log.Warning("HandleAddFriend: Server timed out");
                this.AddCommand(new Command<FriendCommandType>(FriendCommandType.AddFriendFailed));
                TrackingHelper.TrackErrorData(auth.ErrorData);
                return;
              }
              else
              {
                if(client.GetAddFriendResult())
                {
                  Log.Info("HandleAddFriend: Successfully added a friend.");
                  this.AddCommand(new Command<FriendCommandType>(FriendCommandType.GetFriendsAndMessages));
                }
                else
                {
                  Log.Info("HandleAddFriend: No friend added.");
                  this.AddCommand(new Command<FriendCommandType>(FriendCommandType.AddFriendFailed));
                }
              }
            }
            else
            {
              this.AddCommand(new Command<FriendCommandType>(FriendCommandType.AddFriendFailed));
            }
            TrackingHelper.TrackErrorData(auth.ErrorData);
          });
      }){ IsBackground = true }.Start();
    }

    /// <summary>
    /// Same flow as HandleAddFriend, but the friend is identified by name and failures report
    /// AddFriendByNameFailed.
    /// </summary>
    private void HandleAddFriendByName(string friendName)
    {
      new Thread(delegate()
      {
        var auth = this.rootScene.Authenticator;
        if(!auth.AllowNetworkOperation())
        {
          Log.Info("HandleAddFriendByName: Could not login to Server");
          this.AddCommand(new Command<FriendCommandType>(FriendCommandType.AddFriendByNameFailed));
          return;
        }
        auth.ConnectToFriends(delegate(FriendClient client)
          {
            if(client != null)
            {
              client.SendAddFriendByName(friendName);
              if(!client.BlockUntilFriendAdded(NetworkHelper.DefaultLongTimeout))
              {
                Log.Warning("HandleAddFriendByName: Server timed out");
                this.AddCommand(new Command<FriendCommandType>(FriendCommandType.AddFriendByNameFailed));
                TrackingHelper.TrackErrorData(auth.ErrorData);
                return;
              }
              else
              {
                if(client.GetAddFriendResult())
                {
                  Log.Info("HandleAddFriendByName: Successfully added a friend.");
                  this.AddCommand(new Command<FriendCommandType>(FriendCommandType.GetFriendsAndMessages));
                }
                else
                {
                  Log.Info("HandleAddFriendByName: No friend added.");
                  this.AddCommand(new Command<FriendCommandType>(FriendCommandType.AddFriendByNameFailed));
                }
              }
            }
            else
            {
              this.AddCommand(new Command<FriendCommandType>(FriendCommandType.AddFriendByNameFailed));
            }
            TrackingHelper.TrackErrorData(auth.ErrorData);
          });
      }){IsBackground = true}.Start();
    }

    /// <summary>
    /// Same flow as HandleAddFriend, using the remove request, its own wait and result calls, and
    /// RemoveFriendFailed.
    /// </summary>
    private void HandleRemoveFriend(long userId)
    {
      new Thread(delegate()
      {
        var auth = this.rootScene.Authenticator;
        if(!auth.AllowNetworkOperation())
        {
          Log.Info("HandleRemoveFriend: Could not login to Server");
          this.AddCommand(new Command<FriendCommandType>(FriendCommandType.RemoveFriendFailed));
          return;
        }
        auth.ConnectToFriends(delegate(FriendClient client)
          {
            if(client != null)
            {
              client.SendRemoveFriend(userId);
              if(!client.BlockUntilFriendRemoved(NetworkHelper.DefaultLongTimeout))
              {
                Log.Warning("HandleRemoveFriend: Server timed out");
                this.AddCommand(new Command<FriendCommandType>(FriendCommandType.RemoveFriendFailed));
                TrackingHelper.TrackErrorData(auth.ErrorData);
                return;
              }
              else
              {
                if(client.GetRemoveFriendResult())
                {
                  Log.Info("HandleRemoveFriend: Successfully removed a friend.");
                  this.AddCommand(new Command<FriendCommandType>(FriendCommandType.GetFriendsAndMessages));
                }
                else
                {
                  Log.Info("HandleRemoveFriend: Friend not removed.");
                  this.AddCommand(new Command<FriendCommandType>(FriendCommandType.RemoveFriendFailed));
                }
              }
            }
            else
            {
              this.AddCommand(new Command<FriendCommandType>(FriendCommandType.RemoveFriendFailed));
            }
            TrackingHelper.TrackErrorData(auth.ErrorData);
          });
      }){IsBackground = true}.Start();
    }


    /// <summary>
    /// Makes two sequential requests through one connection: the friend list first, then the
    /// messages. Any failed step queues GetFriendsAndMessagesFailed and stops.
    /// </summary>
    private void HandleGetFriendsAndMessages()
    {
      new Thread(delegate()
        {
          var auth = this.rootScene.Authenticator;
          if (!auth.AllowNetworkOperation())
          {
            Log.Info("HandleGetFriendsAndMessages: Could not login to Server");
            this.AddCommand(new Command<FriendCommandType>(FriendCommandType.GetFriendsAndMessagesFailed));
            return;
          }
          auth.ConnectToFriends(delegate(FriendClient client)
            {
              if (client != null)
              {
                // When the authenticator's error status code is 27, nothing is fetched and
                // UserInfoRequired is queued, which leads to the account name popup. This return
                // also skips the error tracking at the end.
                if (auth.ErrorData.StatusCode == 27)
                {
                  Log.Info("HandleGetFriendsAndMessages: Authentication required.");
                  this.AddCommand(new Command<FriendCommandType>(FriendCommandType.UserInfoRequired));
                  return;
                }

                client.SendGetFriends();
                if (!client.BlockUntilGetFriendsResult(NetworkHelper.DefaultLongTimeout))
                {
                  Log.Warning("HandleGetFriendsAndMessages: Server timed out");
                  this.AddCommand(new Command<FriendCommandType>(FriendCommandType.GetFriendsAndMessagesFailed));
                  TrackingHelper.TrackErrorData(auth.ErrorData);
                  return;
                }
                else
                {
                  var friends = client.GetFriendsResult();
                  if (friends != null)
                  {
                    Log.Info("HandleGetFriendsAndMessages: Successfully requested friends.");
                    // Friends are stored as soon as they arrive. A later message failure therefore
                    // keeps the new friend list, while NeedSync keeps its old value.
                    this.rootScene.FriendsContainer.Friends = friends;
                  }
                  else
                  {
                    Log.Info("HandleGetFriendsAndMessages: No friends delivered.");
                    this.AddCommand(new Command<FriendCommandType>(FriendCommandType.GetFriendsAndMessagesFailed));
                    return;
                  }
                }

                client.SendGetMessages();
                if (!client.BlockUntilGetMessages(NetworkHelper.DefaultLongTimeout))
                {
                  Log.Warning("HandleGetFriendsAndMessages: Server timed out");
                  this.AddCommand(new Command<FriendCommandType>(FriendCommandType.GetFriendsAndMessagesFailed));
                  TrackingHelper.TrackErrorData(auth.ErrorData);
                  return;
                }
                else
                {
                  var friendsAndMessage = client.GetMessagesResult();
                  if (friendsAndMessage != null)
                  {
                    // NeedSync is cleared only when both requests have succeeded.
                    this.rootScene.FriendsContainer.NeedSync = false;
                    Log.Info("HandleGetFriendsAndMessages: Successfully requested messages.");
                    this.rootScene.FriendsContainer.CurrentMessages = friendsAndMessage;
                    this.AddCommand(new Command<FriendCommandType>(FriendCommandType.GetFriendsAndMessagesSuccessful));
                  }
                  else
                  {
                    Log.Info("HandleGetFriendsAndMessages: No messages delivered.");
                    this.AddCommand(new Command<FriendCommandType>(FriendCommandType.GetFriendsAndMessagesFailed));
                  }
                }
              }
              else
              {
                this.AddCommand(new Command<FriendCommandType>(FriendCommandType.GetFriendsAndMessagesFailed));
              }
              TrackingHelper.TrackErrorData(auth.ErrorData);
            });
        }){IsBackground = true}.Start();
    }

    /// <summary>
    /// Same flow as HandleAddFriend for sending a message. Success refreshes friends and messages,
    /// and failures report WriteMessageFailed.
    /// </summary>
    private void HandleSendMessage(FriendMessage friendMessage)
    {
      new Thread(delegate()
      {
        var auth = this.rootScene.Authenticator;
        if(!auth.AllowNetworkOperation())
        {
          Log.Info("HandleSendMessage: Could not login to Server");
          this.AddCommand(new Command<FriendCommandType>(FriendCommandType.WriteMessageFailed));
          return;
        }
        auth.ConnectToFriends(delegate(FriendClient client)
          {
            if(client != null)
            {
              client.SendWriteMessage(friendMessage);
              if(!client.BlockUntilMessageWritten(NetworkHelper.DefaultLongTimeout))
              {
                Log.Warning("HandleSendMessage: Server timed out");
                this.AddCommand(new Command<FriendCommandType>(FriendCommandType.WriteMessageFailed));
                TrackingHelper.TrackErrorData(auth.ErrorData);
                return;
              }
              else
              {
                if(client.GetMessageWrittenResult())
                {
                  Log.Info("HandleSendMessage: Successfully sent message.");
                  this.AddCommand(new Command<FriendCommandType>(FriendCommandType.GetFriendsAndMessages));
                }
                else
                {
                  Log.Info("HandleSendMessage: Message not sent.");
                  this.AddCommand(new Command<FriendCommandType>(FriendCommandType.WriteMessageFailed));
                }
              }
            }
            else
            {
              this.AddCommand(new Command<FriendCommandType>(FriendCommandType.WriteMessageFailed));
            }
            TrackingHelper.TrackErrorData(auth.ErrorData);
          });
      }){IsBackground = true}.Start();
    }

    /// <summary>
    /// A false result is not reported as failure. UserInfoRequired is queued instead, so the
    /// account name popup asks again. Only the login check, a null client and a timeout report
    /// SendUserInfoFailed.
    /// </summary>
    private void HandleUpdateUserInfo(string accountName, ProfilePictureData pictureData)
    {
      new Thread(delegate()
      {
        var auth = this.rootScene.Authenticator;
        if(!auth.AllowNetworkOperation())
        {
          Log.Info("HandleUpdateUserInfo: Could not login to Server");
          this.AddCommand(new Command<FriendCommandType>(FriendCommandType.SendUserInfoFailed));
          return;
        }
        auth.ConnectToFriends(delegate(FriendClient client)
          {
            if(client != null)
            {
              client.SendUpdateUserInfo(accountName, pictureData);
              if(!client.BlockUntilUpdateUserInfoResult(NetworkHelper.DefaultLongTimeout))
              {
                Log.Warning("HandleUpdateUserInfo: Server timed out");
                this.AddCommand(new Command<FriendCommandType>(FriendCommandType.SendUserInfoFailed));
                TrackingHelper.TrackErrorData(auth.ErrorData);
                return;
              }
              else
              {
                if(client.GetUpdateUserInfoResult())
                {
                  Log.Info("HandleUpdateUserInfo: Update successful.");
                  this.AddCommand(new Command<FriendCommandType>(FriendCommandType.SendUserInfoSuccessful));
                }
                else
                {
                  Log.Info("HandleUpdateUserInfo: Username already taken.");
                  this.AddCommand(new Command<FriendCommandType>(FriendCommandType.UserInfoRequired));
                }
              }
            }
            else
            {
              this.AddCommand(new Command<FriendCommandType>(FriendCommandType.SendUserInfoFailed));
            }
            TrackingHelper.TrackErrorData(auth.ErrorData);
          });
      }){IsBackground = true}.Start();
    }

#endregion

#region Page setup

    /// <summary>
    /// Closes this popup and opens the account name popup in its place.
    /// </summary>
    private void HandleUserInfoRequired()
    {
      var accountNamePopup = this.rootScene.GetUIInstance<AccountNamePopup>();
      this.rootScene.ClosePopupScene();
      this.rootScene.OpenPopupScene(accountNamePopup);
    }

#endregion
  }
}
