/*
 * Keeps every input device and every registered command as static state behind one engine module.
 * The device properties create their device on first access, and each getter also constructs the
 * Input module the first time it is reached. Each Run updates the devices that exist, picks the
 * device the player seems to be using, then raises GlobalCommands. The Add methods bind buttons,
 * sticks and triggers to integer command ids in three separate tables, and every button binding
 * also lands in a device's ActivationButtons, which narrows what Run counts as activity.
 * CheckButton, GetStick and GetTrigger read commands back by id.
 */
using System;
using System.Collections.Generic;
using BralaVan;
using BralaVan.Dynamic;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;
using Delta.InputSystem.Devices;
using Delta.InputSystem.Interfaces;
using Delta.InputSystem.interfaces;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Engine = BralaVan;

namespace Delta.InputSystem
{
    /// <summary>
    /// Only one instance is expected: the constructor stores itself in the static input field and
    /// logs a warning if one already exists, and every member besides Run and the constructor is
    /// static.
    /// </summary>
    public class Input : DynamicModule
    {
        /// <summary>
        /// One slot per pad index, 0 to MaxNumberOfGamePads - 1; a slot stays null until GamePads
        /// creates it, and every loop over this array skips null slots.
        /// </summary>
        private static BaseGamePad[] gamePads = new BaseGamePad[MaxNumberOfGamePads];
        /// <summary>
        /// Button commands by command id. The stick and trigger tables below are keyed on their
        /// own, so one id can name a button, a stick and a trigger command at the same time.
        /// </summary>
        private static Dictionary<int, InputCommand> inputCommands = new Dictionary<int, InputCommand>();
        private static Dictionary<int, InputStickCommand> inputStickCommands = new Dictionary<int, InputStickCommand>();
        private static Dictionary<int, InputTriggerCommand> inputTriggerCommands = new Dictionary<int, InputTriggerCommand>();

        public const int MaxNumberOfGamePads = 4;
        public const int MaxNumberOfMice = 4;

        private static BaseMouse mouse;						// mouse input device
        private static BaseKeyboard keyboard;				// keyboard input device

        public static bool MergeGamePadInput;				// should we merge multiple Gamepad input stream?
        /// <summary>
        /// Read by GamePad, by InputStickCommand and InputTriggerCommand through GamePad, and by
        /// the GlobalCommands raise in Run. The constructor resets it to 0, so a value set before
        /// the module exists is overwritten when a getter first creates the module.
        /// </summary>
        public static int ActiveGamePadIndex;				// currently active gamepad

        // create mouse input device
        public static BaseMouse Mouse
        {
            get
            {
                // Created on first access with Id 0. A factory result of null ends in an exception
                // rather than a null device, so this getter either returns a device or throws.
                if (mouse == null)
                {
                    mouse = Factory.Create<BaseMouse>();
                    if (mouse == null)
                        throw new NullReferenceException("Unable to initialize Mouse input device, unable to continue!");
                    mouse.Id = 0;

                    // Any device getter may be the first use of the input system, so each one
                    // creates the module if it is missing.
                    if (input == null)
                        input = new Input();
                }
                return mouse;
            }
        }

        // create keyboard input device
        public static BaseKeyboard Keyboard
        {
            get
            {
                // Same lazy creation as Mouse, with the same exception when the factory returns
                // null.
                if (keyboard == null)
                {
                    keyboard = Factory.Create<BaseKeyboard>();
                    if (keyboard == null)
                        throw new NullReferenceException("Unable to initialize Keyboard input device, unable to continue!");
                    keyboard.Id = 0;

                    if (input == null)
                        input = new Input();
                }

                return keyboard;
            }
        }

        // return the currently active gamepad
        public static BaseGamePad GamePad
        {
            // Goes through GamePads, so an ActiveGamePadIndex outside 0 to 3 throws, and the pad
            // may be created on this call.
            get { return GamePads(ActiveGamePadIndex); }
        }

