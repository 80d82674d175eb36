/*
 * Runs a popup scene with up to four action buttons whose visibility comes from a ButtonFlags bit
 * mask. AssignReferences must run first: it looks up the four buttons from left to right, plus the
 * optional header and hint labels, and hides the popup outside the editor. Open shows the popup,
 * wires press and release handlers, shows each button whose flag is set, registers it with
 * HookManager and fires the open hook and OpenDelegate; Close undoes this and then fires
 * CloseDelegate. The right button also closes the popup through OnBack, which reopens ParentPopup
 * when one is set.
 */
using System;
using System.Collections.Generic;
using BralaVan;
using Delta.UserInterface.Base;
using Delta.UserInterface.Commands;
using Delta.UserInterface.Controls;
using Delta.UserInterface.Hooks;
using Delta.UserInterface.Scenes;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Entities.Units.Player;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Hooks;
using Soulcraft.UI.Scenes.Pages;

namespace Soulcraft.UI.Scenes.Popups.Base
{
	/// <summary>
	/// Implemented popup dialog with four buttons.
	/// </summary>
	[HideFromEditor]
	public class BasePopupScene : BaseScene
	{
		/// <summary>
		/// Four slots, index 0 to 3 for left, centre-left, centre-right and right, matching the
		/// flag bits 0x1 to 0x8; a slot is null when the content lacks that child, which is why
		/// every use checks it.
		/// </summary>
		public List<ActionButton> buttonBar;
		public Label HeaderLabel;
		public Label DetailLabel;
		// callers to these popup may set these names to certain localization entries
		public string HeaderText
		{
			// Write-only; the text is dropped when no Headline label was found.
			set
			{
				if (HeaderLabel != null)
				{
					HeaderLabel.Text = value;
				}
			}
		}

		public string DetailText
		{
			set
			{
				if (DetailLabel != null)
				{
					DetailLabel.Text = value;
				}
			}
		}

		public BasePopupScene ParentPopup { get; set; }

		public BasePage OwnerPage;
		public BasePopupDelegate OpenDelegate;
		public BasePopupDelegate CloseDelegate;

		/// <summary>
		/// True by default, so a double click on the popup runs OnBack.
		/// </summary>
		public bool CloseOnDoubleClick = true;

		// flags showing which buttons should be enabled for this instance of the popup
		private ButtonFlags buttonFlags;
		protected bool pageUpdated;

		/// <summary>
		/// Most members are aliases of the four bits and compare equal: Ok and Close are both 0x1,
		/// Yes is 0x8. Combined values such as RightLeft (0x9) need every bit set to pass
		/// HasButton.
		/// </summary>
		[Flags]
		public enum ButtonFlags
		{
			None = 0,
			Left = 0x1,
			LeftCenter = 0x2,
			RightCenter = 0x4,
			Right = 0x8,

			// The names the popups give the same four buttons.
			Button1 = Left,
			LeftButton = Left,
			LeftOuter = Left,
			Back = Left,
			BackButton = Left,
			Close = Left,
			No = Left,
			Ok = Left,
			Message = Left,
			EssenceCraft = Left,
			Button2 = LeftCenter,
			MidLeft = LeftCenter,
			Middle = LeftCenter,
			Center = LeftCenter,
			Top = LeftCenter,
			Action = LeftCenter,
			SelectButton = LeftCenter,
			BackToShop = LeftCenter,
			Button3 = RightCenter,
			MidRight = RightCenter,
			Bottom = RightCenter,
			Special = RightCenter,
			Report = RightCenter,
			BackToEquipment = RightCenter,
			Button4 = Right,
			RightButton = Right,
			Yes = Right,
			Login = Right,
			ArrowBack = Right,
			RightLeft = Left | Right,
			CornerAndButton = Left | Right,
			GlobalAction = Left | Right,
			All = Left | LeftCenter | RightCenter | Right,
			ALL = All,
		}

		/// <summary>
		/// With no flags given only the right button is shown.
		/// </summary>
		public BasePopupScene()
			: this(false, ButtonFlags.Right)
		{
		}

		public BasePopupScene(bool constructFromContent)
			: this(constructFromContent, ButtonFlags.Right)
		{
		}

