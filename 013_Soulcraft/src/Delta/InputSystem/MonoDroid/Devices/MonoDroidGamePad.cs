/*
 * Android key and motion events for gamepad or joystick devices are turned into queued button
 * events and immediate stick and trigger values. The key handlers and OnGenericMotion append
 * GamePadData to nativeEvents and set hasData, while stick positions and trigger values are
 * written straight into the base class data inside OnGenericMotion. Update later drains the queue
 * through ChangeState, so button changes only become visible after the next Update. The four pad
 * flags carry hat state from one motion event to the next, so a release can be queued once the hat
 * returns to zero.
 */
using System;
using Android.Util;
using Android.Views;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.InputSystem.Devices;
using Delta.Platforms.MonoDroid;
using Delta.Utilities.Datatypes;
using InputSource = Android.Views.InputSourceType;
using Keycode = Android.Views.Keycode;

namespace Delta.InputSystem.MonoDroid.Devices
{
    /// <summary>
    /// A gamepad object used to wrap MonoDroid gamepads.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class MonoDroidGamePad : BaseGamePad
    {
        /// <summary>
        /// The native events that must be processed on the
        /// gamepad.
        /// </summary>
        private readonly System.Collections.Generic.List<GamePadData> nativeEvents;

        /// <summary>
        /// True if the gamepad has any data, false otherwise.
        /// </summary>
        private bool hasData;

        /// <summary>
        /// The vibrator object used to generate vibrations for the gamepad.
        /// </summary>
        private Android.OS.Vibrator gamePadVibrator;

        /// <summary>
        /// Each flag is set when a motion event reports that hat direction, and cleared when a
        /// later event shows the hat axis at exactly zero and the matching Released is queued.
        /// </summary>
        private bool padXLeft;
        private bool padXRight;
        private bool padYUp;
        private bool padYDown;

        /// <summary>
        /// The handlers are attached to static MonoDroidWindow events, so every instance created
        /// receives every key and motion event the window raises.
        /// </summary>
        public MonoDroidGamePad()
        {
            nativeEvents = new System.Collections.Generic.List<GamePadData>();
            MonoDroidWindow.GenericMotionEvent += OnGenericMotion;
            MonoDroidWindow.KeyDownEvent += HandleKeyDown;
            MonoDroidWindow.KeyUpEvent += HandleKeyUp;
        }

        public override void Rumble(float setLeftRumble, float setRightRumble)
        {
        }

        /// <summary>
        /// The base update runs before the queued events are applied; when no handler has set
        /// hasData since the last drain, nothing else happens.
        /// </summary>
        protected override internal void Update()
        {
            base.Update();

            if (!hasData)
            {
                return;
            }
            
            // Only the events present at this point are processed, and later ones stay queued. For
            // example, with 3 queued and 2 added during the loop, RemoveRange(0, 3) leaves the 2
            // new ones and hasData stays true for the next Update.
            var eventSize = nativeEvents.Count;
            for (var i = 0; i < eventSize; ++i)
            {
                try
                {
                    ChangeState(nativeEvents[i]);
                }
                catch (Exception e)
                {
                    // A failing event is logged with its index and skipped, and the remaining
                    // events are still applied.
                    Log.Error("MonoDroidGamePad", "Failed to change state: " + i + ": " + e);
                }
            }

            if (eventSize == nativeEvents.Count)
            {
                nativeEvents.Clear();
                hasData = false;
            }
            else
            {
                nativeEvents.RemoveRange(0, eventSize);
            }
        }

        /// <summary>
        /// Returns false for devices whose Sources contain neither all Gamepad bits nor all
        /// Joystick bits; null events or devices return true. hasData is set even for unmapped
        /// keys, and Update then finds nothing queued and clears it.
        /// </summary>
        public bool HandleKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Idk if this is needed anymore
            if (e == null || e.Device == null)
            {
                return true;
            }

            // if it's not the right device continue
            if (((e.Device.Sources & InputSource.Gamepad) != InputSource.Gamepad) && ((e.Device.Sources & InputSource.Joystick) != InputSource.Joystick))
            {
                return false;
            }

            var button = GetGamePadbutton(keyCode);
            if (button != GamePadButton.None)
            {
                nativeEvents.Add(new GamePadData(button, InputState.Pressed));
            }
            hasData = true;

            return true;
        }

