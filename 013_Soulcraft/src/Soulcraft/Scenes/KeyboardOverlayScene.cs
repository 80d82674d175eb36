/*
 * Runs an on-screen keyboard overlay that slides up from below the screen, collects typed
 * characters in a label, and writes the result into a Textbox when Enter is pressed. Show builds
 * one static instance on first use, records each child's vertical distance from the background
 * label, parks everything below the screen, blocks input on the current scene and opens the
 * overlay. Update then steps a small state machine: OnOpen slides the panel up until it sits flush
 * with the screen bottom and sets Opened; Opened polls a few hardware keys; Enter sets OnClose,
 * which slides the panel down and calls Close. Close unblocks the scene, clears the static
 * instance and restores the ad if it was visible. The key buttons append text for one of three
 * label sets chosen by currentState; password textboxes keep the real text in passwordText while
 * the label shows asterisks.
 */
using Delta;
using Delta.InputSystem;
using Delta.Platforms;
using Delta.Rendering.Basics;
using Delta.Rendering.Basics.Materials;
using Delta.Scenes;
using Delta.Scenes.BaseUI;
using Delta.Scenes.Enums;
using Delta.Utilities.Datatypes;
using Soulcraft.UI.Buttons.KeyboardButtons;
using Soulcraft.UI.Labels;
using Soulcraft.UI.Textboxes;
using Soulcraft.UI.Widgets;
using Delta.Scenes.UserInterfaces;

namespace Soulcraft.Scenes {
	public class KeyboardOverlayScene : OverlayScene {
		/// <summary>
		/// Multiplied by BralaVan.Time.Delta to get the slide distance per frame; e.g. a Delta of
		/// 0.016 moves the panel by 0.032.
		/// </summary>
		const float MovementSpeed = 2f;
		/// <summary>
		/// The one instance in use; Close sets it back to null, so the next Show builds a fresh
		/// scene.
		/// </summary>
		static KeyboardOverlayScene keyboard;
		/// <summary>
		/// Set once per instance after Show has recorded the offsets and parked the layout, so that
		/// work is not repeated.
		/// </summary>
		bool fixedPosition;

		Label backgroundLabel;
		Label textLabel;

		/// <summary>
		/// Selects which value each multi-state key uses: 0 is the first value (shift), 1 the
		/// second (default), 2 the third (special).
		/// </summary>
		int currentState;

		ShiftKeyboardButton shiftButton;
		SpecialKeyboardButton specialButton;
		SpaceKeyboardButton spaceButton;
		DeleteKeyboardButton deleteButton;
		UI.Buttons.Button enterButton;

		Textbox textbox;
		/// <summary>
		/// Holds the real characters typed for a password textbox while textLabel shows one
		/// asterisk per character.
		/// </summary>
		string passwordText;

		/// <summary>
		/// Drives Update; the Closed state does nothing there.
		/// </summary>
		KeyboardState currentKeyboardState;


		/// <summary>
		/// Ad visibility and gravity, saved by Open before hiding the ad and used by Close to show
		/// it again.
		/// </summary>
		bool adLastVisibleSate;
		MasterScene.AdGravity adLastVerticalGravity;
		MasterScene.AdGravity adLastHorizontalGravity;

		enum KeyboardState {
			Opened,
			Closed,
			OnOpen,
			OnClose,
		}

		public KeyboardOverlayScene() : base("Keyboard") {
			// A semi-transparent black background dims the scene behind the keyboard.
			Background = new Material2DColored("White4x") { DrawLayer = Layer, BlendColor = new Color(0f, 0f, 0f, 0.7f) };

			Load("KeyboardOverlayScene");

			// Get reference to all buttons and add events for keyboard buttons
			backgroundLabel = GetChild("Label") as Label;

			shiftButton = GetChild("ShiftKeyboardButton") as ShiftKeyboardButton;
			shiftButton.Clicked += ShiftButtonClicked;

			spaceButton = GetChild("SpaceKeyboardButton") as SpaceKeyboardButton;
			spaceButton.Clicked += SpaceButtonClicked;

			deleteButton = GetChild("DeleteKeyboardButton") as DeleteKeyboardButton;
			deleteButton.Clicked += DeleteButtonClicked;

			specialButton = GetChild("SpecialKeyboardButton") as SpecialKeyboardButton;
			specialButton.Clicked += SpecialButtonClicked;

			enterButton = GetChild("ReturnKeyboardButton") as UI.Buttons.Button;
			enterButton.Clicked += EnterButtonClicked;

			textLabel = GetChild("TextLabel") as Label;
			textLabel.FontColor = Color.Black;
			textLabel.IsTextClipped = true;

			// Every multi-state key appends text through KeyButtonClicked; shift, space, delete,
			// special and return keep their own handlers wired above.
			foreach (UI.IUIElement element in Children) {
				KeyboardMultipleStateButton button = element as KeyboardMultipleStateButton;

				if (button != null) {
					button.Clicked += KeyButtonClicked;
				}
			}

			fixedPosition = false;
			passwordText = "";

			textbox = null;
			currentKeyboardState = KeyboardState.Closed;

			adLastVisibleSate = false;
			adLastVerticalGravity = MasterScene.AdGravity.Bottom;
			adLastHorizontalGravity = MasterScene.AdGravity.Left;
		}

