/*
 * Shows an on-screen keyboard popup that edits a TextBox's text, sliding a keyboard panel and
 * three border panels up from below the scene on open and back down on close. Show copies the
 * box's text into a preview label, as asterisks for password boxes with the real text kept in
 * passwordText, then Open enters the OnOpen state. Tick then drives the slide and, once opened,
 * maps physical keyboard input onto the on-screen buttons. Clicked, gamepad-selected and typed
 * keys all end in ButtonReleased, which edits the preview or, for enter, writes it back to the
 * TextBox and starts closing. AssignReferences must run before Show, since it finds the panels,
 * buttons and navigation grid by name.
 */
using System;
using System.Collections.Generic;
using Delta;
using BralaVan;
using Delta.InputSystem;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Preloading;
using Delta.UserInterface.Base;
using Delta.UserInterface.Commands;
using Delta.UserInterface.Controls;
using Delta.UserInterface.LayoutProperties;
using Delta.UserInterface.Scenes;
using Delta.UserInterface.I18n;
using Soulcraft.Campaign;
using Soulcraft.Campaign.Challenges;
using Soulcraft.Level;
using Soulcraft.UI.Buttons;
using Soulcraft.UI.Scenes;
using Soulcraft.UI.Scenes.Pages;
using Soulcraft.UI.Scenes.Pages.MainPages;
using Soulcraft.UI.Scenes.Pages.SubPages;
using Soulcraft.UI.Scenes.Popups;
using Soulcraft.UI.Scenes.Popups.Menu;
using Soulcraft.UI.Tiles;
using KeyboardButton = Soulcraft.UI.Buttons.KeyboardButton;
using Button = Delta.UserInterface.Controls.Button;
using InputState = Delta.InputSystem.InputState;
namespace Soulcraft.UI.Scenes.Popups.Menu
{

	[UICache]
	public class KeyboardPopup : BaseScene
	{
		public KeyboardPopup()
			: this(false)
		{
		}

		/// <summary>
		/// Loads its layout from content named Keyboard; every control reference stays null until
		/// AssignReferences fills it in.
		/// </summary>
		public KeyboardPopup(bool constructFromContent)
			: base(constructFromContent)
		{
			this.contentName = "Keyboard";
			this.shiftButton = null;
			this.specialButton = null;
			this.spaceButton = null;
			this.deleteButton = null;
			this.enterButton = null;
			this.label = null;
			this.currentState = 0;
			this.textbox = null;
			this.passwordText = "";
			this.currentKeyboardState = KeyboardPopup.KeyboardState.Closed;
			this.keyboardPanel = null;
			this.topBorderPanel = null;
			this.leftBorderPanel = null;
			this.rightBorderPanel = null;
			this.keyboardOpenMargin = Margin.Zero;
			this.topBorderOpenMargin = Margin.Zero;
			this.leftBorderOpenMargin = Margin.Zero;
			this.rightBorderOpenMargin = Margin.Zero;
		}

		/// <summary>
		/// Assigned with plain assignment on every Show call, so only the most recent closeDelegate
		/// runs when Close fires it.
		/// </summary>
		public event KeyboardPopup.KeyboardPopupClosed OnKeyboardClosed;

		public void Show(TextBox usedTextbox, KeyboardPopup.KeyboardPopupClosed closeDelegate)
		{
			// A second Show while the popup is open is ignored, so the first textbox and callback
			// stay in use.
			if (this.IsOpen)
			{
				return;
			}
			if (usedTextbox != null)
			{
				this.textbox = usedTextbox;
				// For password boxes the label shows one asterisk per character, e.g. "abc"
				// becomes "***", while passwordText keeps "abc" for editing and for writing back
				// on enter.
				if (this.textbox.UsePassword)
				{
					this.passwordText = this.textbox.Text;
					this.label.Text = "";
					for (int i = 0; i < this.passwordText.Length; i++)
					{
						this.label.Text += "*";
					}
				}
				else
				{
					this.label.Text = this.textbox.Text;
				}
				// Start each panel one keyboard-panel height below its laid-out position, so
				// OnOpen can slide it up from off-screen.
				this.keyboardPanel.Margin = new Margin(this.keyboardOpenMargin.Left, this.keyboardOpenMargin.Top + this.keyboardPanel.Size.Height, this.keyboardOpenMargin.Right, this.keyboardOpenMargin.Bottom);
				this.topBorderPanel.Margin = new Margin(this.topBorderOpenMargin.Left, this.topBorderOpenMargin.Top + this.keyboardPanel.Size.Height, this.topBorderOpenMargin.Right, this.topBorderOpenMargin.Bottom);
				this.rightBorderPanel.Margin = new Margin(this.rightBorderOpenMargin.Left, this.rightBorderOpenMargin.Top + this.keyboardPanel.Size.Height, this.rightBorderOpenMargin.Right, this.rightBorderOpenMargin.Bottom);
				this.leftBorderPanel.Margin = new Margin(this.leftBorderOpenMargin.Left, this.leftBorderOpenMargin.Top + this.keyboardPanel.Size.Height, this.leftBorderOpenMargin.Right, this.leftBorderOpenMargin.Bottom);
				this.Open();
			}
			else
			{
				Log.Warning("You try to open the keybord with a null textbox!", false);
			}
			// Gamepad selection restarts at the first button of the first row.
			this.currenButtonIndex = 0;
			this.currentRow = 0;
			this.OnKeyboardClosed = closeDelegate;
		}