        /// <summary>
        /// Mirrors HandleKeyDown with the same device filter and return values, but queues Released
        /// instead of Pressed.
        /// </summary>
        public bool HandleKeyUp(Keycode keyCode, KeyEvent e)
        {
            // Idk if this is needed anymore
            if (e == null || e.Device == null)
            {
                return true;
            }

            // if it's not the right device continue
            if (((e.Device.Sources & InputSource.Gamepad) != InputSource.Gamepad) && ((e.Device.Sources & InputSource.Joystick) != InputSource.Joystick))
            {
                return false;
            }

            var button = GetGamePadbutton(keyCode);
            if (button != GamePadButton.None)
            {
                nativeEvents.Add(new GamePadData(button, InputState.Released));
            }
            hasData = true;

            return true;
        }

        /// <summary>
        /// Unlike the key handlers, events from other devices return true here. Sticks and triggers
        /// are applied at once, while hat directions are queued as button events for Update.
        /// </summary>
        public bool OnGenericMotion(MotionEvent e)
        {
            // Idk if this is needed anymore
            if (e == null || e.Device == null)
            {
                return true;
            }

            // if it's not the right device continue
            if (((e.Device.Sources & InputSource.Gamepad) != InputSource.Gamepad) && ((e.Device.Sources & InputSource.Joystick) != InputSource.Joystick))
            {
                return true;
            }

            // -y is due to an inverted left to right handed.
            // Left joystick
            var leftStickScreenX = e.GetAxisValue(Axis.X);
            // Y is negated so pushing the stick up gives a positive value; the right stick reads Z
            // and Rz in the same way.
            var leftStickScreenY = -e.GetAxisValue(Axis.Y);

            // Right joystick
            var rightStickScreenX = e.GetAxisValue(Axis.Z);
            var rightStickScreenY = -e.GetAxisValue(Axis.Rz);

            // Gamepad Trigger
            var leftTrigger = e.GetAxisValue(Axis.Brake) + e.GetAxisValue(Axis.Ltrigger);
            // Brake and Ltrigger are added together, and so are Gas and Rtrigger, so a device that
            // reports only one of each pair still produces a value.
            var rightTrigger = e.GetAxisValue(Axis.Gas) + e.GetAxisValue(Axis.Rtrigger);

            // The dead zone covers the whole stick: when either component is beyond 0.25, both are
            // kept. For example, X = 0.1 and Y = -0.3 keeps (0.1, -0.3), while X = 0.1 and Y = 0.2
            // becomes (0, 0).
            var hasLeftStickMovement = leftStickScreenX > 0.25f || leftStickScreenX < -0.25f || leftStickScreenY > 0.25f || leftStickScreenY < -0.25f;
            if (!hasLeftStickMovement)
            {
                leftStickScreenX = 0.0f;
                leftStickScreenY = 0.0f;
            }

            var hasRightStickMovement = rightStickScreenX > 0.25f || rightStickScreenX < -0.25f || rightStickScreenY > 0.25f || rightStickScreenY < -0.25f;
            if (!hasRightStickMovement)
            {
                rightStickScreenX = 0.0f;
                rightStickScreenY = 0.0f;
            }

            // Triggers below 0.25 are zeroed; a value of exactly 0.25 is kept.
            var hasLeftTiggerData = leftTrigger >= 0.25f;
            var hasRightTriggerData = rightTrigger >= 0.25f;

            if (!hasLeftTiggerData)
            {
                leftTrigger = 0.0f;
            }

            if (!hasRightTriggerData)
            {
                rightTrigger = 0.0f;
            }

            leftStickData.Position = new Point(leftStickScreenX, leftStickScreenY);
            rightStickData.Position = new Point(rightStickScreenX, rightStickScreenY);
            leftTriggerData.Value = leftTrigger;
            rightTriggerData.Value = rightTrigger;

            // Every motion event that has a nonzero hat axis queues another Pressed, so moving a
            // stick while holding the hat queues that direction again each time.
            if (e.GetAxisValue(Axis.HatX) < 0f)
            {
                nativeEvents.Add(new GamePadData(GamePadButton.GamePadLeft, InputState.Pressed));
                padXLeft = true;
            }

            if (e.GetAxisValue(Axis.HatX) > 0f)
            {
                nativeEvents.Add(new GamePadData(GamePadButton.GamePadRight, InputState.Pressed));
                padXRight = true;
            }

            if (e.GetAxisValue(Axis.HatY) < 0f)
            {
                nativeEvents.Add(new GamePadData(GamePadButton.GamePadUp, InputState.Pressed));
                padYUp = true;
            }

            if (e.GetAxisValue(Axis.HatY) > 0f)
            {
                nativeEvents.Add(new GamePadData(GamePadButton.GamePadDown, InputState.Pressed));
                padYDown = true;
            }

            // A release is queued only when the hat axis reads exactly zero. Going straight from
            // -1 to 1 on HatX queues Pressed for right but no Released for left until a later
            // event reads zero.
            if (padXLeft && e.GetAxisValue(Axis.HatX) == 0f)
            {
                hasData = true;
                nativeEvents.Add(new GamePadData(GamePadButton.GamePadLeft, InputState.Released));
                padXLeft = false;
            }

            if (padXRight && e.GetAxisValue(Axis.HatX) == 0f)
            {
                hasData = true;
                nativeEvents.Add(new GamePadData(GamePadButton.GamePadRight, InputState.Released));
                padXRight = false;
            }

            if (padYUp && e.GetAxisValue(Axis.HatY) == 0f)
            {
                hasData = true;
                nativeEvents.Add(new GamePadData(GamePadButton.GamePadUp, InputState.Released));
                padYUp = false;
            }

            if (padYDown && e.GetAxisValue(Axis.HatY) == 0f)
            {
                hasData = true;
                nativeEvents.Add(new GamePadData(GamePadButton.GamePadDown, InputState.Released));
                padYDown = false;
            }

            // hasData is set for every accepted motion event, even when no hat event was queued.
            hasData = true;
            return true;
        }

