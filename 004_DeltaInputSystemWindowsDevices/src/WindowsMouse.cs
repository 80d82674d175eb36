/*
 * Feeds Windows Forms mouse events into the mouse base class. Buttons and movement come from the
 * viewport control, and the wheel comes from the main window. The handlers only record the latest
 * pixel position and queue button changes in nativeInputs. Update converts that pixel position
 * into the engine's quadratic space, replays queued button changes through ChangeState in arrival
 * order, and then empties the queue.
 */
namespace Delta.InputSystem.Windows.Devices
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    using Delta.InputSystem.Buttons;
    using Delta.InputSystem.Data;
    using Delta.InputSystem.Devices;
    using Delta.Utilities.Datatypes;
    using Delta.Utilities.Helpers;
    using Engine = BralaVan;

    public class WindowsMouse : BaseMouse
    {
        private readonly List<MouseData> nativeInputs;
        private Point cashedPixelPosition;
        private float lastFrameScrollWheelData;
        private float thisFrameScrollWheelValue;

        public WindowsMouse()
        {
            var control = Control.FromHandle(Engine.Application.Window.ViewportHandle);

            control.MouseDown += OnMouseDown;
            control.MouseUp += OnMouseUp;

            control.MouseMove += OnMouseMove;

            var nativeWindowHandle = Engine.Application.Window.Handle;

            var form = Control.FromHandle(nativeWindowHandle);
            form.MouseWheel += OnFormsWindowMouseWheel;

            nativeInputs = new List<MouseData>();
            cashedPixelPosition = Point.Zero;
            lastFrameScrollWheelData = 0;
            thisFrameScrollWheelValue = 0;
        }

        protected override void Update()
        {
            base.Update();

            // Uses the last recorded pixel position, so several moves within one frame collapse
            // into the final one.
            Position = Engine.Screen.ToQuadraticSpace(cashedPixelPosition);

            for (var i = 0; i < nativeInputs.Count; i++)
            {
                var nativeInput = nativeInputs[i];
                if (nativeInput != null)
                {
                    ChangeState(nativeInput);
                }
            }
            nativeInputs.Clear();
        }

        /// <summary>
        /// Maps single Windows button values. Anything else, such as a combination of button flags,
        /// logs a warning and falls back to MouseLeft.
        /// </summary>
        private MouseButton GetInputButtonFromNativeButton(MouseButtons button)
        {
            switch (button)
            {
                case MouseButtons.Left:
                    return MouseButton.MouseLeft;
                case MouseButtons.Right:
                    return MouseButton.MouseRight;
                case MouseButtons.Middle:
                    return MouseButton.MouseMiddle;
                case MouseButtons.XButton1:
                    return MouseButton.MouseExtraOne;
                case MouseButtons.XButton2:
                    return MouseButton.MouseExtraTwo;
            }
            Log.Warning("Can not find any MouseButton for WindowsButton (" + button + ").");
            return MouseButton.MouseLeft;
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // While any touch button is active, a mouse press is ignored entirely, including its
            // position.
            if (Input.Touch.ActiveButtons.Count > 0)
            {
                return;
            }

            if (e.Button != MouseButtons.None)
            {
                // A press also updates the cached position, so the next Update reports the point
                // where the button went down.
                if (cashedPixelPosition.X != e.X || cashedPixelPosition.Y != e.Y)
                {
                    cashedPixelPosition = new Point(e.X, e.Y);
                }
                nativeInputs.Add(new MouseData(GetInputButtonFromNativeButton(e.Button), InputState.Pressed));
            }
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (Input.Touch.ActiveButtons.Count > 0)
            {
                return;
            }

            if (e.Button != MouseButtons.None)
            {
                if (cashedPixelPosition.X != e.X || cashedPixelPosition.Y != e.Y)
                {
                    cashedPixelPosition = new Point(e.X, e.Y);
                }
                nativeInputs.Add(new MouseData(GetInputButtonFromNativeButton(e.Button), InputState.Released));
            }
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (cashedPixelPosition.X != e.X || cashedPixelPosition.Y != e.Y)
            {
                cashedPixelPosition = new Point(e.X, e.Y);
            }
        }

        private void OnFormsWindowMouseWheel(object sender, MouseEventArgs e)
        {
            // Wheel deltas count in notches of 120, so one notch adds 1 and a delta of -240
            // subtracts 2. The total keeps accumulating across events.
            TotalScrollWheelData += e.Delta / 120f;
        }
    }
}
