using System.Collections.Generic;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.InputSystem.Devices;
using Delta.Platforms.MonoDroid;
using Delta.Utilities.Helpers;
using Android.Views;
using Java.Lang;


namespace Delta.InputSystem.MonoDroid.Devices
{
    /// <summary>
    /// A keyword object used to wrap MonoDroid keyboard input.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class MonoDroidKeyboard : BaseKeyboard
    {
        /// <summary>
        /// The list of temporary native events to change later..
        /// </summary>
        private readonly List<KeyboardData> nativeEvents;

        /// <summary>
        /// Tells us whether the keyboard has native events or not.
        /// </summary>
        private bool hasData;

        /// <summary>
        /// The characters the pressed keys typed since the last update.
        /// </summary>
        private string typedText = "";

        /// <summary>
        /// Default constructor. It will create all relevant events and details..
        /// </summary>
        public MonoDroidKeyboard()
        {
            // Both handlers always return true, even for devices they reject.
            nativeEvents = new List<KeyboardData>();

            // This class using key events
            MonoDroidWindow.KeyDownEvent += HandleKeyDown;
            MonoDroidWindow.KeyUpEvent += HandleKeyUp;
        }

        /// <summary>
        /// Handle any native keydown event.
        /// </summary>
        /// <param name="keyCode">The native key code.</param>
        public bool HandleKeyDown(Keycode keyCode, KeyEvent e)
        {
            // e.getDevice() may return null if the KeyEvent does not correspond to a physical keystroke.
            if (e == null || e.Device == null)
            {
                return true;
            }

            // Only keyboard sources are accepted; devices that also report as gamepads are left to
            // the gamepad wrapper.
            if ((((int)e.Device.Sources & (int)InputSourceType.Keyboard) != (int)InputSourceType.Keyboard) || (((int)e.Device.Sources & (int)InputSourceType.Gamepad) == (int)InputSourceType.Gamepad))
            {
                // if it's not the right device continue
                return true;
            }

            // Only codes known to the keyboard button set are queued.
            var keyboardButton = GetKeyboardButton(keyCode);
            if (ContainsKeyboardButton((int)keyboardButton))
            {
                nativeEvents.Add(new KeyboardData(keyboardButton, InputState.Pressed));
                hasData = true;
            }
            if (e.UnicodeChar != 0)
            {
                typedText += (char)e.UnicodeChar;
                hasData = true;
            }

            return true;
        }

        /// <summary>
        /// Handle any native keyup event.
        /// </summary>
        /// <param name="keyCode">The native key code.</param>
        public bool HandleKeyUp(Keycode keyCode, KeyEvent e)
        {
            // e.getDevice() may return null if the KeyEvent does not correspond to a physical keystroke.
            if (e == null || e.Device == null)
            {
                return true;
            }

            if ((((int)e.Device.Sources & (int)InputSourceType.Keyboard) != (int)InputSourceType.Keyboard) || (((int)e.Device.Sources & (int)InputSourceType.Gamepad) == (int)InputSourceType.Gamepad))
            {
                // if it's not the right device continue
                return true;
            }

            var keyboardButton = GetKeyboardButton(keyCode);
            if (ContainsKeyboardButton((int)keyboardButton))
            {
                nativeEvents.Add(new KeyboardData(keyboardButton, InputState.Released));
                hasData = true;
            }

            return true;
        }

        /// <summary>
        /// Update the keyboard's current state.
        /// </summary>
        protected override internal void Update()
        {
            base.Update();

            // The whole queue is applied and cleared in one pass each frame.
            if (!hasData)
            {
                return;
            }
            
            for (var i = 0; i < nativeEvents.Count; ++i)
            {
                ChangeState(nativeEvents[i]);
            }
            nativeEvents.Clear();
            // Typed characters go on the text that text input reads.
            InputText += typedText;
            typedText = "";
            hasData = false;
        }
	
        /// <summary>
        /// Converts a native key id into an XNA key enumerator type.
        /// </summary>
        /// <param name="keyCode">The native key to convert</param>
        /// <returns>An XNA key enumerator type</returns>
        private KeyboardButton GetKeyboardButton(Keycode keyCode)
        {
            // Range-mapped keys: letters 29..54 map to 65..90, so 29 becomes 65 and 54 becomes 90.
            var keyValue = (int)keyCode;

            //Letters A to Z
            if (keyValue >= 29 && keyValue <= 54)
            {
                return (KeyboardButton)((keyValue - 29 ) + 65);
            }
            //Numbers 0-9 to NumPad Numbers 0-9
            if (keyValue >= 7 && keyValue <= 16)
            {
                // Top-row digits and numpad digits both map to 96..105, so 7 and 144 give the same
                // button.
                return (KeyboardButton)((keyValue - 7 ) + 96);
            }
            if (keyValue >= 144 && keyValue <= 153)
            {
                return (KeyboardButton)((keyValue - 144 ) + 96);
            }
            //F1-F12
            if (keyValue >= 131 && keyValue <= 142)
            {
                // Function keys 131..142 map to 112..123.
                return (KeyboardButton)((keyValue - 131 ) + 112);
            }

            switch (keyCode)
            {
                case Keycode.Del:
                    return KeyboardButton.BackSpace;
                case Keycode.AltLeft:
                    return KeyboardButton.LeftAlt;
                case Keycode.AltRight:
                    return KeyboardButton.RightAlt;
                case Keycode.Backslash:
                    return KeyboardButton.OemBackslash;
                case Keycode.LeftBracket:
                    return KeyboardButton.OpenBrackets;
                case Keycode.RightBracket:
                    return KeyboardButton.CloseBrackets;
                case Keycode.CtrlLeft:
                case Keycode.CtrlRight:
                    return KeyboardButton.Control;
                case Keycode.NumpadAdd:
                    return KeyboardButton.Add;
                case Keycode.NumpadComma:
                    return KeyboardButton.Comma;
                case Keycode.NumpadDivide:
                case Keycode.Slash:
                    return KeyboardButton.Divide;
                case Keycode.NumpadEnter:
                    return KeyboardButton.Enter;
                case Keycode.ShiftLeft:
                case Keycode.ShiftRight:
                    return KeyboardButton.Shift;
                case Keycode.DpadUp:
                    return KeyboardButton.CursorUp;
                case Keycode.DpadDown:
                    return KeyboardButton.CursorDown;
                case Keycode.DpadLeft:
                    return KeyboardButton.CursorLeft;
                case Keycode.DpadRight:
                    return KeyboardButton.CursorRight;
                // Unknown is mapped to WindowsKey.
                case Keycode.Unknown:
                    return KeyboardButton.WindowsKey;
                case Keycode.Home:
                case Keycode.Comma:
                case Keycode.Period:
                case Keycode.Tab:
                case Keycode.Space:
                case Keycode.Enter:
                case Keycode.Minus:
                case Keycode.Semicolon:
                case Keycode.Plus:
                case Keycode.PageUp:
                case Keycode.PageDown:
                case Keycode.Escape:
                case Keycode.CapsLock:
                case Keycode.Insert:
                case Keycode.NumLock:
                    // These keys are matched by their enum name, so KeyboardButton needs a member
                    // with the same name.
                    return EnumHelper.ToEnum<KeyboardButton>(keyCode.ToString());
                default:
                    // Any other key is cast as it stands, assuming the numeric values already line
                    // up.
                    return (KeyboardButton)keyValue;
            }
        }
    }
}