		public BasePopupScene(bool constructFromContent, ButtonFlags setButtonFlags)
			: base(constructFromContent)
		{
			this.buttonFlags = setButtonFlags;

			buttonBar = new List<ActionButton>();
			pageUpdated = false;
		}

		protected RootScene rootScene
		{
			get
			{
				// Read from Program.RootScene on every access, so it is null until that is set,
				// and Player is null along with it.
				return (Program.RootScene);
			}
		}

		protected BasePlayer Player
		{
			get
			{
				return ((rootScene != null) ? rootScene.Player : null);
			}
		}

		public override void AssignReferences()
		{
			base.AssignReferences();
			buttonBar.Add(GetChild<ActionButton>("ButtonLeft", true));
			buttonBar.Add(GetChild<ActionButton>("ButtonCenterLeft", true));
			buttonBar.Add(GetChild<ActionButton>("ButtonCenterRight", true));
			buttonBar.Add(GetChild<ActionButton>("ButtonRight", true));
			HeaderLabel = GetChild<Label>("Headline", true);
			if (HeaderLabel != null)
			{
				HeaderLabel.HandleInput = false;
			}
			DetailLabel = GetChild<Label>("HintLabel", true);
			if (DetailLabel != null)
			{
				DetailLabel.HandleInput = false;
			}
			Panel pnlDetails = GetChild<Panel>("Details", true);
			if (pnlDetails != null)
			{
				pnlDetails.Visible = false;
			}

			if (IsInEditor)
			{
				Visible = true;
			}
			else
			{
				Visible = false;
			}
			if (buttonBar[0] != null)
			{
				buttonBar[0].SoundName = "general_pickup_sword";
			}
			if (buttonBar[1] != null)
			{
				buttonBar[1].SoundName = "general_pickup_sword";
			}
			if (buttonBar[2] != null)
			{
				buttonBar[2].SoundName = "general_pickup_sword";
			}
			if (buttonBar[3] != null)
			{
				buttonBar[3].SoundName = "general_pickup_sword";
			}
		}

		protected override void UpdateControl()
		{
			// The flag is consumed once, before the base update: the gamepad context is rebuilt
			// and SceneUpdated fires a single time. Nothing in this class sets it to true.
			if (pageUpdated)
			{
				pageUpdated = false;
				if (Program.RootScene != null)
				{
					Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
				}
				HookManager.ProcessEvent(HookEventTypes.SceneUpdated, this);
			}
			base.UpdateControl();
		}

		protected override void OnDoubleClicked()
		{
			// in case the popup has no button we allow it to be closed via double click

			if (CloseOnDoubleClick)
			{
				this.OnBack(this);
			}

			base.OnDoubleClicked();
		}

		public virtual void OnBack(BaseControl sender)
		{
			// Closes whichever popup is open, then reopens ParentPopup if set, so a child popup
			// hands control back to its parent.
			if (rootScene.IsAnyPopupOpen())
			{
				rootScene.ClosePopupScene();
			}
			if (ParentPopup != null)
			{
				rootScene.OpenPopupScene(ParentPopup);
			}
		}

		public override void Open()
		{
			base.Open();
			Visible = true;
			if (buttonBar[0] != null)
			{
				buttonBar[0].Pressed += this.OnButtonPressed;
				buttonBar[0].Released += this.OnButtonReleased;
				// Visibility is taken from buttonFlags on each Open, so DisableButton and
				// EnableButton show only at the next Open.
				buttonBar[0].Visible = HasButton(ButtonFlags.Left);
				HookManager.RegisterElement(UIElementIdentifier.PopupButton1, buttonBar[0]);
			}

			if (buttonBar[1] != null)
			{
				buttonBar[1].Pressed += this.OnButtonPressed;
				buttonBar[1].Released += this.OnButtonReleased;
				buttonBar[1].Visible = HasButton(ButtonFlags.LeftCenter);
				HookManager.RegisterElement(UIElementIdentifier.PopupButton2, buttonBar[1]);
			}

			if (buttonBar[2] != null)
			{
				buttonBar[2].Pressed += this.OnButtonPressed;
				buttonBar[2].Released += this.OnButtonReleased;
				buttonBar[2].Visible = HasButton(ButtonFlags.RightCenter);
				HookManager.RegisterElement(UIElementIdentifier.PopupButton3, buttonBar[2]);
			}

			if (buttonBar[3] != null)
			{
				buttonBar[3].Pressed += this.OnButtonPressed;
				buttonBar[3].Released += this.OnButtonReleased;
				// The right button gets OnBack in addition to the scale handlers, so releasing it
				// closes the popup.
				buttonBar[3].Released += this.OnBack;
				buttonBar[3].Visible = HasButton(ButtonFlags.Right);
				HookManager.RegisterElement(UIElementIdentifier.PopupButton4, buttonBar[3]);
			}

			HookManager.ProcessEvent(HookEventTypes.SceneOpened, this);

			if (OpenDelegate != null)
			{
				OpenDelegate(this);
			}

			// Runs after OpenDelegate, so button changes the delegate makes are part of the
			// gamepad context.
			if (Program.RootScene != null)
			{
				Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
			}
		}

