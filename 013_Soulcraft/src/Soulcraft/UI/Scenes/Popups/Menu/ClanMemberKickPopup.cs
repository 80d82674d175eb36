/*
 * Asks the player to confirm removing the clan member held in Member, reusing the "WarningDelete"
 * layout. Open relabels the layout's confirm button and wires it to OnKickMember, and sets up
 * Right1 as cancel. Confirming queues a kick command and shows the sync popup, whose close handler
 * leaves this dialog through OnBack.
 */
using Delta.UserInterface.Base;
using Delta.Utilities.Helpers.Preloading;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.Social.ClanSystem;
using Delta.UserInterface.I18n;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache]
	[HideFromEditor]
	public class ClanMemberKickPopup : BasePopupScene
	{
		#region members
		/// <summary>
		/// Member to remove; the caller sets it before the confirm button is pressed, or the press
		/// does nothing.
		/// </summary>
		public ClanMember Member 
		{ 
			get; 
			set;
		}	
		
		private Label hintLabel = null;
		private ActionButton confirmKickButton = null;
		#endregion
		
		public ClanMemberKickPopup() : this(false)
		{
		}
		
		public ClanMemberKickPopup(bool constructFromContent) : this(constructFromContent, BasePopupScene.ButtonFlags.Right)
		{
		}
		
		public ClanMemberKickPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags)
		{
			contentName = "WarningDelete";
		}
		
		/// <summary>
		/// Prepares member UI elements
		/// </summary>
        public override void AssignReferences()
		{
			base.AssignReferences();
			hintLabel = GetChild<Label>("HintLabel");
			// "ButtonRight0" is the confirm button; Open and Close skip it when the layout has no
			// such child.
			confirmKickButton = GetChild<ActionButton>("ButtonRight0");
		}

		/// <summary>
		/// Opens this instance.
		/// </summary>
		public override void Open()
		{
			base.Open();
			
			HeaderText = Localization.Get("popuphead_kick_member");
			hintLabel.Text = Localization.Get("popuptext_kick_member");
			
			if (confirmKickButton != null)
			{
				// Clearing before subscribing means repeated opens attach OnKickMember only once.
				confirmKickButton.RemoveAllEventHandlers();
				confirmKickButton.ButtonLabel.Text = Localization.Get("button_kick");
				confirmKickButton.Released += OnKickMember;
			}
			rootScene.SetupButton(buttonBar[(int)ButtonE.Right1], ActionButtonState.Back);
			buttonBar[(int)ButtonE.Right1].ButtonLabel.Text = Localization.Get("button_cancel");
		}
		
		/// <summary>
		/// Closess this instance.
		/// </summary>
		public override void Close()
		{
			base.Close();
			if (confirmKickButton != null)
			{
				confirmKickButton.RemoveAllEventHandlers();
			}
		}
		
		/// <summary>
		/// sets the member to kick and tries to sync.
		/// </summary>
		/// <param name="sender">
		/// Sender.
		/// </param>
		private void OnKickMember(BaseControl sender)
		{
			// With no member set, the press is ignored.
			if (Member != null)
			{
				// fire kick command.
				rootScene.ClanContainer.Commands.KickPlayer = Member;
				// begin syncing
				
				var syncPopup = rootScene.GetUIInstance<SyncPopup>();
				syncPopup.OpenDelegate = null;
				syncPopup.SuccessSyncDelegate = null;
				// One-shot: the handler clears itself, then backs out of this dialog once syncing
				// ends.
				syncPopup.CloseDelegate = (popupScene) =>
				{
					syncPopup.CloseDelegate = null;
					// exit this dialog
					OnBack(sender);
				};
				// Closes this popup before opening the sync popup in its place.
				if (rootScene.IsAnyPopupOpen())
				{
					rootScene.ClosePopupScene();
				}
				rootScene.OpenPopupScene(syncPopup);
			}
		}
	}
}
