/*
 * Raw touches from touchscreen or touchpad devices are recorded as they arrive and applied to the
 * base touch state on the next Update. OnTouch stores each pointer change as a NativeTouch with
 * its pixel coordinates, and Update converts these to quadratic space and either forwards press
 * and release states through ChangeState or moves an already active touch.
 */
using System.Collections.Generic;
using BralaVan;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.InputSystem.Devices;
using Delta.Platforms.MonoDroid;
using Delta.Utilities.Datatypes;
using Android.Views;

namespace Delta.InputSystem.MonoDroid.Devices
{
    /// <summary>
    /// A touch object used to wrap MonoDroid touch input.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class MonoDroidTouch : BaseTouch
    {
        /// <summary>
        /// The touch structure that holds the layout of new and native touch.
        /// </summary>
        private struct NativeTouch
        {
            /// <summary>
            /// Id is the Android pointer id, which stays the same for one finger from down to up,
            /// so it links Move entries to the touch started by Down.
            /// </summary>
            public int Id;
            public InputState InputState;
            public float X;
            public float Y;
            public NativeTouch(int id, InputState inputState, float x, float y)
            {
                Id = id;
                InputState = inputState;
                X = x;
                Y = y;
            }
        }

        /// <summary>
        /// A new generic list of touch data for processing later.
        /// </summary>
        private readonly List<NativeTouch> nativeTouches;

        /// <summary>
        /// Default constructor. It will create all relevant events and details..
        /// </summary>
        public MonoDroidTouch()
        {
            nativeTouches = new List<NativeTouch>();
            MonoDroidWindow.TouchEvent += OnTouch;
        }

        public bool OnTouch(MotionEvent e)
        {
            if (e == null || e.Device == null)
            {
                return true;
            }

            // if it's not the right device continue..
            if (((e.Device.Sources & InputSourceType.Touchscreen) != InputSourceType.Touchscreen) && ((e.Device.Sources & InputSourceType.TouchPad) != InputSourceType.TouchPad))
            {
                return true;
            }

            // ActionMasked removes the pointer index bits, and ActionIndex gives the pointer that
            // changed for Down, PointerDown, Up and PointerUp.
            var action = e.ActionMasked;
            var pointerIndex = e.ActionIndex;
            var pointerId = e.GetPointerId(pointerIndex);

            switch (action)
            {
                case MotionEventActions.Down:
                case MotionEventActions.PointerDown:
                    {
                        var touch = new NativeTouch(pointerId, InputState.Pressed, e.GetX(pointerIndex), e.GetY(pointerIndex));
                        nativeTouches.Add(touch);
                        break;
                    }
                case MotionEventActions.Up:
                case MotionEventActions.PointerUp:
                // Cancel is recorded as a release, so an interrupted gesture still ends its touch.
                case MotionEventActions.Cancel:
                    {
                        var touch = new NativeTouch(pointerId, InputState.Released, e.GetX(pointerIndex), e.GetY(pointerIndex));
                        nativeTouches.Add(touch);
                        break;
                    }
                case MotionEventActions.Move:
                    {
                        // A move event can carry every pointer that is down, so one IsPressed
                        // entry is queued for each pointer. Actions other than those listed are
                        // ignored.
                        var pointerCount = e.PointerCount;
                        for (var i = 0; i < pointerCount; ++i)
                        {
                            var id = e.GetPointerId(i);
                            var touch = new NativeTouch(id, InputState.IsPressed, e.GetX(i), e.GetY(i));
                            nativeTouches.Add(touch);
                        }
                        break;
                    }
            }

            return true;
        }

        protected override internal void Update()
        {
            base.Update();

            for (var i = 0; i < nativeTouches.Count; ++i)
            {
                var touchData = nativeTouches[i];
                // Pixel coordinates are converted to quadratic space only here, during Update.
                var pointerData = Screen.ToQuadraticSpace(new Point(touchData.X, touchData.Y));
                switch (touchData.InputState)
                {
                    case InputState.Pressed:
                    case InputState.Released:
                        // The converted point is passed for both position arguments of TouchData.
                        ChangeState(new TouchData(touchData.Id, pointerData, pointerData, touchData.InputState));
                        break;
                    case InputState.IsPressed:
                        {
                            // Only a touch that is already active is moved; a move for an id with
                            // no active touch is dropped.
                            var activeTouch = GetActiveTouch(touchData.Id);
                            if (activeTouch != null)
                            {
                                activeTouch.Position = pointerData;
                            }
                            break;
                        }
                }
            }
            nativeTouches.Clear();
        }
    }
}
