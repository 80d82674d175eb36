/*
 * One AND group of required states across keyboard, mouse, gamepads, the generic device and
 * trigger commands. Check returns false at the first entry not in its required state and true only
 * when every entry matches. Each button Add also puts the button code into the matching device's
 * ActivationButtons, which Input.Run uses to decide whether activity on that device counts;
 * reaching the device there creates it if needed. Trigger entries carry a release flag so that a
 * trigger held past its threshold passes once, not every frame.
 */
using System;
using System.Collections.Generic;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;

namespace Delta.InputSystem
{
    public class InputStateCondition
    {
        private List<KeyValuePair<KeyboardButton, InputState>> keyboardButtons;
        private List<KeyValuePair<MouseButton, InputState>> mouseButtons;
        /// <summary>
        /// Public because Input.RemoveButton searches it. There is one list per pad index, all
        /// created in the constructor, so lookups by index 0 to 3 never meet null.
        /// </summary>
        public List<KeyValuePair<GamePadButton, InputState>>[] gamePadButtons;
        private List<KeyValuePair<int, InputState>> genericButtons;

		private List<KeyValuePair<InputTriggerCommand, float>> inputTriggerCommands;
		/// <summary>
		/// Parallel to inputTriggerCommands by index: true means the trigger has been seen below
		/// its threshold since this condition last passed, or the condition has not passed yet.
		/// </summary>
		private List<Boolean> inputTriggerCommandsReleased;
		
        internal InputStateCondition()
        {
            keyboardButtons = new List<KeyValuePair<KeyboardButton, InputState>>();
            mouseButtons = new List<KeyValuePair<MouseButton, InputState>>();
            gamePadButtons = new List<KeyValuePair<GamePadButton, InputState>>[Input.MaxNumberOfGamePads];
            for (int i = 0; i < Input.MaxNumberOfGamePads; i++)
            {
                gamePadButtons[i] = new List<KeyValuePair<GamePadButton, InputState>>();
            }
            genericButtons = new List<KeyValuePair<int, InputState>>();

			inputTriggerCommands = new List<KeyValuePair<InputTriggerCommand, float>>();
            inputTriggerCommandsReleased = new List<bool>();
		}

        public void Add(KeyboardButton keyboardButton, InputState inputState)
        {
            KeyValuePair<KeyboardButton, InputState> pair = new KeyValuePair<KeyboardButton, InputState>(keyboardButton, inputState);
            Input.Keyboard.ActivationButtons.Add((int)keyboardButton);
            keyboardButtons.Add(pair);
        }

        public void Add(MouseButton mouseButton, InputState inputState)
        {
            KeyValuePair<MouseButton, InputState> pair = new KeyValuePair<MouseButton, InputState>(mouseButton, inputState);
            Input.Mouse.ActivationButtons.Add((int)mouseButton);
            mouseButtons.Add(pair);
        }

        public void Add(GamePadButton gamePadButton, InputState inputState)
        {
            Add(gamePadButton, inputState, 0);
        }

        public void Add(GamePadButton gamePadButton, InputState inputState, int gamepadIndex)
        {
            KeyValuePair<GamePadButton, InputState> pair = new KeyValuePair<GamePadButton, InputState>(gamePadButton, inputState);
            // GamePads may hand back a lower pad than gamepadIndex when that pad is not created
            // yet, while the pair always goes into the list for gamepadIndex.
            Input.GamePads(gamepadIndex).ActivationButtons.Add((int)gamePadButton);
            gamePadButtons[gamepadIndex].Add(pair);
        }

        public void Add(int genericButtonId, InputState inputState)
        {
            KeyValuePair<int, InputState> pair = new KeyValuePair<int, InputState>(genericButtonId, inputState);
            Input.Generic.ActivationButtons.Add(genericButtonId);
            genericButtons.Add(pair);
        }

        public void Add(InputTriggerCommand inputTriggerCommand, float value)
        {
            KeyValuePair<InputTriggerCommand, float> pair = new KeyValuePair<InputTriggerCommand, float>(inputTriggerCommand, value);
            inputTriggerCommands.Add(pair);
            // Starts released, so the first Check with the trigger at or above its value can pass.
            inputTriggerCommandsReleased.Add(true);
        }

        public void Remove(KeyboardButton keyboardButton, InputState inputState)
        {
            KeyValuePair<KeyboardButton, InputState> pair = new KeyValuePair<KeyboardButton, InputState>(keyboardButton, inputState);
            // Removes only the first equal pair.
            keyboardButtons.Remove(pair);
        }

        public bool ContainsKeyState(KeyboardButton keyboardButton, InputState inputState)
        {
            KeyValuePair<KeyboardButton, InputState> pair = new KeyValuePair<KeyboardButton, InputState>(keyboardButton, inputState);
            return keyboardButtons.Contains(pair);
        }

        /// <summary>
        /// An empty condition has nothing to fail and returns true. Order matters for the trigger
        /// flags: a miss on any button list returns before triggers are looked at, and the trigger
        /// loop stops at the first one below threshold, so later flags are not updated in that
        /// call.
        /// </summary>
        public bool Check()
        {
            foreach (KeyValuePair<KeyboardButton, InputState> pairKB in keyboardButtons)
            {
                if (Input.Keyboard.GetState(pairKB.Key) != pairKB.Value)
                {
                    return false;
                }
            }
            foreach (KeyValuePair<MouseButton, InputState> pairM in mouseButtons)
            {
                if (Input.Mouse.GetState(pairM.Key) != pairM.Value)
                {
                    return false;
                }
            }
            // Each pad is read through Input.GamePads only when its list has entries, which can
            // create the pad.
            for (int gamepadCount = 0; gamepadCount < Input.MaxNumberOfGamePads; gamepadCount++)
            {
                List<KeyValuePair<GamePadButton, InputState>> listGP = gamePadButtons[gamepadCount];
                foreach (KeyValuePair<GamePadButton, InputState> pairGP in listGP)
                {
                    if (Input.GamePads(gamepadCount).GetState(pairGP.Key) != pairGP.Value)
                    {
                        return false;
                    }
                }
            }
            foreach (KeyValuePair<int, InputState> pairGB in genericButtons)
            {
                if (Input.Generic.GetState(pairGB.Key) != pairGB.Value)
                {
                    return false;
                }
            }
            for (int inputTriggerCommandCount = 0; inputTriggerCommandCount < inputTriggerCommands.Count; inputTriggerCommandCount++)
            {
                KeyValuePair<InputTriggerCommand, float> trigger = inputTriggerCommands[inputTriggerCommandCount];
                // Example with value 0.5: sums of 0.7, 0.8, 0.3 and 0.6 over four calls give true,
                // false, false and true, since the pass at 0.7 clears the flag and only the drop
                // to 0.3 sets it again.
                if (trigger.Key.GetTrigger() < trigger.Value)
                {
                    inputTriggerCommandsReleased[inputTriggerCommandCount] = true;
                    return false;
                }
                else if (!inputTriggerCommandsReleased[inputTriggerCommandCount])
                {
                    return false;
                }
            }
            //ok - reset all released flags
            for (int inputTriggerCommandCount = 0; inputTriggerCommandCount < inputTriggerCommandsReleased.Count; inputTriggerCommandCount++)
            {
                // Clearing every flag after a pass makes each trigger wait for a drop below its
                // threshold before this condition can pass again.
                inputTriggerCommandsReleased[inputTriggerCommandCount] = false;
            }
            return true;
        }
    }
}