		public static void Show(Textbox textbox) {
			if (keyboard == null) {
				keyboard = new KeyboardOverlayScene();

				if (!keyboard.fixedPosition) {
					// Store each element's offset relative to the background
					foreach (UI.IUIElement element in keyboard.Children) {
						if (element != keyboard.backgroundLabel) {
							// The offset is the child's Y distance from the background; e.g.
							// background at 0.6 and a key at 0.65 gives 0.05, which is reapplied
							// after every move so the layout keeps its shape.
							element.DynamicOffset = new Point(0f, element.Position.Y - keyboard.backgroundLabel.Position.Y);
						}
					}

					// Set background position to invisible
					keyboard.backgroundLabel.Position = new Point(keyboard.backgroundLabel.Position.X, BralaVan.Screen.Area.Bottom + keyboard.textLabel.Size.Height);

					// Move all UI elements under background position with extra buffer space
					foreach (UI.IUIElement element in keyboard.Children) {
						if (element != keyboard.backgroundLabel) {
							element.Position = new Point(element.Position.X, keyboard.backgroundLabel.Position.Y + element.DynamicOffset.Y);
						}
					}

					keyboard.fixedPosition = true;
				}
			} else if (keyboard.IsOpen) {
				// A second Show while the keyboard is open returns without rebinding the textbox.
				return;
			}

			if (Program.MasterScene != null) {
				SoulcraftScene scene = Program.MasterScene.Get(Program.MasterScene.CurrentSceneId);

				if (scene == null) {
					// With no current scene found the keyboard is not opened at all.
					return;
				}

				scene.BlockInput = true;
			}

			// Open clears textLabel and passwordText, so the textbox contents must be copied only
			// after it.
			keyboard.Open();
			keyboard.textbox = textbox;
			keyboard.textLabel.Text = textbox.Text;

			if (textbox.IsPasswordText) {
				keyboard.passwordText = textbox.PasswordText;
			}
		}

		protected override void OnActivated() {
			base.OnActivated();

			IsActive = true;
		}

		/// <summary>
		/// Each opening resets shift and special and selects state 1, so the keys start on their
		/// second values; input stays blocked until the slide-in finishes.
		/// </summary>
		public override void Open() {
			base.Open();

			adLastVisibleSate = MasterScene.AdVisibility;
			adLastVerticalGravity = MasterScene.AdVerticalGravity;
			adLastHorizontalGravity = MasterScene.AdHorizontalGravity;

			MasterScene.HideAd();

			shiftButton.IsActive = false;
			specialButton.IsAbc = false;

			textLabel.Text = "";
			passwordText = "";

			currentState = 1;
			SwitchKeyState(currentState); // Set default keyboard state

			currentKeyboardState = KeyboardState.OnOpen;

			BlockInput = true;
		}

		protected override void Update() {
			base.Update();

			switch (currentKeyboardState) {
				case KeyboardState.Opened:
					// The hardware keyboard is only polled once the panel is fully in place.
					if (Input.Keyboard.IsConnected) {
						UpdateKeyboardInput();
					}
					break;
				case KeyboardState.OnOpen:
					OnOpen();
					break;
				case KeyboardState.OnClose:
					OnClose();
					break;
			}
		}

