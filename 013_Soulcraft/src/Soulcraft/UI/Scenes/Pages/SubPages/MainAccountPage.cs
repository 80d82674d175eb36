/*
 * Shows a single login tile in the page's card panel and sets the page's action buttons from the
 * login state. When logged in there is one logout button; otherwise there are sign-in and register
 * buttons. The click handlers repeat the same IsLoggedIn test, so each button opens the popup
 * matching its label. The fourth button returns to the play tab.
 */
namespace Soulcraft.UI.Scenes.Pages.SubPages;

using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Scenes.Tiles;

using Delta.UserInterface.Base;
using Delta.UserInterface.Controls;
using Delta.Utilities.Helpers.Preloading;

/// <summary>
/// The game account: log in or create one, or, while logged in, log out.
/// </summary>
[HideFromEditor]
[UICache]
public class MainAccountPage : BaseSubPage
{
	public MainAccountPage() : this(false) { }

	public MainAccountPage(bool constructFromContent) : base(constructFromContent)
	{
		this.contentName = "CardPanel";
		this.TitleIdentifier = "tab_main3";
	}

	/// <summary>
	/// Logged in with an account of one's own, not with the one made on the first start.
	/// </summary>
	private bool IsLoggedIn
	{
		// An account created automatically counts as not logged in, so its owner still sees
		// sign-in and register.
		get { return this.rootScene.Authenticator.IsValidated && !this.rootScene.Authenticator.LoginData.AutoCreated; }
	}

	public override void Open()
	{
		base.Open();
		this.UpdatePageContent();
	}

	public override void UpdatePageContent()
	{
		base.UpdatePageContent();

		// The panel's current tiles are moved into the cache; the login tile is then taken from it
		// and added back.
		TileCache<BaseTile> tcache = new TileCache<BaseTile>();
		tcache.MoveFromScrollablePanel(this.cardPanel);

		LoginTile loginTile = tcache.Get<LoginTile>();
		loginTile.Type = LoginTile.LoginType.Soulcraft;
		this.cardPanel.AddContent(loginTile);
		this.SetActiveTile(loginTile);
	}

	protected override void ActiveTileChanged(BaseControl active, BaseControl wasActive, bool changedOnAdding)
	{
		base.ActiveTileChanged(active, wasActive, changedOnAdding);

		// Both buttons are hidden first, so a button not set up for the current state stays
		// hidden.
		this.buttonBar[0].Visible = false;
		this.buttonBar[1].Visible = false;

		if (this.activeTile is LoginTile)
		{
			if (this.IsLoggedIn)
			{
				this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Logout, 0L, false);
			}
			else
			{
				this.rootScene.SetupButton(this.buttonBar[0], ActionButtonState.Soulcraftsignin, 0L, false);
				this.rootScene.SetupButton(this.buttonBar[1], ActionButtonState.Register, 0L, true);
			}
		}
	}

	protected override void Button1Clicked(BaseControl sender)
	{
		base.Button1Clicked(sender);

		if (this.IsLoggedIn)
		{
			this.rootScene.OpenPopupScene(this.rootScene.GetUIInstance<LogoutWarningPopup>());
		}
		else
		{
			this.rootScene.OpenPopupScene(this.rootScene.GetUIInstance<LoginPopup>());
		}
	}

	protected override void Button2Clicked(BaseControl sender)
	{
		base.Button2Clicked(sender);

		this.rootScene.OpenPopupScene(this.rootScene.GetUIInstance<RegisterAccountPopup>());
	}

	protected override void Button4Clicked(BaseControl sender)
	{
		base.Button4Clicked(sender);
		this.rootScene.SwitchTab(typeof(PlayPage));
	}
}