        // create gamepad input device
        public static BaseGamePad GamePads(int deviceId)
        {
            if ((deviceId < 0) || (deviceId >= Input.MaxNumberOfGamePads)) throw new ArgumentOutOfRangeException("index", "GamePads index " + deviceId + " is out of range (we support max. " + Input.MaxNumberOfGamePads + " GamePad devices), unable to access this GamePad!");
            if (gamePads[deviceId] == null)
            {
                // The slot just below the requested one; for id 0 this is 0 itself.
                int deviceIndex = deviceId > 0 ? deviceId - 1 : 0;

                // If that lower slot, at index 1 or above, is still empty, the request falls back
                // to it, so each call fills at most one slot. Example with no pads yet:
                // GamePads(3) tries 2, then 1; for 1 the lower index is 0, which is not checked,
                // so slot 1 is created with Id 1 and returned while slots 2 and 3 stay null.
                if ((deviceIndex > 0) && (gamePads[deviceIndex] == null))
                    return GamePads(deviceIndex);

                gamePads[deviceId] = Factory.Create<BaseGamePad>();
                if (gamePads[deviceId] == null)
                    throw new NullReferenceException("Unable to initialize GamePad " + deviceId + " input device, unable to continue!");
                // The Id matches the slot the pad was stored in, which may differ from the id
                // first asked for when the fallback above was taken.
                gamePads[deviceId].Id = deviceId;
                if (input == null)
                    input = new Input();
            }

            return gamePads[deviceId];
        }

        // reset Input state
        public static void ResetAllInputs()
        {
            // Only gamepads are reset here; mouse, keyboard, touch and generic devices keep their
            // state.
            if (gamePads != null)
                for (int i = 0; i < gamePads.Length; i++)
                    if (gamePads[i] != null)
                        // reset gamepad
                        gamePads[i].ResetDevice();
        }

        // return if any gamepad had any input state recorded, check this on staty app init
        public static bool HasAnyGamepadInput()
        {
            // True as soon as one created pad shows a held button, a stick away from Point.Zero or
            // a non-zero trigger; pads never created count as idle. Run uses this to decide
            // whether the gamepad branch is entered at all.
            if (gamePads != null)
                for (int i = 0; i < gamePads.Length; i++)
                    if (gamePads[i] != null)
                    {
                        BaseGamePad gamepad = gamePads[i];
                        if ((gamepad.ActiveButtons.Count > 0)
                            || (gamepad.GetStickPosition(GamePadStick.LeftStick) != Point.Zero)
                            || (gamepad.GetStickPosition(GamePadStick.RightStick) != Point.Zero)
                            || (gamepad.GetTriggerValue(GamePadTrigger.LeftTrigger) != 0f)
                            || (gamepad.GetTriggerValue(GamePadTrigger.RightTrigger) != 0f))
                            return true;
                    }
            return false;
        }

        // create touch input device
        public static BaseTouch Touch
        {
            get
            {
                // Same lazy creation as the other devices; its error message also includes
                // Engine.Settings.Debug.InputModule.
                if (touch == null)
                {
                    touch = Factory.Create<BaseTouch>();
                    if (touch == null)
                        throw new NullReferenceException("Unable to find any usable Touch input device. Are you sure all required assemblies are included? Setting says we want to use the " + Engine.Settings.Debug.InputModule + " input module. Unable to continue!");

                    touch.Id = 0;

                    if (input == null)
                        input = new Input();

                }
                return touch;
            }
        }

        // create generic input device
        public static GenericDevice Generic
        {
            get
            {
                if (generic == null)
                {
                    // Built with new rather than Factory.Create, so unlike the other getters there
                    // is no null check here.
                    generic = new GenericDevice();
                    generic.Id = 0;

                    if (input == null)
                        input = new Input();
                }

                return generic;
            }
        }

        /// <summary>
        /// The pointer and selection commands, raised at the end of every Run. Asking for them
        /// creates the Input module, so they are raised from then on.
        /// </summary>
        public static GlobalCommands GlobalCommands
        {
            get
            {
                if (globalCommands == null)
                {
                    globalCommands = new GlobalCommands();
                    if (input == null)
                        input = new Input();
                }
                return globalCommands;
            }
        }