		/// <summary>
		/// Only clearing the static instance lets a later Show construct a new keyboard.
		/// </summary>
		public override void Close() {
			base.Close();

			if (Program.MasterScene != null) {
				SoulcraftScene scene = Program.MasterScene.Get(Program.MasterScene.CurrentSceneId);

				if (scene == null) {
					return;
				}

				scene.BlockInput = false;
			}

			keyboard = null;
			
			// The ad comes back only if it was visible when Open ran, with the gravities saved
			// then.
			if (adLastVisibleSate) {
				MasterScene.ShowAd(adLastVerticalGravity, adLastHorizontalGravity);
			}
		}

		protected override void OnDeactivated() {
			base.OnDeactivated();

			IsActive = false;
		}



		#region Logic

		/// <summary>
		/// Called every frame while in OnOpen; the slide is paused while a message box is open.
		/// </summary>
		void OnOpen() {
			// Don't allow opening while there is a message box over it
			if (MessageBox.IsOpen) {
				return;
			}

			// Move UI elements up
			if (((BaseUIElement)backgroundLabel).LocalArea.Bottom < BralaVan.Screen.Area.Bottom) {
				backgroundLabel.Position = new Point(backgroundLabel.Position.X, BralaVan.Screen.Area.Bottom - backgroundLabel.Size.Height);

				foreach (UI.IUIElement element in Children) {
					if (element != backgroundLabel) {
						element.Position = new Point(element.Position.X, backgroundLabel.Position.Y + element.DynamicOffset.Y);
					}
				}

				currentKeyboardState = KeyboardState.Opened;
				BlockInput = false;
			} else {
				backgroundLabel.Position -= new Point(0f, BralaVan.Time.Delta * MovementSpeed);

				foreach (UI.IUIElement element in Children) {
					if (element != backgroundLabel) {
						element.Position = new Point(element.Position.X, backgroundLabel.Position.Y + element.DynamicOffset.Y);
					}
				}
			}
		}

		/// <summary>
		/// Checks shift, back, space and enter in that order and handles at most one per frame; the
		/// null Command it passes is tolerated because every handler tests e before use.
		/// </summary>
		public void UpdateKeyboardInput() {
			// Shift button input
			if (Input.Keyboard.GetState((InputButton)MappedInputButtons.Special1) == InputState.Pressed) {
				ShiftButtonClicked(shiftButton, null);
				return;
			}
			// Delete button input
			else if (Input.Keyboard.GetState((InputButton)MappedInputButtons.Back) == InputState.Pressed) {
				DeleteButtonClicked(deleteButton, null);
				return;
			}
			// Space button input
			else if (Input.Keyboard.GetState((InputButton)MappedInputButtons.Space) == InputState.Pressed) {
				SpaceButtonClicked(spaceButton, null);
				return;
			}
			// Enter button input
			else if (Input.Keyboard.GetState((InputButton)MappedInputButtons.Enter) == InputState.Pressed) {
				EnterButtonClicked(enterButton, null);
				return;
			}
		}

		void OnClose() {
			// Mirrors OnOpen downward: the slide ends when the background top plus one label
			// height passes the screen bottom, then it snaps to the parked position and closes the
			// scene.
			if (backgroundLabel.LocalArea.Top + textLabel.Size.Height > BralaVan.Screen.Area.Bottom) {
				backgroundLabel.Position = new Point(backgroundLabel.Position.X, BralaVan.Screen.Area.Bottom + textLabel.Size.Height);

				foreach (UI.IUIElement element in Children) {
					if (element != backgroundLabel) {
						element.Position = new Point(element.Position.X, backgroundLabel.Position.Y + element.DynamicOffset.Y);
					}
				}

				currentKeyboardState = KeyboardState.Closed;
				BlockInput = false;
				Close();
			} else {
				backgroundLabel.Position += new Point(0f, BralaVan.Time.Delta * MovementSpeed);

				foreach (UI.IUIElement element in Children) {
					if (element != backgroundLabel) {
						element.Position = new Point(element.Position.X, backgroundLabel.Position.Y + element.DynamicOffset.Y);
					}
				}
			}
		}

		/// <summary>
		/// Relabels every multi-state key for the given state; a value outside 0 to 2 leaves the
		/// labels as they are.
		/// </summary>
		void SwitchKeyState(int state) {
			foreach (UI.IUIElement element in Children) {
				KeyboardMultipleStateButton button = element as KeyboardMultipleStateButton;

				if (button != null) {
					switch (state) {
						case 0:
							button.Text = button.FirstStateValue;
							break;
						case 1:
							button.Text = button.SecondStateValue;
							break;
						case 2:
							button.Text = button.ThirdStateValue;
							break;
					}
				}
			}
		}