		public void Hide()
		{
			// Only changes state; Tick then runs OnClose each frame to slide the keyboard away and
			// finally calls Close.
			this.currentKeyboardState = KeyboardPopup.KeyboardState.OnClose;
		}

		public override void Open()
		{
			base.Open();
			// Reset to the default key set on every opening: shift and the special key are off,
			// shift is usable again, and every character key goes to state 1.
			this.shiftButton.State = 1;
			this.shiftButton.Active = false;
			this.shiftButton.Enable = true;
			this.specialButton.State = 1;
			this.specialButton.Active = false;
			this.currentState = 1;
			this.SwitchKeyState(this.currentState);
			this.currentKeyboardState = KeyboardPopup.KeyboardState.OnOpen;
			this.Visible = true;
		}

		private void OnOpen()
		{
			// Once the panel's bottom edge is above the scene's bottom edge, snap all four panels
			// to the margins saved in AssignReferences and stop animating.
			if (this.keyboardPanel.DrawArea.Bottom < this.DrawArea.Bottom)
			{
				this.keyboardPanel.Margin = this.keyboardOpenMargin;
				this.topBorderPanel.Margin = this.topBorderOpenMargin;
				this.leftBorderPanel.Margin = this.leftBorderOpenMargin;
				this.rightBorderPanel.Margin = this.rightBorderOpenMargin;
				this.currentKeyboardState = KeyboardPopup.KeyboardState.Opened;
				return;
			}
			// Move up by MovementSpeed per second, capped at 0.02 per frame; e.g. at Time.Delta
			// 0.016 the step is min(0.032, 0.02) = 0.02, and at 0.005 it is 0.01.
			float step = Math.Min(MovementSpeed * Time.Delta, 0.02f);
			this.keyboardPanel.Margin = new Margin(this.keyboardPanel.Margin.Left, this.keyboardPanel.Margin.Top - step, this.keyboardPanel.Margin.Right, this.keyboardPanel.Margin.Bottom);
			this.topBorderPanel.Margin = new Margin(this.topBorderPanel.Margin.Left, this.topBorderPanel.Margin.Top - step, this.topBorderPanel.Margin.Right, this.topBorderPanel.Margin.Bottom);
			this.leftBorderPanel.Margin = new Margin(this.leftBorderPanel.Margin.Left, this.leftBorderPanel.Margin.Top - step, this.leftBorderPanel.Margin.Right, this.leftBorderPanel.Margin.Bottom);
			this.rightBorderPanel.Margin = new Margin(this.rightBorderPanel.Margin.Left, this.rightBorderPanel.Margin.Top - step, this.rightBorderPanel.Margin.Right, this.rightBorderPanel.Margin.Bottom);
			// Seed the input text with the current preview on each animating frame, so the Opened
			// state's comparison counts only characters typed after opening.
			Input.Keyboard.InputText = this.label.Text;
			this.currentInputText = this.label.Text;
		}

