using Delta.UserInterface.Base;
using Delta.Utilities.Helpers.Preloading;
using Delta.Utilities.Friends;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Threading;
using Delta.Utilities.Datatypes;
using Delta.UserInterface.I18n;
using Soulcraft.UI.Scenes.Popups.Base;
using Delta.Utilities.Authentication;
using Soulcraft.Social.ClanSystem;
using Soulcraft.UI.Buttons;

namespace Soulcraft.UI.Scenes.Popups.Menu
{

	/// <summary>
	/// Shows a clan member's message history; messaging and unfriending are offered only when the
	/// member is a friend, and Member must be set before Open.
	/// </summary>
	[UICache]
	[HideFromEditor]
	public class ClanPlayerPopup : MessageBoardPopup
	{
		#region members
		/// <summary>
		/// Gets or sets the clan information.
		/// </summary>
		/// <value>
		/// The display clan.
		/// </value>
		public Clan DisplayClan 
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the player to display.
		/// </summary>
		/// <value>
		/// Member
		/// </value>
		public ClanMember Member 
		{ 
			get; 
			set;
		}	
		
		private Friend friend = null;
		
		#endregion

		public ClanPlayerPopup() : this(false)
		{
		}
		
		public ClanPlayerPopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.Left | ButtonFlags.Middle | ButtonFlags.Right)
		{
		}
		