		#endregion



		#region Buttons handling

		/// <summary>
		/// Appends the key's value for the current state; in password mode the real value goes to
		/// passwordText and the label gets one asterisk per character, e.g. a two-character value
		/// adds two asterisks.
		/// </summary>
		void KeyButtonClicked(BaseUIElement sender, Command e) {
			if (e != null) {
				e.IsHandled = true;
			}

			KeyboardMultipleStateButton button = sender as KeyboardMultipleStateButton;

			if (button == null) {
				return;
			}

			string right = "";

			switch (currentState) {
				case 0:
					right = button.FirstStateValue;
					break;
				case 1:
					right = button.SecondStateValue;
					break;
				case 2:
					right = button.ThirdStateValue;
					break;
			}

			if (textbox.IsPasswordText) {
				keyboard.passwordText += right;

				for (int i = 0; i < right.Length; i++) {
					textLabel.Text += "*";
				}
			} else {
				textLabel.Text += right;
			}
		}

		/// <summary>
		/// Writes the typed text back into the bound textbox, taking passwordText for password
		/// boxes, then unbinds it, starts the slide-out and blocks input during the animation.
		/// </summary>
		void EnterButtonClicked(BaseUIElement sender, Command e) {
			if (e != null) {
				e.IsHandled = true;
			}

            if (textbox.IsPasswordText) {
                textbox.Text = passwordText;
                passwordText = "";
			} else {
                textbox.Text = textLabel.Text;
                textLabel.Text = "";
			}

			textbox = null;

			currentKeyboardState = KeyboardState.OnClose;

			BlockInput = true;
		}

		/// <summary>
		/// Toggles between state 0 while shift is active and state 1 while it is not.
		/// </summary>
		void ShiftButtonClicked(BaseUIElement sender, Command e) {
			if (e != null) {
				e.IsHandled = true;
			}

			ShiftKeyboardButton button = sender as ShiftKeyboardButton;

			if (button != null) {
				button.IsActive = !button.IsActive;

				if (button.IsActive) {
					currentState = 0;
				} else {
					currentState = 1;
				}

				SwitchKeyState(currentState);
			}
		}

		/// <summary>
		/// Appends a single space, shown as one asterisk in password mode.
		/// </summary>
		void SpaceButtonClicked(BaseUIElement sender, Command e) {
			if (e != null) {
				e.IsHandled = true;
			}

			SpaceKeyboardButton button = sender as SpaceKeyboardButton;
			string right = " ";

			if (button != null) {
				if (textbox.IsPasswordText) {
					keyboard.passwordText += right;
					textLabel.Text += "*";
				} else {
					textLabel.Text += right;
				}
			}
		}

		/// <summary>
		/// Removes the last character from the label, and in password mode also from passwordText;
		/// an empty label makes this a no-op.
		/// </summary>
		void DeleteButtonClicked(BaseUIElement sender, Command e) {
			if (e != null) {
				e.IsHandled = true;
			}

			DeleteKeyboardButton button = sender as DeleteKeyboardButton;

			if (button != null && textLabel.Text.Length > 0) {
				textLabel.Text = textLabel.Text.Substring(0, textLabel.Text.Length - 1);

                if (textbox.IsPasswordText)
                {
                    passwordText = passwordText.Substring(0, passwordText.Length - 1);
                }
			}
		}

		/// <summary>
		/// Toggling special on selects state 2 and disables shift; toggling it off returns to state
		/// 1 and marks the shift button hovered and active again.
		/// </summary>
		void SpecialButtonClicked(BaseUIElement sender, Command e) {
			if (e != null) {
				e.IsHandled = true;
			}

			SpecialKeyboardButton button = sender as SpecialKeyboardButton;

			if (button != null) {
				button.IsAbc = !button.IsAbc;

				if (button.IsAbc) {
					currentState = 2;
					shiftButton.IsActive = false;
					shiftButton.State = ControlState.Disabled;
				} else {
					currentState = 1;

					shiftButton.State = ControlState.Hovered;
					shiftButton.IsActive = true;
				}

				SwitchKeyState(currentState);
			}
		}

		#endregion
	}
}
