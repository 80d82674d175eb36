/*
 * Offers two choices, registering a new account or logging in to an existing one. Open fills the
 * register layout's header, text and angel icon, and wires Left0 to the register popup and Right1
 * to the login popup. Each handler closes the open popup before opening its target, so the new
 * popup replaces this one.
 */
using Delta.UserInterface.Base;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Controls;
using Delta.Utilities.Datatypes;
using Delta.UserInterface.I18n;
using Soulcraft.UI.Scenes.Popups.Base;
using Soulcraft.UI.Buttons;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache]
	public class CreateAccountLoginPopup : BaseDetailPopup
	{
		#region members
		private Label benfitsLabel = null;
		private Panel angelIcon = null;
		private Panel googleLogoPanel = null;
		#endregion
	
		public CreateAccountLoginPopup() : this(false)
		{
		}
		
		public CreateAccountLoginPopup(bool constructFromContent) : base(constructFromContent, ButtonFlags.Left | ButtonFlags.Right)
		{
			contentName = "RegisterPopup";
		}

		public override void AssignReferences()
		{
			base.AssignReferences();
			benfitsLabel = GetChild<Label>("BenefitsLabel");
			angelIcon = GetChild<Panel>("AngelIcon");
			googleLogoPanel = GetChild<Panel>("GoogleLogo");
			// The logo is optional in the layout; when it is present it is shown.
			if (googleLogoPanel != null)
			{
				googleLogoPanel.Visible = true;
			}
		}		

		public override void Open()
		{
			base.Open();
			HeaderText = Localization.Get("popuphead_register_account");
			benfitsLabel.Text = Localization.Get("popuptext_register");
			
			// setup icon angel icon
			angelIcon.DefaultMaterial.Name = "AccountRegisterAngel";
			
			// setup register button
			if (buttonBar[(int)ButtonE.Left0] != null)
			{
				// Handlers are cleared before subscribing, so repeated opens attach each handler
				// only once; Right1 below follows the same steps.
				rootScene.SetupButton(buttonBar[(int)ButtonE.Left0], ActionButtonState.Create);
				buttonBar[(int)ButtonE.Left0].RemoveAllEventHandlers();
				buttonBar[(int)ButtonE.Left0].Released += OnCreateAccount;
			}
			
			// setup login button
			if (buttonBar[(int)ButtonE.Right1] != null)
			{
				rootScene.SetupButton(buttonBar[(int)ButtonE.Right1], ActionButtonState.Soulcraftsignin);
				buttonBar[(int)ButtonE.Right1].RemoveAllEventHandlers();
				buttonBar[(int)ButtonE.Right1].Released += OnLogin;
			}
		}
		
		private void OnCreateAccount(BaseControl sender)
		{
			// Closes this popup first, so the register popup replaces it rather than opening on
			// top.
			if (rootScene.IsAnyPopupOpen())
			{
				rootScene.ClosePopupScene();
			}
			
			var registerPopup = rootScene.GetUIInstance<RegisterAccountPopup>();
			rootScene.OpenPopupScene(registerPopup);
		}
		
		private void OnLogin(BaseControl sender)
		{
			// Same replace step as OnCreateAccount, here leading to the login popup.
			if (rootScene.IsAnyPopupOpen())
			{
				rootScene.ClosePopupScene();
			}
			
			var loginPopup = rootScene.GetUIInstance<LoginPopup>();
			rootScene.OpenPopupScene(loginPopup);
		}
	}
}
