/*
 * Reads a controller through the native XInput library and turns its raw state into the engine's
 * button, stick and trigger data. Update polls the pad through GetCurrentState, which copies an
 * XINPUT_STATE into unmanaged memory, has XInputGetState fill it, and copies it back into
 * currentState. Update then turns button bits into press and release edges, maps the thumbsticks
 * through CalculateStickValue and scales the triggers. Rumble sends motor speeds to XInputSetState
 * the same way. currentState and isConnected carry the result of the last poll from one frame to
 * the next.
 */
namespace Delta.InputSystem.Windows.Devices
{
    using System;
    using System.Runtime.InteropServices;
    using Delta.InputSystem.Buttons;
    using Delta.InputSystem.Data;
    using Delta.InputSystem.Devices;
    using Delta.Utilities.Datatypes;
    using Engine = BralaVan;

    public class WindowsGamePad : BaseGamePad
    {
        private const int XINPUT_THUMB_MAX = 32768;
        private const int XINPUT_TRIGGER_MAX = 255;
        private const bool XINPUT_RESCALE_DEADZONE = true;
        private const int XINPUT_THUMB_DEADZONE = 8192;
        private const byte XINPUT_GAMEPAD_TRIGGER_THRESHOLD = 30;
        private const string DllFileName = "XInput9_1_0.dll";
        
        /// <summary>
        /// Bit masks tested against wButtons. The array index of each mask is cast to
        /// GamePadButton, so the order here must match that enum's order, and the array length sets
        /// how many buttons Update checks.
        /// </summary>
        private readonly int[] XINPUT_GAMEPAD_BUTTONS =
            {
                0x1000,
                0x2000,
                0x4000,
                0x8000,
                0x0004,
                0x0008,
                0x0001,
                0x0002,
                0x0040,
                0x0080,
                0x0010,
                0x0020,
                0x0100,
                0x0200
            };

        private XINPUT_STATE currentState;
        private bool isConnected;

        [StructLayout(LayoutKind.Sequential)]
        private struct XINPUT_VIBRATION
        {
            public short leftMotorSpeed;
            public short rightMotorSpeed;
        }