        /// <summary>
        /// Gets a gamepad button given a XNA style keyword code.
        /// </summary>
        /// <param name="keycode">The keycode of the gamepad button.</param>
        /// <returns>A gamepad button based on the keycode.</returns>
        private GamePadButton GetGamePadbutton(Keycode keycode)
        {
            // Keys that are not listed, together with R2, L2, Z and C, return None, which the key
            // handlers do not queue. The thumb buttons map to GamePadLeftStick and
            // GamePadRightStick.
            var gamePadButton = GamePadButton.None;

            switch (keycode)
            {
                case Keycode.ButtonA:
                    gamePadButton = GamePadButton.GamePadA;
                    break;
                case Keycode.ButtonB:
                    gamePadButton = GamePadButton.GamePadB;
                    break;
                case Keycode.ButtonX:
                    gamePadButton = GamePadButton.GamePadX;
                    break;
                case Keycode.ButtonY:
                    gamePadButton = GamePadButton.GamePadY;
                    break;
                case Keycode.ButtonL1:
                    gamePadButton = GamePadButton.GamePadLeftShoulder;
                    break;
                case Keycode.ButtonR1:
                    gamePadButton = GamePadButton.GamePadRightShoulder;
                    break;
                case Keycode.ButtonStart:
                    gamePadButton = GamePadButton.GamePadStart;
                    break;
                case Keycode.DpadLeft:
                    gamePadButton = GamePadButton.GamePadLeft;
                    break;
                case Keycode.DpadRight:
                    gamePadButton = GamePadButton.GamePadRight;
                    break;
                case Keycode.DpadUp:
                    gamePadButton = GamePadButton.GamePadUp;
                    break;
                case Keycode.DpadDown:
                    gamePadButton = GamePadButton.GamePadDown;
                    break;
                case Keycode.ButtonThumbl:
                    gamePadButton = GamePadButton.GamePadLeftStick;
                    break;
                case Keycode.ButtonThumbr:
                    gamePadButton = GamePadButton.GamePadRightStick;
                    break;
                case Keycode.Back:
                    gamePadButton = GamePadButton.GamePadBack;
                    break;
                case Keycode.ButtonR2:
                    break;
                case Keycode.ButtonL2:
                    break;
                case Keycode.ButtonZ:
                    break;
                case Keycode.ButtonC:
                    break;
            }

            return gamePadButton;
        }
    }
}
