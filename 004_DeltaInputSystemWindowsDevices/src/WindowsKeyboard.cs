/*
 * Collects Windows Forms key events from the engine's main window and hands them to the keyboard
 * base class on the engine's update. KeyDown and KeyUp map each key code through
 * GetInputButtonFromKeyCode and queue a press or release in nativeEvents. KeyPress appends typed
 * characters to inputTextBuffer. Update replays the queue through ChangeState in arrival order,
 * then applies the buffered characters to InputText. hasData marks that a queue may hold
 * something, so Update can skip frames with no input.
 */
namespace Delta.InputSystem.Windows.Devices
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Delta.InputSystem.Buttons;
    using Delta.InputSystem.Data;
    using Delta.InputSystem.Devices;
    using Delta.Utilities.Datatypes;
    using Engine = BralaVan;

    public class WindowsKeyboard : BaseKeyboard
    {
        private readonly List<KeyboardData> nativeEvents;
        private bool hasData;
        private string inputTextBuffer;

        /// <summary>
        /// Returns false when a key has no match, leaving button at NumberOfKeyboardButtons.
        /// Modifier and Windows keys are mapped case by case; left and right Alt both fold into
        /// Alt, while Control and Shift keep side-specific buttons. Any other key code is reused as
        /// its own KeyboardButton value, but only if ContainsKeyboardButton accepts it.
        /// </summary>
        private bool GetInputButtonFromKeyCode(Keys keyCode, out KeyboardButton button)
        {
            button = KeyboardButton.NumberOfKeyboardButtons;
            switch (keyCode)
            {
                case Keys.ControlKey:
                case Keys.Control:
                    button = KeyboardButton.Control;
                    break;

                case Keys.LControlKey:
                    button = KeyboardButton.LeftControl;
                    break;

                case Keys.RControlKey:
                    button = KeyboardButton.RightControl;
                    break;

                case Keys.Menu:
                case Keys.LMenu:
                case Keys.RMenu:
                case Keys.Alt:
                    button = KeyboardButton.Alt;
                    break;

                case Keys.ShiftKey:
                case Keys.Shift:
                    button = KeyboardButton.Shift;
                    break;

                case Keys.LShiftKey:
                    button = KeyboardButton.LeftShift;
                    break;

                case Keys.RShiftKey:
                    button = KeyboardButton.RightShift;
                    break;

                case Keys.LWin:
                    button = KeyboardButton.LeftButtonWindowsKey;
                    break;

                case Keys.RWin:
                    button = KeyboardButton.RightButtonWindowsKey;
                    break;

                case Keys.Back:
                    button = KeyboardButton.BackSpace;
                    break;

                default:
                    if (ContainsKeyboardButton((int)keyCode))
                    {
                        button = (KeyboardButton)keyCode;
                    }
                    else
                    {
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// When true, every key event is reported as handled, whether or not its key was mapped.
        /// </summary>
        public bool MarkAllKeysAsHandled { get; set; }

        public WindowsKeyboard()
        {
            nativeEvents = new List<KeyboardData>();
            // The handlers are attached to the control behind the main window handle, so only keys
            // sent to that window reach this device.
            var nativeWindowHandle = Engine.Application.Window.Handle;
            var form = Control.FromHandle(nativeWindowHandle);
            form.KeyDown += OnFormsWindowKeyDown;
            form.KeyUp += OnFormsWindowKeyUp;
            form.KeyPress += OnFormsWindowKeyPress;
            inputTextBuffer = "";
        }

        private void OnFormsWindowKeyDown(object sender, KeyEventArgs e)
        {
            KeyboardButton inputButton;
            if (GetInputButtonFromKeyCode(e.KeyCode, out inputButton))
            {
                nativeEvents.Add(new KeyboardData(inputButton, InputState.Pressed));
                hasData = true;
            }
            e.Handled = MarkAllKeysAsHandled;
        }

        private void OnFormsWindowKeyUp(object sender, KeyEventArgs e)
        {
            KeyboardButton inputButton;
            if (GetInputButtonFromKeyCode(e.KeyCode, out inputButton))
            {
                nativeEvents.Add(new KeyboardData(inputButton, InputState.Released));
                hasData = true;
            }
            e.Handled = MarkAllKeysAsHandled;
        }

        private void OnFormsWindowKeyPress(object sender, KeyPressEventArgs e)
        {
            // Only printable ASCII 32..126 and backspace (8) are buffered. Other characters, such
            // as Enter or Tab, are dropped here.
            if ((e.KeyChar >= 32 && e.KeyChar <= 126) || e.KeyChar == 8)
            {
                inputTextBuffer += e.KeyChar;
            }

            if (inputTextBuffer.Length > 0)
            {
                hasData = true;
            }

            e.Handled = MarkAllKeysAsHandled;
        }

        protected override void Update()
        {
            base.Update();

            if (hasData)
            {
                for (var i = 0; i < nativeEvents.Count; i++)
                {
                    ChangeState(nativeEvents[i]);
                }
                nativeEvents.Clear();

                // When InputText is null the buffer is left untouched. Its characters wait until a
                // later frame with data finds InputText set.
                if (inputTextBuffer.Length > 0 && InputText != null)
                {
                    for (var i = 0; i < inputTextBuffer.Length; i++)
                    {
                        var character = inputTextBuffer[i];

                        // Backspace removes the last character instead of being added. With
                        // InputText "ab" and a buffer of c, backspace, backspace, the text becomes
                        // "abc", then "ab", then "a".
                        if (character == 8)
                        {
                            if (InputText.Length >= 1)
                            {
                                InputText = InputText.Remove(InputText.Length - 1);
                            }
                        }
                        else
                        {
                            InputText += character;
                        }
                    }
                    inputTextBuffer = "";
                }
                hasData = false;
            }
        }
    }
}