		public ClanPlayerPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags)
		{
		}
			
		/// <summary>
		/// Opens this instance.
		/// </summary>
		public override void Open()
		{
			base.Open();
			// Reset so the send button stays hidden until a new message passes checking.
			isMessageVerified = false;
			//check, if Member is friend.
			if (rootScene.FriendsContainer.IsFriendOfPlayer(Member.UserId))
			{
				friend = rootScene.FriendsContainer.GetFriend(Member.UserId);
				messageTextBox.Visible = true;
			}
			else
			{
				friend = null;
				messageTextBox.Visible = false;
			}
			
			HeaderText = Localization.Get("popuphead_clan_member_details");
			DetailText = CreateBoardMessages();
			
			SetupButtons();
		}
		
		
		/// <summary>
		/// Setups the buttons.
		/// </summary>
		protected override void SetupButtons()
		{
			base.SetupButtons();
			// The action buttons are skipped only when both the account and the character are the
			// player's own.
			if (Member.UserId != rootScene.AccountData.UserId || Member.CharacterId != rootScene.Player.PlayerId)
			{
				if (friend != null)
				{
					// setup the SendMessage button.
					buttonBar[(int)ButtonE.Left0].RemoveAllEventHandlers();
					rootScene.SetupButton(buttonBar[(int)ButtonE.Left0], ActionButtonState.Read); //invalid corresponding tutorial cartoon: write
					buttonBar[(int)ButtonE.Left0].ButtonLabel.Text = Localization.Get("button_send");
					buttonBar[(int)ButtonE.Left0].Released += OnSendMessage;
					// Send appears only after the typed message has passed checking; VerifiyInput
					// updates it afterwards.
					buttonBar[(int)ButtonE.Left0].Visible = isMessageVerified;
				}
				
				// setup the friends button
				buttonBar[(int)ButtonE.Left1].RemoveAllEventHandlers();
				if (friend == null)
				{					
					rootScene.SetupButton(buttonBar[(int)ButtonE.Left1], ActionButtonState.Befriend);
					buttonBar[(int)ButtonE.Left1].Released += OnAddFriend;				
				}	
				else
				{
					rootScene.SetupButton(buttonBar[(int)ButtonE.Left1], ActionButtonState.Unfriend);
					buttonBar[(int)ButtonE.Left1].Released += OnRemoveFriend;
				}
				
				// setup clan invite button
				if (rootScene.ClanContainer.PlayerClan != null)
				{
					buttonBar[(int)ButtonE.Left2].RemoveAllEventHandlers();
					rootScene.SetupButton(buttonBar[(int)ButtonE.Left2], ActionButtonState.Select);
					buttonBar[(int)ButtonE.Left2].ButtonLabel.Text = Localization.Get("button_clan_invite");
					buttonBar[(int)ButtonE.Left2].Released += OnClanInvite;
					// Invites are allowed only while the player's clan has fewer than 6 members,
					// so at 6 the button stays disabled.
					buttonBar[(int)ButtonE.Left2].Enable = (rootScene.ClanContainer.PlayerClan.ClanMembers.Count < 6);
				}
			}
		}
		
		protected override void VerifiyInput()
		{
			base.VerifiyInput();
			buttonBar[(int)ButtonE.Left0].Visible = isMessageVerified;
		}

		/// <summary>
		/// Called when [chat].
		/// </summary>
		/// <param name='sender'>
		/// Sender.
		/// </param>
		private void OnChat(BaseControl sender)
		{
			var t = sender as TextBox;
			if (t != null)
			{
				rootScene.ShowKeyboard(t, () =>
				{
					// The flag is cleared before the base check, which sets it again if the new
					// text is acceptable.
					isMessageVerified = false;
					VerifiyInput();
				});
			}
		}
		
		/// <summary>
		/// Called when [add friend].
		/// </summary>
		/// <param name='sender'>
		/// Sender.
		/// </param>
		private void OnAddFriend(BaseControl sender)
		{
			rootScene.FriendsContainer.GenericCommand(new CommandOne<FriendCommandType, long>(FriendCommandType.AddFriend, Member.UserId));
		}
		
		/// <summary>
		/// Called when [remove friend].
		/// </summary>
		/// <param name='sender'>
		/// Sender.
		/// </param>
		private void OnRemoveFriend(BaseControl sender)
		{
			// Only bound when friend is non-null, so friend.UserId is available here.
			rootScene.FriendsContainer.GenericCommand(new CommandOne<FriendCommandType, long>(FriendCommandType.RemoveFriend, friend.UserId));
		}
		
		private void OnClanInvite(BaseControl sender)
		{
			rootScene.ClanContainer.Commands.InvitePlayer = Member;
			
			var syncPopup = rootScene.GetUIInstance<SyncPopup>();
			syncPopup.FailedSyncDelegate = null;
			syncPopup.SuccessSyncDelegate = null;
			// Brings this popup back after the invite sync; the delegate clears itself so the
			// shared SyncPopup does not reopen it later.
			syncPopup.CloseDelegate = (popupScene) =>
			{
				syncPopup.CloseDelegate = null;
				if (rootScene.IsAnyPopupOpen())
				{
					rootScene.ClosePopupScene();
				}
				rootScene.OpenPopupScene(this);
			};
			if (rootScene.IsAnyPopupOpen())
			{
				rootScene.ClosePopupScene();
			}
			rootScene.OpenPopupScene(syncPopup);
		}
		
		/// <summary>
		/// Called when [send message].
		/// </summary>
		/// <param name='sender'>
		/// Sender.
		/// </param>
		protected override void OnSendMessage(BaseControl sender)
		{
			if (isMessageVerified && messageTextBox != null && friend != null)
			{
				FriendMessage msg = new FriendMessage(friend.UserId, messageTextBox.Text);
				rootScene.FriendsContainer.GenericCommand(new CommandOne<FriendCommandType, FriendMessage>(FriendCommandType.WriteMessage, msg));
			}
		}

		/// <summary>
		/// Creates the messages for display in the board.
		/// </summary>
		/// <returns>
		/// messages.
		/// </returns>
		private string CreateBoardMessages()
		{
			string fullMsg = "";
			if (friend != null)
			{
				foreach (FriendMessage msg in rootScene.FriendsContainer.GetMessagesFromFriend(friend.UserId))
				{
					// Each message is added as "name: text" followed by the literal characters
					// backslash and n, which the board reads as a line break.
					fullMsg += msg.FromName + ": " + msg.Message + "\\n"; //"\\n" signs an enter
				}
			}
			//if there is no history with the friend or if the player does not have any friends yet:
			if (fullMsg.CompareTo("") == 0)
			{
				fullMsg = Localization.Get("empty_chat");
			}
			return fullMsg;
		}
	}
}