		protected override void Tick()
		{
			base.Tick();
			switch (this.currentKeyboardState)
			{
				case KeyboardPopup.KeyboardState.OnOpen:
					this.OnOpen();
					return;
				case KeyboardPopup.KeyboardState.Opened:
				{
					// Physical shift toggles the on-screen shift on both press and release, so the
					// shifted set shows only while the key is held; enter, backspace and space act
					// on release.
					foreach (KeyboardData keyboardData in Input.Keyboard.ActiveButtons)
					{
						if (keyboardData.InputState == InputState.Pressed)
						{
							Delta.InputSystem.Buttons.KeyboardButton keyboardButton = keyboardData.KeyboardButton;
							if (keyboardButton == Delta.InputSystem.Buttons.KeyboardButton.LeftShift || keyboardButton == Delta.InputSystem.Buttons.KeyboardButton.RightShift || keyboardButton == Delta.InputSystem.Buttons.KeyboardButton.Shift)
							{
								this.ButtonReleased(this.shiftButton);
							}
						}
						else if (keyboardData.InputState == InputState.Released)
						{
							Delta.InputSystem.Buttons.KeyboardButton keyboardButton = keyboardData.KeyboardButton;
							if (keyboardButton == Delta.InputSystem.Buttons.KeyboardButton.Enter)
							{
								this.ButtonReleased(this.enterButton);
							}
							else if (keyboardButton == Delta.InputSystem.Buttons.KeyboardButton.BackSpace)
							{
								this.ButtonReleased(this.deleteButton);
							}
							else if (keyboardButton == Delta.InputSystem.Buttons.KeyboardButton.LeftShift || keyboardButton == Delta.InputSystem.Buttons.KeyboardButton.RightShift || keyboardButton == Delta.InputSystem.Buttons.KeyboardButton.Shift)
							{
								this.ButtonReleased(this.shiftButton);
							}
							else if (keyboardButton == Delta.InputSystem.Buttons.KeyboardButton.Space)
							{
								this.ButtonReleased(this.spaceButton);
							}
						}
					}
					// Characters appended since last frame are matched to the on-screen button
					// with the same label; e.g. "ab" last frame and "abQ" now gives "Q". Only
					// growth is checked, so shorter text just resets the baseline.
					string inputText = Input.Keyboard.InputText;
					string previousText = this.currentInputText;
					if (inputText.Length > previousText.Length)
					{
						string typedText = ((previousText.Length > 0) ? inputText.Remove(0, previousText.Length) : inputText);
						for (int i = 0; i < typedText.Length; i++)
						{
							string character = typedText[i].ToString();
							Button validButton = this.GetValidButton(character);
							// Space is skipped because its key release is already handled above;
							// characters with no matching button in the current key set are
							// dropped.
							if (validButton != null && validButton != this.spaceButton)
							{
								this.ButtonReleased(validButton);
							}
						}
					}
					this.currentInputText = inputText;
					return;
				}
				case KeyboardPopup.KeyboardState.OnClose:
					this.OnClose();
					return;
				default:
					return;
			}
		}

		private void OnClose()
		{
			// Done once the panel's top edge has passed below the scene; the panels are reset to
			// Show's off-screen start position, ready for the next opening.
			if (this.keyboardPanel.DrawArea.Top > this.DrawArea.Bottom)
			{
				this.keyboardPanel.Margin = new Margin(this.keyboardOpenMargin.Left, this.keyboardOpenMargin.Top + this.keyboardPanel.Size.Height, this.keyboardOpenMargin.Right, this.keyboardOpenMargin.Bottom);
				this.topBorderPanel.Margin = new Margin(this.topBorderOpenMargin.Left, this.topBorderOpenMargin.Top + this.keyboardPanel.Size.Height, this.topBorderOpenMargin.Right, this.topBorderOpenMargin.Bottom);
				this.rightBorderPanel.Margin = new Margin(this.rightBorderOpenMargin.Left, this.rightBorderOpenMargin.Top + this.keyboardPanel.Size.Height, this.rightBorderOpenMargin.Right, this.rightBorderOpenMargin.Bottom);
				this.leftBorderPanel.Margin = new Margin(this.leftBorderOpenMargin.Left, this.leftBorderOpenMargin.Top + this.keyboardPanel.Size.Height, this.leftBorderOpenMargin.Right, this.leftBorderOpenMargin.Bottom);
				this.currentKeyboardState = KeyboardPopup.KeyboardState.Closed;
				this.Close();
				return;
			}
			// Same capped step as OnOpen, applied downward.
			float step = Math.Min(MovementSpeed * Time.Delta, 0.02f);
			this.keyboardPanel.Margin = new Margin(this.keyboardPanel.Margin.Left, this.keyboardPanel.Margin.Top + step, this.keyboardPanel.Margin.Right, this.keyboardPanel.Margin.Bottom);
			this.topBorderPanel.Margin = new Margin(this.topBorderPanel.Margin.Left, this.topBorderPanel.Margin.Top + step, this.topBorderPanel.Margin.Right, this.topBorderPanel.Margin.Bottom);
			this.rightBorderPanel.Margin = new Margin(this.rightBorderPanel.Margin.Left, this.rightBorderPanel.Margin.Top + step, this.rightBorderPanel.Margin.Right, this.rightBorderPanel.Margin.Bottom);
			this.leftBorderPanel.Margin = new Margin(this.leftBorderPanel.Margin.Left, this.leftBorderPanel.Margin.Top + step, this.leftBorderPanel.Margin.Right, this.leftBorderPanel.Margin.Bottom);
		}