        /// <summary>
        /// Sequential layout makes Marshal copy the fields in declared order, which is the order
        /// the native state struct uses.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct XINPUT_GAMEPAD
        {
            public short wButtons;
            public byte bLeftTrigger;
            public byte bRightTrigger;
            public short sThumbLX;
            public short sThumbLY;
            public short xThumbRX;
            public short xThumbRY;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct XINPUT_STATE
        {
            public int dwPacketNumber;
            public XINPUT_GAMEPAD Gamepad;
        }

        [DllImport(DllFileName)]
        public static extern int XInputGetState(int dwUserIndex, IntPtr pState); 

        [DllImport(DllFileName)]
        public static extern int XInputSetState(int dwUserIndex, IntPtr pVibration);

        public WindowsGamePad()
        {
            currentState = new XINPUT_STATE();
            // isConnected starts false, so this first poll still goes through the throttle in
            // GetCurrentState and only queries the pad if CheckEvery returns true at that moment.
            GetCurrentState();
        }

        public override void Rumble(float setLeftRumble, float setRightRumble)
        {
            var vibration = new XINPUT_VIBRATION();
            int arraySize = Marshal.SizeOf(typeof(XINPUT_VIBRATION));
            var arrayPtr = Marshal.AllocHGlobal(arraySize);

            try
            {
                // Each factor in 0..1 is scaled to 0..32767, and the cast truncates. For example,
                // 0.5 gives 16383. The struct is copied to unmanaged memory because the import
                // takes a raw pointer, and the finally block frees that memory even if the call
                // throws.
                vibration.leftMotorSpeed = (short)(setLeftRumble * 32767);
                vibration.rightMotorSpeed = (short)(setRightRumble * 32767);
                
                Marshal.StructureToPtr(vibration, arrayPtr, false);
                XInputSetState(Id, arrayPtr);
            }
            finally
            {
                Marshal.FreeHGlobal(arrayPtr);
            }
        }

        private void GetCurrentState()
        {
            // While the pad is not marked connected, polling only happens on frames where another
            // 30th of a second began, so an empty slot is not queried every frame.
            if (!isConnected && !Engine.Time.CheckEvery(1.0f / 30.0f))
            {
                return;
            }

            // The buffer is sized from the managed struct and seeded with currentState, so the
            // native call writes into a block laid out exactly like XINPUT_STATE.
            var structSize = Marshal.SizeOf(currentState);
            var ptrStruct = Marshal.AllocHGlobal(structSize);

            try
            {
                Marshal.StructureToPtr(currentState, ptrStruct, false);
                // isConnected follows the return code, and a failed poll clears the state so no
                // input stays held.
                isConnected = XInputGetState(Id, ptrStruct) == 0;
                currentState = isConnected
                    ? (XINPUT_STATE)Marshal.PtrToStructure(ptrStruct, typeof(XINPUT_STATE))
                    : new XINPUT_STATE();
            }
            finally
            {
                Marshal.FreeHGlobal(ptrStruct);
            }
        }

        /// <summary>
        /// Applies a deadzone of 8192 on each axis and rescales the rest, so output starts at 0
        /// just outside the deadzone. Any value in -8192..8192 returns 0. For 16384 the result is
        /// (16384 - 8192) / 24576 ≈ 0.333, and for -32768 it is (-32768 + 8192) / 24576 = -1.
        /// </summary>
        private float CalculateStickValue(short value)
        {
            const short XINPUT_GAMEPAD_RIGHT_THUMB_DEADZONE = XINPUT_THUMB_DEADZONE;

            // sign holds the deadzone with the value's sign, so subtracting it shifts both halves
            // of the range toward zero by the same amount.
            var sign = XINPUT_GAMEPAD_RIGHT_THUMB_DEADZONE;

            if (value < 0)
            {
                sign = -XINPUT_GAMEPAD_RIGHT_THUMB_DEADZONE;
            }

            if (value <= XINPUT_GAMEPAD_RIGHT_THUMB_DEADZONE && value >= -XINPUT_GAMEPAD_RIGHT_THUMB_DEADZONE)
            {
                return 0.0f;
            }

            return (value - sign) / (float)(32768 - XINPUT_GAMEPAD_RIGHT_THUMB_DEADZONE);
        }

        protected override void Update()
        {
            base.Update();
            
            // Keeps the previous flag so that on the frame the pad drops, the block below still
            // runs once with the zeroed state. That pass releases held buttons and resets sticks
            // and triggers to 0.
            var wasConnected = isConnected;
            GetCurrentState();

            if (isConnected || wasConnected)
            {
                for (var i = 0; i < XINPUT_GAMEPAD_BUTTONS.Length; i++)
                {
                    // A set bit raises Pressed only when the cached state is NotPressed, so
                    // holding a button gives one press edge. A clear bit raises Released only from
                    // Pressed or IsPressed.
                    if ((currentState.Gamepad.wButtons & XINPUT_GAMEPAD_BUTTONS[i]) == XINPUT_GAMEPAD_BUTTONS[i])
                    {
                        if (cachedInputStates[i] == InputState.NotPressed)
                        {
                            ChangeState(new GamePadData((GamePadButton)i, InputState.Pressed));
                        }
                    }
                    else if (cachedInputStates[i] == InputState.Pressed || cachedInputStates[i] == InputState.IsPressed)
                    {
                        ChangeState(new GamePadData((GamePadButton)i, InputState.Released));
                    }
                }

                leftStickData.Position = new Point(
                    CalculateStickValue(currentState.Gamepad.sThumbLX),
                    CalculateStickValue(currentState.Gamepad.sThumbLY));

                rightStickData.Position = new Point(
                    CalculateStickValue(currentState.Gamepad.xThumbRX),
                    CalculateStickValue(currentState.Gamepad.xThumbRY));

                // Trigger bytes at or below 30 read as 0. Above that, the byte is divided by 255,
                // so 31 gives about 0.12 and 255 gives 1.
                float leftTriggerValue = currentState.Gamepad.bLeftTrigger > XINPUT_GAMEPAD_TRIGGER_THRESHOLD
                                             ? currentState.Gamepad.bLeftTrigger / (float)XINPUT_TRIGGER_MAX
                                             : 0.0f;
                leftTriggerData.Value = leftTriggerValue;
                
                float rightTriggerValue = currentState.Gamepad.bRightTrigger > XINPUT_GAMEPAD_TRIGGER_THRESHOLD
                                             ? currentState.Gamepad.bRightTrigger / (float)XINPUT_TRIGGER_MAX
                                             : 0.0f;
                rightTriggerData.Value = rightTriggerValue;
            }
        }
    }
}