		public override void Close()
		{
			this.Visible = false;
			base.Close();

			if (buttonBar[0] != null)
			{
				// Clears every handler on the button, including those added by Open, so the next
				// Open does not subscribe them twice; handlers added elsewhere are removed as
				// well.
				buttonBar[0].RemoveAllEventHandlers();
				HookManager.UnregisterElement(buttonBar[0]);
			}

			if (buttonBar[1] != null)
			{
				buttonBar[1].RemoveAllEventHandlers();
				HookManager.UnregisterElement(buttonBar[1]);
			}

			if (buttonBar[2] != null)
			{
				buttonBar[2].RemoveAllEventHandlers();
				HookManager.UnregisterElement(buttonBar[2]);
			}

			if (buttonBar[3] != null)
			{
				buttonBar[3].RemoveAllEventHandlers();
				HookManager.UnregisterElement(buttonBar[3]);
			}

			ActiveInputElements = null;
			if (rootScene != null)
			{
				rootScene.TutorialFinger.Stop();
				rootScene.TutorialHint.Visible = false;
			}

			if (CloseDelegate != null)
			{
				CloseDelegate(this);
			}
		}

		protected void OnButtonPressed(BaseControl sender)
		{
			sender.Scale = 0.95f;
		}

		protected void OnButtonReleased(BaseControl sender)
		{
			sender.Scale = 1;
		}

		public bool HasButton(ButtonFlags flag)
		{
			// True only if every bit of flag is set: with buttonFlags Right (0x8),
			// HasButton(RightLeft) gives 0x8 & 0x9 = 0x8, which is not 0x9, so false.
			return (this.buttonFlags & flag) == flag;
		}

		public void DisableButton(ButtonFlags flag)
		{
			buttonFlags = buttonFlags & ~flag;
		}

		public void EnableButton(ButtonFlags flag)
		{
			buttonFlags = buttonFlags | flag;
		}

		public virtual void SelectNextCard()
		{
			// NOP - usually overwritten
		}

		public virtual void SelectPrevCard()
		{
			// NOP - usually overwritten
		}

		public virtual void HandleGamepadMovement(Point stickValue)
		{
			// NOP - usually overwritten
		}

		/// <summary>
		/// The element the gamepad works on; none unless a popup has fields of its own.
		/// </summary>
		public virtual BaseControl GetActiveElement()
		{
			return null;
		}

		public virtual void RegisterGamepadHandlers()
		{
			// Button i is paired with slot 3 - i of the gamepad mapping and material tables, so
			// the right button (i = 3) takes slot 0 and the left takes slot 3. Only buttons that
			// exist and are visible and enabled are mapped, and when HighlightElements is set,
			// only those it contains.
			for (int i = 0; i < 4; ++i)
			{
				if ((buttonBar[i] != null) && (buttonBar[i].Visible) && (buttonBar[i].Enable))
				{
					if ((BaseElement.HighlightElements == null) || (BaseElement.HighlightElements.Contains(buttonBar[i])))
					{
						CommandManager.Instance.GamePadControlMapping.Add(UIGamepadHandler.UIGamePadMapping[3 - i], buttonBar[i]);
						BaseElement.InputNotificationElements.Add(buttonBar[i], UIGamepadHandler.ActionButtonMaterials[3 - i]);
					}
				}
			}
		}
	}
}