		public override void Close()
		{
			base.Close();
			this.Visible = false;
			// The textbox is dropped before the callback runs; the callback stays assigned until
			// the next Show replaces it.
			this.textbox = null;
			if (this.OnKeyboardClosed != null)
			{
				this.OnKeyboardClosed();
			}
			Program.RootScene.GamepadInputHandler.UpdateGamepadButtonContext();
		}

		/// <summary>
		/// Applies a key set state, where only 0, 1 or 2 are accepted, to every KeyboardButton in
		/// the scene except the five function keys, whose states Open and ButtonReleased set
		/// separately.
		/// </summary>
		private void SwitchKeyState(int state)
		{
			if (state < 0 || state > 2)
			{
				return;
			}
			this.ForEachElement(delegate (BaseElement child)
			{
				KeyboardButton keyboardButton = child as KeyboardButton;
				if (keyboardButton != null && keyboardButton != this.shiftButton && keyboardButton != this.specialButton && keyboardButton != this.spaceButton && keyboardButton != this.deleteButton && keyboardButton != this.enterButton)
				{
					keyboardButton.State = state;
				}
				return true;
			}, true);
		}

		/// <summary>
		/// Returns the first KeyboardButton in the keyboard panel whose label equals text exactly,
		/// case included, or null; buttons with ContentValues set never match. Because labels
		/// follow the current key set, a typed character matches only when its key is currently
		/// shown.
		/// </summary>
		private Button GetValidButton(string text)
		{
			Button validButton = null;
			if (this.keyboardPanel != null)
			{
				this.keyboardPanel.ForEachElement(delegate (BaseElement child)
				{
					KeyboardButton keyboardButton = child as KeyboardButton;
					if (keyboardButton != null && keyboardButton.ButtonLabel != null && !keyboardButton.ContentValues && text == keyboardButton.ButtonLabel.Text)
					{
						validButton = keyboardButton;
						return false;
					}
					return true;
				}, true);
			}
			return validButton;
		}