        /// <summary>
        /// Changed only by Run; it starts as Touch whenever the module is constructed.
        /// </summary>
        public static DeviceType ActiveDevice
        {
            get { return activeDevice; }
        }

        private static BaseTouch touch;					// touch device
        private static GenericDevice generic;				// generic device
        private static DeviceType activeDevice;				// last used, activate device
        private static GlobalCommands globalCommands;

        private static Input input;

        /// <summary>
        /// Usually runs from the first device or GlobalCommands getter. It resets the active device
        /// to Touch, the gamepad index to 0 and the merge flag to true; a second construction
        /// replaces the stored instance after the warning.
        /// </summary>
        public Input()
            : base("Input", typeof(Time))
        {
            if (input != null)
                Log.Warning("Input class is already initialized, check your code!", false);
            input = this;
            activeDevice = DeviceType.Touch;
            ActiveGamePadIndex = 0;
            MergeGamePadInput = true;
        }

        /// <summary>
        /// Runs once per frame: the fields, not the properties, are read for the updates, so only
        /// devices created so far are updated and none is created there. Updates must come first
        /// because the detection below reads this frame's ActiveButtons, positions and trigger
        /// values. The detection is one if/else chain tried in order touch, gamepad, then mouse,
        /// then keyboard, each only for a device that is not already active. Its Touch, Mouse and
        /// Keyboard properties create those devices on first use and throw if the factory fails; a
        /// device created there is first updated on the next Run.
        /// </summary>
        public override void Run()
        {
            // update all input systems
            if (mouse != null)
                mouse.Update();
            if (keyboard != null)
                keyboard.Update();
            if (gamePads != null)
                for (int i = 0; i < gamePads.Length; i++)
                    if (gamePads[i] != null)
                        gamePads[i].Update();
            if (touch != null)
                touch.Update();
            if (generic != null)
                generic.Update();

            // try to guess the device beeing actively used by the player

            // if the player is pressing something on touch screen
            if ((activeDevice != DeviceType.Touch) && (Touch.ActiveButtons.Count > 0))
            {
                // use touch device
                activeDevice = DeviceType.Touch;
            }
            else
                if ((activeDevice != DeviceType.GamePad) && HasAnyGamepadInput())
                {
                    // check if any gamepad has activation buttons set
                    bool usrCustomDsSettings = false;
                    // Reached when some pad shows input and the gamepad is not active. If no
                    // created pad has any ActivationButtons, any gamepad input switches to the
                    // gamepad; otherwise only a pressed button in that pad's own list, or a listed
                    // trigger, does. Example: with bindings only on pad 0, moving a stick alone,
                    // pressing an unlisted button, or pressing anything on pad 1 keeps the current
                    // device.
                    for (int i = 0; i < gamePads.Length; i++)
                        if ((gamePads[i] != null) && (gamePads[i].ActivationButtons.Count > 0))
                            usrCustomDsSettings = true;

                    if (!usrCustomDsSettings)
                        // yes, used the gamepad
                        activeDevice = DeviceType.GamePad;
                    else
                    {
                        for (int i = 0; i < gamePads.Length; i++)
                            if (gamePads[i] != null)
                            {
                                foreach (GamePadData gpd in gamePads[i].ActiveButtons)
                                {
                                    if (gamePads[i].ActivationButtons.Contains((int)gpd.GamePadButton))
                                    {
                                        // yes, the gamepad is doing something, use gamepad!
                                        activeDevice = DeviceType.GamePad;
                                        // This break leaves only this pad's button loop; the
                                        // trigger checks and later pads still run, though they can
                                        // only set the same value.
                                        break;
                                    }
                                }
                                // A trigger value above zero counts only if the matching
                                // GamePadLeftTrigger or GamePadRightTrigger code is in this pad's
                                // list.
                                if (gamePads[i].ActivationButtons.Count > 0)
                                {
                                    if ((gamePads[i].GetTriggerValue(GamePadTrigger.LeftTrigger) > 0f) && (gamePads[i].ActivationButtons.Contains((int)GamePadButton.GamePadLeftTrigger)))
                                        activeDevice = DeviceType.GamePad;
                                    if ((gamePads[i].GetTriggerValue(GamePadTrigger.RightTrigger) > 0f) && (gamePads[i].ActivationButtons.Contains((int)GamePadButton.GamePadRightTrigger)))
                                        activeDevice = DeviceType.GamePad;
                                }
                            }
                    }
                }
                else
                {
                    // make sure the device is pressing something (can be void and thats why we need additional check!)
                    if ((activeDevice != DeviceType.Mouse) && ((Mouse.ActiveButtons.Count > 0) || (Mouse.LastFramePosition != Mouse.Position)))
                    {
                        // make sure activation device list has something! if not, it means we don't need to track/use any special devices for this action and previous checks should do the job!
                        if (Mouse.ActivationButtons.Count > 0)
                        {
                            // With a non-empty mouse list, moving the pointer still switches to
                            // the mouse; a press without movement counts only when the pressed
                            // button is listed. An empty list lets any press or movement switch.
                            if (Mouse.LastFramePosition != Mouse.Position)
                                activeDevice = DeviceType.Mouse;
                            else
                            {
                                // make sure the pressed mouse button is in the filter list, if not, ignore this active button
                                foreach (MouseData md in Mouse.ActiveButtons)
                                {
                                    if (Mouse.ActivationButtons.Contains((int)md.Button))
                                    {
                                        activeDevice = DeviceType.Mouse;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                            activeDevice = DeviceType.Mouse;

                    }
                    else
                        if ((activeDevice != DeviceType.Keyboard) && (Keyboard.ActiveButtons.Count > 0))
                        {
                            // make sure activation device list has something! if not, it means we don't need to track/use any special devices for this action and previous checks should do the job!
                            if (Keyboard.ActivationButtons.Count == 0)
                                activeDevice = DeviceType.Keyboard;
                            else
                            {
                                // make sure the pressed keyboard button is in the filter list, if not, ignore this active button
                                foreach (KeyboardData kd in Keyboard.ActiveButtons)
                                {
                                    // Keyboard is checked only when the mouse branch above did not
                                    // fire. A key counts if the keyboard list is empty or the key
                                    // is listed, so with one key bound, typing any other key
                                    // leaves the active device unchanged.
                                    if (Keyboard.ActivationButtons.Contains((int)kd.KeyboardButton))
                                    {
                                        activeDevice = DeviceType.Keyboard;
                                        break;
                                    }
                                }
                            }

                        }
                }

            // Touch is read through its getter and is created here if still missing, while mouse,
            // keyboard and the active gamepad slot are passed as stored fields and can be null.
            // ActiveGamePadIndex indexes the array directly, so a value outside 0 to 3 throws
            // here.
            if (globalCommands != null)
                globalCommands.Raise(Touch, mouse, keyboard, gamePads[ActiveGamePadIndex]);
        }

        /// <summary>
        /// Attach Control/IWidget/object to button (universal button input interface event)
        /// </summary>
        public static void AttachToButton
            (int id, IButton button)
        {
            // Goes through Input.Generic, so the first attach creates the generic device, and the
            // module if needed, before storing the object under id in its Buttons.
            Input.Generic.Buttons[id] = button;
        }

        /// <summary>
        /// Attach Control/IWidget/object to stick (universal button input interface event)
        /// </summary>
        public static void AttachToStick
            (int id, IStick stick)
        {
            // Same as AttachToButton, storing the object under id in the generic device's Sticks.
            Input.Generic.Sticks[id] = stick;
        }

        /// <summary>
        /// Attach Control/IWidget/object to trigger (universal button input interface event)
        /// </summary>
        public static void AttachToTrigger
            (int id, ITrigger trigger)
        {
            // Same as AttachToButton, storing the object under id in the generic device's Trigger.
            Input.Generic.Trigger[id] = trigger;
        }

        /// <summary>
        /// Gets or creates the stick command for commandId and adds a stick of the active pad as a
        /// source. Repeated calls on one id add more sources that GetStick sums and clamps, for
        /// example left and right stick on the same id.
        /// </summary>
        public static InputStickCommand AddStick
            (int commandId, GamePadStick gamePadStick)
        {
            InputStickCommand inputStickCommand = null;
            if (!inputStickCommands.TryGetValue(commandId, out inputStickCommand))
            {
                inputStickCommand = new InputStickCommand();
                inputStickCommands.Add(commandId, inputStickCommand);
            }
            inputStickCommand.Add(gamePadStick);
            return inputStickCommand;
        }

        /// <summary>
        /// Same get-or-create step, with a stick of the generic device chosen by id.
        /// </summary>
        public static InputStickCommand AddStick
            (int commandId, int genericStickId)
        {
            InputStickCommand inputStickCommand = null;
            if (!inputStickCommands.TryGetValue(commandId, out inputStickCommand))
            {
                inputStickCommand = new InputStickCommand();
                inputStickCommands.Add(commandId, inputStickCommand);
            }
            inputStickCommand.Add(genericStickId);
            return inputStickCommand;
        }

        /// <summary>
        /// Turns a button command into a stick direction: while inputCommand.Check passes, point is
        /// added to the stick sum, for example a key command with a point of X -1 for left.
        /// </summary>
        public static InputStickCommand AddStick(int commandId, InputCommand inputCommand, Point point)
        {
            InputStickCommand inputStickCommand = null;
            if (!inputStickCommands.TryGetValue(commandId, out inputStickCommand))
            {
                inputStickCommand = new InputStickCommand();
                inputStickCommands.Add(commandId, inputStickCommand);
            }
            inputStickCommand.Add(inputCommand, point);
            return inputStickCommand;
        }

        /// <summary>
        /// An unknown id is ignored. Otherwise the first pair holding this same command and an
        /// equal point is removed; the stick command itself stays in the table even with no sources
        /// left.
        /// </summary>
        public static void RemoveStick(int commandId, InputCommand inputCommand, Point point)
        {
            InputStickCommand inputStickCommand = null;
            if (!inputStickCommands.TryGetValue(commandId, out inputStickCommand))
            {
                return;
            }
            inputStickCommand.Remove(inputCommand, point);
        }

        /// <summary>
        /// Gets or creates the trigger command for commandId and adds a trigger of the active pad;
        /// GetTrigger sums every source without clamping.
        /// </summary>
        public static InputTriggerCommand AddTrigger
            (int commandId, GamePadTrigger gamePadTrigger)
        {
            InputTriggerCommand inputTriggerCommand = null;
            if (!inputTriggerCommands.TryGetValue(commandId, out inputTriggerCommand))
            {
                inputTriggerCommand = new InputTriggerCommand();
                inputTriggerCommands.Add(commandId, inputTriggerCommand);
            }
            inputTriggerCommand.Add(gamePadTrigger);
            return inputTriggerCommand;
        }

        /// <summary>
        /// Same get-or-create step, with a trigger of the generic device chosen by id.
        /// </summary>
        public static InputTriggerCommand AddTrigger
            (int commandId, int genericTriggerId)
        {
            InputTriggerCommand inputTriggerCommand = null;
            if (!inputTriggerCommands.TryGetValue(commandId, out inputTriggerCommand))
            {
                inputTriggerCommand = new InputTriggerCommand();
                inputTriggerCommands.Add(commandId, inputTriggerCommand);
            }
            inputTriggerCommand.Add(genericTriggerId);
            return inputTriggerCommand;
        }

        /// <summary>
        /// Each call adds a new condition to the command for commandId, and the command is true
        /// when any one condition holds. Two calls with keys A and B on one id mean A or B, while
        /// And on the returned command adds to this newest condition, so A and C. Adding also lists
        /// the key in the keyboard's ActivationButtons, which changes how Run picks the active
        /// device.
        /// </summary>
        public static InputCommand AddButton
            (int commandId, KeyboardButton keyboardButton, InputState requiredState)
        {
            InputCommand inputCommand = null;
            if (!inputCommands.TryGetValue(commandId, out inputCommand))
            {
                inputCommand = new InputCommand();
                inputCommands.Add(commandId, inputCommand);
            }
            InputStateCondition inputStateCondition = new InputStateCondition();
            inputStateCondition.Add(keyboardButton, requiredState);
            inputCommand.Conditions.Add(inputStateCondition);
            return inputCommand;
        }

        /// <summary>
        /// Same as the keyboard overload, for a mouse button listed in the mouse's
        /// ActivationButtons.
        /// </summary>
        public static InputCommand AddButton
            (int commandId, MouseButton mouseButton, InputState requiredState)
        {
            InputCommand inputCommand = null;
            if (!inputCommands.TryGetValue(commandId, out inputCommand))
            {
                inputCommand = new InputCommand();
                inputCommands.Add(commandId, inputCommand);
            }
            InputStateCondition inputStateCondition = new InputStateCondition();
            inputStateCondition.Add(mouseButton, requiredState);
            inputCommand.Conditions.Add(inputStateCondition);
            return inputCommand;
        }

        /// <summary>
        /// Binds the button on pad 0.
        /// </summary>
        public static InputCommand AddButton
            (int commandId, GamePadButton gamepadButton, InputState requiredState)
        {
            InputCommand inputCommand = null;
            if (!inputCommands.TryGetValue(commandId, out inputCommand))
            {
                inputCommand = new InputCommand();
                inputCommands.Add(commandId, inputCommand);
            }
            InputStateCondition inputStateCondition = new InputStateCondition();
            inputStateCondition.Add(gamepadButton, requiredState);
            inputCommand.Conditions.Add(inputStateCondition);
            return inputCommand;
        }

        /// <summary>
        /// Binds the button on the pad at gamepadIndex; an index outside 0 to 3 throws from
        /// GamePads while the condition is being filled.
        /// </summary>
        public static InputCommand AddButton
            (int commandId, GamePadButton gamepadButton, InputState requiredState, int gamepadIndex)
        {
            InputCommand inputCommand = null;
            if (!inputCommands.TryGetValue(commandId, out inputCommand))
            {
                inputCommand = new InputCommand();
                inputCommands.Add(commandId, inputCommand);
            }
            InputStateCondition inputStateCondition = new InputStateCondition();
            inputStateCondition.Add(gamepadButton, requiredState, gamepadIndex);
            inputCommand.Conditions.Add(inputStateCondition);
            return inputCommand;
        }

        /// <summary>
        /// Same as the keyboard overload, for a generic-device button id listed in the generic
        /// device's ActivationButtons.
        /// </summary>
        public static InputCommand AddButton
            (int commandId, int genericButtonId, InputState requiredState)
        {
            InputCommand inputCommand = null;
            if (!inputCommands.TryGetValue(commandId, out inputCommand))
            {
                inputCommand = new InputCommand();
                inputCommands.Add(commandId, inputCommand);
            }
            InputStateCondition inputStateCondition = new InputStateCondition();
            inputStateCondition.Add(genericButtonId, requiredState);
            inputCommand.Conditions.Add(inputStateCondition);
            return inputCommand;
        }

        /// <summary>
        /// Makes a trigger command act as a button: the new condition holds when the trigger sum
        /// reaches requireMinValue, and after it has held, the sum must fall below that value
        /// before it can hold again.
        /// </summary>
        public static InputCommand AddButton(int commandId, InputTriggerCommand inputTriggerCommand, float requireMinValue)
        {
            InputCommand inputCommand = null;
            if (!inputCommands.TryGetValue(commandId, out inputCommand))
            {
                inputCommand = new InputCommand();
                inputCommands.Add(commandId, inputCommand);
            }
            InputStateCondition inputStateCondition = new InputStateCondition();
            inputStateCondition.Add(inputTriggerCommand, requireMinValue);
            inputCommand.Conditions.Add(inputStateCondition);
            return inputCommand;
        }

        /// <summary>
        /// Removes the key/state pair from the first condition that holds it, leaving that
        /// condition and any other entries in it in place.
        /// </summary>
        public static void RemoveButton
            (int commandId, KeyboardButton keyboardButton, InputState requiredState)
        {
            InputCommand inputCommand = null;
            if (!inputCommands.TryGetValue(commandId, out inputCommand))
            {
                return;
            }
            int numInputStateConditions = inputCommand.Conditions.Count;
            for (int inputStateConditionIdx = 0; inputStateConditionIdx < numInputStateConditions; inputStateConditionIdx++)
            {
                InputStateCondition inputStateCondition = inputCommand.Conditions[inputStateConditionIdx];
                if (inputStateCondition.ContainsKeyState(keyboardButton, requiredState))
                {
                    inputStateCondition.Remove(keyboardButton, requiredState);
                    break;
                }
            }
            if (inputCommand.Conditions.Count == 0)
                inputCommands.Remove(commandId);
        }

        /// <summary>
        /// Unlike the keyboard overload, this removes the whole first condition holding the
        /// button/state pair on pad gamepadIndex, including anything joined to it with And.
        /// gamepadIndex indexes gamePadButtons directly, so a value outside 0 to 3 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static void RemoveButton
            (int commandId, GamePadButton gamepadButton, InputState requiredState, int gamepadIndex)
        {
            InputCommand inputCommand = null;
            if (!inputCommands.TryGetValue(commandId, out inputCommand))
            {
                return;
            }
            int numInputStateConditions = inputCommand.Conditions.Count;
            for (int inputStateConditionIdx = 0; inputStateConditionIdx < numInputStateConditions; inputStateConditionIdx++)
            {
                bool found = false;
                InputStateCondition inputStateCondition = inputCommand.Conditions[inputStateConditionIdx];
                List<KeyValuePair<GamePadButton, InputState>> listGP = inputStateCondition.gamePadButtons[gamepadIndex];
                foreach (KeyValuePair<GamePadButton, InputState> pairGP in listGP)
                {
                    if (pairGP.Key == gamepadButton && pairGP.Value == requiredState)
                    {
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    // The break right after RemoveAt is needed: the loop bound was taken before
                    // the removal, so carrying on would index past the shortened list.
                    inputCommand.Conditions.RemoveAt(inputStateConditionIdx);
                    break;
                }
            }
            // The id is dropped once no condition is left, so CheckButton then returns false for
            // it.
            if (inputCommand.Conditions.Count == 0)
                inputCommands.Remove(commandId);
        }

        /// <summary>
        /// An id with no stick command gives Point.Zero instead of throwing.
        /// </summary>
        public static Point GetStick(int commandId)
        {
            InputStickCommand inputStickCommand = null;
            if (inputStickCommands.TryGetValue(commandId, out inputStickCommand))
            {
                return inputStickCommand.GetStick();
            }
            else
            {
                return Point.Zero;
            }
        }

        /// <summary>
        /// An id with no trigger command gives 0 instead of throwing.
        /// </summary>
        public static float GetTrigger(int commandId)
        {
            InputTriggerCommand inputTriggerCommand = null;
            if (inputTriggerCommands.TryGetValue(commandId, out inputTriggerCommand))
            {
                return inputTriggerCommand.GetTrigger();
            }
            else
            {
                return 0f;
            }
        }

        /// <summary>
        /// An unregistered id gives false. Checking can change trigger release flags inside the
        /// command's conditions, so two calls in one frame on a trigger-based button can return
        /// true and then false.
        /// </summary>
        public static bool CheckButton(int commandId)
        {
            InputCommand inputCommand = null;
            if (inputCommands.TryGetValue(commandId, out inputCommand))
            {
                return inputCommand.Check();
            }
            else
            {
                return false;
            }
        }

    }
}
