using System.Collections.Generic;
using BralaVan;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.InputSystem.Devices;
using Delta.Platforms.MonoDroid;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Android.Views;

namespace Delta.InputSystem.MonoDroid.Devices
{
    /// <summary>
    /// A mouse object used to wrap MonoDroid mouse input.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class MonoDroidMouse : BaseMouse
    {
        /// <summary>
        /// All of the native inputs being returned by the native input system.
        /// </summary>
        private readonly List<MouseData> nativeInputs;

        // subscribe to events
        public MonoDroidMouse()
        {
            // Both touch and generic-motion events feed the mouse, but only from mouse sources
            // that are not touchpads or touchscreens.
            nativeInputs = new List<MouseData>();

            MonoDroidWindow.GenericMotionEvent += OnGenericMotion;
            MonoDroidWindow.TouchEvent += OnTouch;
        }

        /// <summary>
        /// Handle the native mouse button event handling these native events.
        /// </summary>
        /// <param name="buttonState">The Native flag for the current button state.</param>
        /// <param name="hasFlag">The flag to check for in a native button state.</param>
        private void HandleNativeFlagEvent(MotionEventButtonState buttonState, MotionEventButtonState hasFlag)
        {
            // Turns a button flag into a press or release, queued only on a change from the
            // current state, so a held button is not queued again.
            var button = MouseButton.MouseLeft;
            var checkStylus = false;

            switch (hasFlag)
            {
                case MotionEventButtonState.Primary:
                    button = MouseButton.MouseLeft;
                    break;
                case MotionEventButtonState.Secondary:
                case MotionEventButtonState.Back:
                    button = MouseButton.MouseRight;
                    // Secondary and Back both drive the right button, so it counts as held if
                    // either flag is set, whichever flag this call checks.
                    checkStylus = buttonState.HasFlag(MotionEventButtonState.Secondary) || buttonState.HasFlag(MotionEventButtonState.Back);
                    break;
                case MotionEventButtonState.Tertiary:
                    button = MouseButton.MouseMiddle;
                    break;
                case MotionEventButtonState.Forward:
                    button = MouseButton.MouseExtraOne;
                    break;
                case MotionEventButtonState.Primary | MotionEventButtonState.Secondary: // not supported
                default:
                    break;
            }

            // The right button counts as pressed when either the secondary or the back flag is set
            if ((!checkStylus && buttonState.HasFlag(hasFlag)) || checkStylus)
            {
                if (GetState(button) == InputState.NotPressed || GetState(button) == InputState.Released)
                {
                    nativeInputs.Add(new MouseData(button, InputState.Pressed));
                }
            }
            else
            {
                if (GetState(button) == InputState.Pressed || GetState(button) == InputState.IsPressed)
                {
                    nativeInputs.Add(new MouseData(button, InputState.Released));
                }
            }
        }

        public bool OnTouch(MotionEvent e)
        {
            //it's not a valid event to receive as it can crash
            if (e == null || e.Device == null)
            {
                return true;
            }

            // if it's not a mouse device continue on
            if (((e.Device.Sources & InputSourceType.Mouse) != InputSourceType.Mouse) || ((e.Device.Sources & InputSourceType.TouchPad) == InputSourceType.TouchPad) || ((e.Device.Sources & InputSourceType.Touchscreen) == InputSourceType.Touchscreen))
            {
                return true;
            }

            var buttonState = e.ButtonState;

            // The primary button is only handled here; the generic-motion path leaves it out.
            HandleNativeFlagEvent(buttonState, MotionEventButtonState.Primary);
            HandleNativeFlagEvent(buttonState, MotionEventButtonState.Secondary);
            HandleNativeFlagEvent(buttonState, MotionEventButtonState.Tertiary);
            HandleNativeFlagEvent(buttonState, MotionEventButtonState.Back);
            HandleNativeFlagEvent(buttonState, MotionEventButtonState.Forward);

            //screen position since this should be quad space
            Position = Screen.ToQuadraticSpace(new Point(e.GetX(), e.GetY()));
            
            return true;
        }

        public bool OnGenericMotion(MotionEvent e)
        {
            if (e == null || e.Device == null)
            {
                return true;
            }

            // if it's not a mouse device continue on..
            if (((e.Device.Sources & InputSourceType.Mouse) != InputSourceType.Mouse) || ((e.Device.Sources & InputSourceType.TouchPad) == InputSourceType.TouchPad) || ((e.Device.Sources & InputSourceType.Touchscreen) == InputSourceType.Touchscreen))
            {
                return true;
            }


            var buttonState = e.ButtonState;

            HandleNativeFlagEvent(buttonState, MotionEventButtonState.Secondary); // right click
            HandleNativeFlagEvent(buttonState, MotionEventButtonState.Tertiary); // middle click
            HandleNativeFlagEvent(buttonState, MotionEventButtonState.Back);
            HandleNativeFlagEvent(buttonState, MotionEventButtonState.Forward);

            Position = Screen.ToQuadraticSpace(new Point(e.GetX(), e.GetY()));

            // Scroll deltas add up between frames.
            TotalScrollWheelData += e.GetAxisValue(Axis.Vscroll);

            return true;
        }

        /// <summary>
        /// Queued button changes are applied in arrival order, then cleared.
        /// </summary>
        protected override internal void Update()
        {
            base.Update();

            for (var i = 0; i < nativeInputs.Count; ++i)
            {
                ChangeState(nativeInputs[i]);
            }
            nativeInputs.Clear();
        }
    }
}