		/// <summary>
		/// Must run before Show or Open, which use the panels, label and function buttons found
		/// here.
		/// </summary>
		public override void AssignReferences()
		{
			base.AssignReferences();
			// Outside the editor every KeyboardButton routes its release to ButtonReleased, the
			// same path typed and gamepad input take.
			if (!BaseElement.IsInEditor)
			{
				this.ForEachElement(delegate (BaseElement child)
				{
					KeyboardButton keyboardButton = child as KeyboardButton;
					if (keyboardButton != null)
					{
						keyboardButton.Released += this.ButtonReleased;
					}
					return true;
				}, true);
			}
			this.keyboardPanel = this.GetChild<Panel>("KeyboardBlock", false);
			// Each panel's margin as laid out is kept as its fully open position; Show and OnClose
			// offset from it and OnOpen snaps back to it.
			this.keyboardOpenMargin = this.keyboardPanel.Margin;
			this.topBorderPanel = this.GetChild<Panel>("PanelTop", false);
			this.topBorderOpenMargin = this.topBorderPanel.Margin;
			this.leftBorderPanel = this.GetChild<Panel>("PanelLeft", false);
			this.leftBorderOpenMargin = this.leftBorderPanel.Margin;
			this.rightBorderPanel = this.GetChild<Panel>("PanelRight", false);
			this.rightBorderOpenMargin = this.rightBorderPanel.Margin;
			this.label = this.keyboardPanel.GetChild<Label>("Textbox", false);
			// The preview shows at most 20 characters; the stored text itself is limited only by
			// the textbox's LimitedCharacterCount.
			this.label.LimitVisibleCharacters = true;
			this.label.LimitedVisibleCharacterCount = 20;
			this.shiftButton = this.keyboardPanel.GetChild<KeyboardButton>("KeyboardButtonShift", true);
			this.specialButton = this.keyboardPanel.GetChild<KeyboardButton>("KeyboardButtonABC", true);
			this.spaceButton = this.keyboardPanel.GetChild<KeyboardButton>("KeyboardButtonSpace", true);
			this.deleteButton = this.keyboardPanel.GetChild<KeyboardButton>("KeyboardButtonDelete", true);
			this.enterButton = this.keyboardPanel.GetChild<KeyboardButton>("KeyboardButtonEnter", true);
			// Build the gamepad grid from the row panels PannelRow1 to PannelRow5, one array per
			// row in child order; children that are not KeyboardButtons are stored as null.
			// selectNextButton relies on exactly these five rows.
			int rowCount = 5;
			this.keyboardButtons = new KeyboardButton[rowCount][];
			for (int i = 0; i < rowCount; i++)
			{
				Panel child = this.keyboardPanel.GetChild<Panel>("PannelRow" + (i + 1), false);
				List<BaseElement> children = child.GetChildren(0);
				this.keyboardButtons[i] = new KeyboardButton[children.Count];
				for (int j = 0; j < children.Count; j++)
				{
					this.keyboardButtons[i][j] = children[j] as KeyboardButton;
				}
			}
		}

