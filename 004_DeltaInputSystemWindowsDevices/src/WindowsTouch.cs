/*
 * Registers the engine's Windows window for WM_TOUCH messages and turns them into touch data.
 * OnNativeEvent reads each message's contact points with GetTouchInputInfo and queues them in
 * nativeTouches. Update converts each point to viewport and then quadratic-space coordinates, and
 * raises a press, a release, or a move on the matching active touch. If the engine window is not a
 * Window, nothing is registered and no touch data arrives.
 */
namespace Delta.InputSystem.Windows.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using Delta.InputSystem.Data;
    using Delta.InputSystem.Devices;
    using Delta.Platforms.Windows;
    using Delta.Utilities.Datatypes;
    using Engine = BralaVan;

    public class WindowsTouch : BaseTouch
    {
        /// <summary>
        /// Sequential layout for the native record that GetTouchInputInfo fills. Its marshalled
        /// size, stored in touchCursorByteSize, is passed as the per-item size on each call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct NativeTouchInput
        {
            public int x;
            public int y;
            public IntPtr sourcePointer;
            public int id;
            public int flags;
            public int mask;
            public int timeStamp;
            public IntPtr extraInfo;
            public int contactX;
            public int contactY;
        }

        private Window window;
        private readonly List<NativeTouchInput> nativeTouches;
        private const int TouchInputMove = 0x0001;
        private const int TouchInputDown = 0x0002;
        private const int TouchInputUp = 0x0004;
        private const int WM_TOUCH = 0x0240;
        private static int touchCursorByteSize;
        private bool hasData;


        [DllImport("User32")]
        static extern bool RegisterTouchWindow(IntPtr handle, uint flags);

        [DllImport("User32")]
        static extern bool UnregisterTouchWindow(IntPtr handle);

        [DllImport("user32")]
        static extern void CloseTouchInputHandle(IntPtr lParam);

        [DllImport("user32")]
        static extern bool GetTouchInputInfo(IntPtr hTouchInput, int cInputs, [In, Out] NativeTouchInput[] pInputs, int cbSize);

        public WindowsTouch()
        {
            nativeTouches = new List<NativeTouchInput>();

            window = Engine.Application.Window as Window;
            if (window != null)
            {
                var touchRegsitrationFlags = 2;
                RegisterTouchWindow(window.Handle, (uint)touchRegsitrationFlags);
                
                touchCursorByteSize = Marshal.SizeOf(typeof(NativeTouchInput));

                window.NativeEvent += OnNativeEvent;
            }
        }

        private void OnNativeEvent(ref Message message)
        {
            switch (message.Msg)
            {
                case WM_TOUCH:
                    message.Result = new IntPtr(1);
                    hasData = true;
                    // The low 16 bits of WParam hold the number of contact points in this message;
                    // for example, 0x00020003 reads as 3.
                    var numInputs = (int)message.WParam & 0xffff;
                    var nativeTouchInputs = new NativeTouchInput[numInputs];
                    var ok = GetTouchInputInfo(message.LParam, numInputs, nativeTouchInputs, touchCursorByteSize);
                    if (!ok)
                    {
                        return;
                    }
                    // AddRange copies the array's values into the queue, so the points stay
                    // available after the native handle is closed.
                    nativeTouches.AddRange(nativeTouchInputs);
                    CloseTouchInputHandle(message.LParam);
                    break;
            }
        }

        protected override void Update()
        {
            base.Update();

            if (!hasData)
            {
                return;
            }


            for (var i = 0; i < nativeTouches.Count; i++)
            {
                var nativeTouch = nativeTouches[i];

                // Native coordinates are in hundredths of a pixel, so integer division by 100
                // gives pixels before DesktopToViewport shifts them into the viewport. For
                // example, 12345 becomes 123.
                var position = Engine.Screen.ToQuadraticSpace(window.DesktopToViewport(nativeTouch.x / 100, nativeTouch.y / 100));

                // Flags are checked in the order down, up, move, so a point carrying several of
                // these bits reports only the first one that matches.
                if ((nativeTouch.flags & TouchInputDown) != 0)
                {
                    ChangeState(new TouchData(nativeTouch.id, position, position, InputState.Pressed));
                }
                else if ((nativeTouch.flags & TouchInputUp) != 0)
                {
                    ChangeState(new TouchData(nativeTouch.id, position, position, InputState.Released));
                }
                else if ((nativeTouch.flags & TouchInputMove) != 0)
                {
                    // A move only updates a touch already active under the same id, and moves for
                    // unknown ids are dropped. The old position is saved into LastFramePosition
                    // before it is replaced.
                    var data = GetActiveTouch(nativeTouch.id);
                    if (data != null)
                    {
                        data.LastFramePosition = data.Position;
                        data.Position = position;
                    }
                }
            }

            nativeTouches.Clear();
        }
    }
}
