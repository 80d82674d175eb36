/*
 * Warning popup on the delete-warning content with a localized header. Callers set Character
 * before opening, and Close clears it so the popup keeps no player reference afterwards; the
 * default button flags are Right.
 */
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface;
using Soulcraft.Entities.Units.Player;
using Soulcraft.UI.Scenes.Popups.Base;
using Delta.UserInterface.I18n;

namespace Soulcraft.UI.Scenes.Popups.Menu
{
	[UICache(CacheInstance = false)]
	public class WarningPopup : BasePopupScene
	{
		public BasePlayer Character
		{
			get;
			set;
		}

		public WarningPopup() : this(false)
		{
		}

		public WarningPopup(bool constructFromContent) : this(constructFromContent, ButtonFlags.Right)
		{
		}

		public WarningPopup(bool constructFromContent, ButtonFlags setButtonFlags) : base(constructFromContent, setButtonFlags)
		{
			contentName = "WarningDelete";
		}

		public override void Open()
		{
			base.Open();
			
			HeaderText = Localization.Get("popuphead_warning");
		}

		public override void Close()
		{
			base.Close();

			Character = null;
		}
	}
}