		/// <summary>
		/// Maps gamepad A to the currently selected grid button, start to enter and back to delete;
		/// the A mapping holds the button chosen at call time.
		/// </summary>
		public void RegisterGamepadHandlers()
		{
			CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadA, this.GetActiveButton());
			CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadStart, this.enterButton);
			CommandManager.Instance.GamePadControlMapping.Add(GamePadButton.GamePadBack, this.deleteButton);
		}

		/// <summary>
		/// Moves the selection one step per axis when that stick component reaches 0.5; positive Y
		/// goes to the row with the lower index. Moves stop at the grid edges, and a row change
		/// clamps the column to the new row, e.g. column 9 on a 7-button row becomes 6.
		/// </summary>
		public void selectNextButton(Point direction)
		{
			if (direction.X >= 0.5f)
			{
				this.currenButtonIndex = Math.Min(this.currenButtonIndex + 1, this.keyboardButtons[this.currentRow].Length - 1);
			}
			else if (direction.X <= -0.5f)
			{
				this.currenButtonIndex = Math.Max(this.currenButtonIndex - 1, 0);
			}
			if (direction.Y >= 0.5f)
			{
				this.currentRow = Math.Max(this.currentRow - 1, 0);
				this.currenButtonIndex = Math.Min(this.currenButtonIndex, this.keyboardButtons[this.currentRow].Length - 1);
				return;
			}
			if (direction.Y <= -0.5f)
			{
				this.currentRow = Math.Min(this.currentRow + 1, 4);
				this.currenButtonIndex = Math.Min(this.currenButtonIndex, this.keyboardButtons[this.currentRow].Length - 1);
			}
		}

		public BaseControl GetActiveButton()
		{
			return this.keyboardButtons[this.currentRow][this.currenButtonIndex];
		}

		/// <summary>
		/// Handles every key action; textbox must have been set by Show, since every branch except
		/// shift and special reads it.
		/// </summary>
		private void ButtonReleased(BaseControl sender)
		{
			KeyboardButton keyboardButton = sender as KeyboardButton;
			if (keyboardButton == null)
			{
				return;
			}
			if (keyboardButton == this.enterButton)
			{
				// Writes the edited text back and starts the closing slide; the preview or
				// password buffer is cleared so the next Show starts from the textbox's text.
				if (this.textbox.UsePassword)
				{
					this.textbox.Text = this.passwordText;
					this.passwordText = "";
				}
				else
				{
					this.textbox.Text = this.label.Text;
					this.label.Text = "";
				}
				this.currentKeyboardState = KeyboardPopup.KeyboardState.OnClose;
				Program.RootScene.GamepadInputHandler.ClearGamepadButtonContext();
				return;
			}
			if (keyboardButton == this.shiftButton)
			{
				// Shift toggles between state 1 (off, the default) and 0 (on, drawn active), and
				// all character keys switch to the same state.
				keyboardButton.State = ((keyboardButton.State == 0) ? 1 : 0);
				keyboardButton.Active = keyboardButton.State == 0;
				this.currentState = keyboardButton.State;
				this.SwitchKeyState(this.currentState);
				return;
			}
			if (keyboardButton == this.spaceButton)
			{
				if (this.textbox.UsePassword)
				{
					this.passwordText += " ";
					this.label.Text += "*";
					return;
				}
				this.label.Text += " ";
				return;
			}
			else
			{
				if (keyboardButton == this.deleteButton)
				{
					// Delete does nothing on empty text; otherwise it trims the last character
					// from the preview and, for passwords, from the hidden text too, keeping both
					// the same length.
					if (this.label.Text.Length > 0)
					{
						this.label.Text = this.label.Text.Substring(0, this.label.Text.Length - 1);
						if (this.textbox.UsePassword)
						{
							this.passwordText = this.passwordText.Substring(0, this.passwordText.Length - 1);
							return;
						}
					}
				}
				else if (keyboardButton == this.specialButton)
				{
					// The special key puts character keys into state 2 and holds shift at 0 and
					// disabled; turning it off returns to state 1 with shift enabled again.
					keyboardButton.State = ((keyboardButton.State == 0) ? 1 : 0);
					keyboardButton.Active = keyboardButton.State == 0;
					if (keyboardButton.State == 0)
					{
						this.currentState = 2;
						this.shiftButton.State = 0;
						this.shiftButton.Enable = false;
					}
					else
					{
						this.currentState = 1;
						this.shiftButton.State = 1;
						this.shiftButton.Enable = true;
					}
					this.SwitchKeyState(this.currentState);
					return;
				}
				else if (!keyboardButton.ContentValues)
				{
					// Character keys append their label text. LimitedCharacterCount -1 means no
					// limit; otherwise e.g. a limit of 8 accepts input only while the text has 0
					// to 7 characters.
					string text = keyboardButton.ButtonLabel.Text;
					if (this.textbox.UsePassword)
					{
						if (this.textbox.LimitedCharacterCount == -1 || this.passwordText.Length < this.textbox.LimitedCharacterCount)
						{
							this.passwordText += text;
							for (int i = 0; i < text.Length; i++)
							{
								this.label.Text += "*";
							}
							return;
						}
						return;
					}
					else if (this.textbox.LimitedCharacterCount == -1 || this.label.Text.Length < this.textbox.LimitedCharacterCount)
					{
						this.label.Text += text;
						return;
					}
				}
				return;
			}
		}

		/// <summary>
		/// Slide speed in margin units per second, used with the 0.02 per-frame cap in OnOpen and
		/// OnClose.
		/// </summary>
		private const float MovementSpeed = 2f;

		private KeyboardButton shiftButton;

		private KeyboardButton specialButton;

		private KeyboardButton spaceButton;

		private KeyboardButton deleteButton;

		private KeyboardButton enterButton;

		private Label label;

		/// <summary>
		/// Key set state applied to character keys: 1 by default, 0 with shift on, 2 with the
		/// special key on.
		/// </summary>
		private int currentState;

		private TextBox textbox;

		private string passwordText;

		/// <summary>
		/// Drives Tick: OnOpen and OnClose animate, Opened reads the physical keyboard, Closed does
		/// nothing.
		/// </summary>
		private KeyboardPopup.KeyboardState currentKeyboardState;

		private Panel keyboardPanel;

		private Panel topBorderPanel;

		private Panel leftBorderPanel;

		private Panel rightBorderPanel;

		private Margin keyboardOpenMargin;

		private Margin topBorderOpenMargin;

		private Margin leftBorderOpenMargin;

		private Margin rightBorderOpenMargin;

		/// <summary>
		/// Input.Keyboard.InputText as of the last frame, the baseline for finding newly typed
		/// characters.
		/// </summary>
		private string currentInputText;

		private int currentRow;

		private int currenButtonIndex;

		/// <summary>
		/// Navigation grid indexed [currentRow][currenButtonIndex]; entries can be null where a row
		/// holds a child that is not a KeyboardButton.
		/// </summary>
		private Button[][] keyboardButtons;

		public delegate void KeyboardPopupClosed();

		private enum KeyboardState
		{
			Opened,
			Closed,
			OnOpen,
			OnClose
		}
	}
}
