using System;
using System.Collections.Generic;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.InputSystem.Devices;
using Delta.Platforms.MonoDroid;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Android.Runtime;

namespace Delta.InputSystem.MonoDroid.Devices
{
    /// <summary>
    /// A gamepad object used to wrap MonoDroid gamepads.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class MogaGamePad
    {
        /// <summary>
        /// This is the critical native state of the driver class for MOGA.
        /// </summary>
        private static IntPtr mogaNativePtr =
            JNIEnv.FindClass("delta/input/moga/MogaGamepadHelper");
	
        /// <summary>
        /// The threshold for the sticks to register as not being input.
        /// </summary>
        private const float SticksThreshold = 0.2f;
	
        /// <summary>
        /// Denotes a gamepad down native state..
        /// </summary>
        private const int GamePadButtonDown = 0;
	
        /// <summary>
        /// Denotes a gamepad up native state.
        /// </summary>
        private const int GamePadButtonUp = 1;
	
        /// <summary>
        /// The number of gamepad buttons
        /// </summary>
        private const int NumGamepadButtons = 14;
	
        /// <summary>
        /// The number of gamepad axis
        /// </summary>
        private const int NumGamepadAxis = 6;

        /// <summary>
        /// The last known button state within the system.
        /// </summary>
        private int[] lastGamePadButtonStates;
	
        /// <summary>
        /// The last known axis state within this system.
        /// </summary>
        private float[] lastGamePadAxisStates;

        /// <summary>
        /// The specific moga index mapping for each button on the gamepad. This
        /// relates to the native class within the Java side. This is a XNA style
        /// index mapping.
        /// </summary>
        private GamePadButton[] GamePadIndexMapping = {
            GamePadButton.GamePadUp,                //0
            GamePadButton.GamePadDown,              //1
            GamePadButton.GamePadLeft,              //2
            GamePadButton.GamePadRight,             //3
            GamePadButton.GamePadA,                 //4
            GamePadButton.GamePadB,                 //5
            GamePadButton.GamePadX,                 //6
            GamePadButton.GamePadY,                 //7
            GamePadButton.GamePadLeftShoulder,      //8
            GamePadButton.GamePadRightShoulder,     //9
            GamePadButton.GamePadLeftStickPressed,  //10
            GamePadButton.GamePadRightStickPressed, //11
            GamePadButton.GamePadStart,             //12
            GamePadButton.GamePadBack               //13
        };
	
        /// <summary>
        /// Constructor for the gamepad.
        /// </summary>
        public MogaGamePad()
        {
            // create a new tracker
            lastGamePadButtonStates = new int[NumGamepadButtons];
		
            // pre-fill with default up states
            for (var i = 0; i < NumGamepadButtons; ++i)
            {
                lastGamePadButtonStates[i] = GamePadButtonUp;
            }

            lastGamePadAxisStates = new float[NumGamepadAxis];
            for (var i = 0; i < NumGamepadAxis; ++i)
            {
                lastGamePadAxisStates[i] = 0.0f;
            }
        }

        /// <summary>
        /// Initializes the gamepad.
        /// </summary>
        /// <returns>True if the pad is connected, false otherwise.</returns>
        public bool Initialize()
        {
            // Short-circuits, so the connection is not queried if initialising fails.
            var success = InitalizeNative() && IsConnectedNative();
		
            if (success)
            {
                Log.Info("Moga pad connected!");
            }
            else
            {
                Log.Info("No Moga pad connected, using fallback");
            }
		
            return success;
        }

        /// <summary>
        /// Gets all of the gamepad's native events by comparing last known.
        /// </summary>
        /// <param name="nativeEvents">The list of native events to carry back.</param>
        /// <param name="hasData">Tells us whether the gamepad has data or not.</param>
        public void GetNativeEvents(ref List<GamePadData> nativeEvents, ref bool hasData)
        {
            var tempKeyStates = GetNativeKeyStates();
            if (tempKeyStates == null)
            {
                return;
            }
            for (var i = 0; i < NumGamepadButtons; ++i)
            {
                if (lastGamePadButtonStates[i] != tempKeyStates[i])
                {
                    hasData = true;
                    nativeEvents.Add(new GamePadData(GamePadIndexMapping[i],
                        (tempKeyStates[i] == GamePadButtonDown) ? InputState.Pressed : InputState.Released));
                }
            }

            // The new array replaces the old one and becomes the baseline for the next comparison.
            lastGamePadButtonStates = tempKeyStates;
        }

        /// <summary>
        /// Gets the native axis data and applies it to the state width.
        /// </summary>
        /// <param name="leftStickData">The left stick data state.</param>
        /// <param name="rightStickData">The right stick data state.</param>
        /// <param name="leftTriggerData">The left gamepad data state.</param>
        /// <param name="rightTriggerData">The right gamepad data state.</param>
        public void GetNaiveAxisData(ref GamePadStickData leftStickData, ref GamePadStickData rightStickData, ref GamePadTriggerData leftTriggerData, ref GamePadTriggerData rightTriggerData)
        {
            var tempAxisValues = GetNativeAxisValues();
            if (tempAxisValues == null)
            {
                return;
            }

            // The values need to be flipped to be in the correct place..
            var leftStickScreenX = tempAxisValues[0];
            // Y is negated so that stick-up is positive in screen space.
            var leftStickScreenY = -tempAxisValues[1];
            var rightStickScreenX = tempAxisValues[2];
            var rightStickScreenY = -tempAxisValues[3];
            var leftTrigger = tempAxisValues[4];
            var rightTrigger = tempAxisValues[5];

            // Per-axis dead zone: unlike the generic pad, each axis is zeroed on its own, e.g.
            // (0.5, 0.1) becomes (0.5, 0).
            if (leftStickScreenX < SticksThreshold && leftStickScreenX > -SticksThreshold)
            {
                leftStickScreenX = 0.0f;
            }

            if (leftStickScreenY < SticksThreshold && leftStickScreenY > -SticksThreshold)
            {
                leftStickScreenY = 0.0f;
            }

            if (rightStickScreenX < SticksThreshold && rightStickScreenX > -SticksThreshold)
            {
                rightStickScreenX = 0.0f;
            }

            if (rightStickScreenY < SticksThreshold && rightStickScreenY > -SticksThreshold)
            {
                rightStickScreenY = 0.0f;
            }

            // Triggers use the same 0.2 threshold as the sticks.
            if (leftTrigger < SticksThreshold)
            {
                leftTrigger = 0.0f;
            }

            if (rightTrigger < SticksThreshold)
            {
                rightTrigger = 0.0f;
            }

            leftStickData.Position = new Point(leftStickScreenX, leftStickScreenY);
            rightStickData.Position = new Point(rightStickScreenX, rightStickScreenY);
            leftTriggerData.Value = leftTrigger;
            rightTriggerData.Value = rightTrigger;
        }

        /// <summary>
        /// Initializes the native section of the Moga gamepad.
        /// </summary>
        /// <returns>True if natively started, false otherwise.</returns>
        private bool InitalizeNative()
        {
            var methodId = JNIEnv.GetStaticMethodID(mogaNativePtr, "Initialize",
                "(Landroid/content/Context;)Z");
            var parameters = new JValue[1];
            // The helper needs the Android context to bind to the controller service.
            parameters[0] = new JValue(MonoDroidActivity.CurrentContext);
            return JNIEnv.CallStaticBooleanMethod(mogaNativePtr, methodId, parameters);
        }

        /// <summary>
        /// Checks whether the native MOGA pad is connected.
        /// </summary>
        /// <returns>True if connected, false otherwise.</returns>
        private bool IsConnectedNative()
        {
            var methodId = JNIEnv.GetStaticMethodID(mogaNativePtr, "IsConnected", "()Z");
            return JNIEnv.CallStaticBooleanMethod(mogaNativePtr, methodId);
        }

        /// <summary>
        /// Gets the native key states of gamepad.
        /// </summary>
        /// <returns>An array of key states.</returns>
        private int[] GetNativeKeyStates()
        {
            var methodId = JNIEnv.GetStaticMethodID(mogaNativePtr, "GetAllControllerStates",
                "()Ljava/lang/Object;");
            var mogaArray = JNIEnv.CallStaticObjectMethod(mogaNativePtr, methodId);
            if (mogaArray != IntPtr.Zero)
            {
                var convertedArray = JNIEnv.GetArray<int>(mogaArray);
                // The local reference is freed after copying, so repeated polling does not fill
                // the JNI local reference table.
                JNIEnv.DeleteLocalRef(mogaArray);
                return convertedArray;
            }
            // Null when the helper returns no array; callers check for this before indexing.
            return null;
        }

        /// <summary>
        /// Gets the native axis values of the gamepad.
        /// </summary>
        /// <returns>An array of axis values.</returns>
        private float[] GetNativeAxisValues()
        {
            var methodId = JNIEnv.GetStaticMethodID(mogaNativePtr, "GetAllAxisValues",
                "()Ljava/lang/Object;");
            var mogaArray = JNIEnv.CallStaticObjectMethod(mogaNativePtr, methodId);
            if (mogaArray != IntPtr.Zero)
            {
                var convertedArray = JNIEnv.GetArray<float>(mogaArray);
                JNIEnv.DeleteLocalRef(mogaArray);
                return convertedArray;
            }
            return null;
        }
    }
}
