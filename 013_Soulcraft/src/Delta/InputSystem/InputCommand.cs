/*
 * Groups alternative InputStateConditions for one button command: Check is true when any one
 * condition holds, and the And overloads add a further requirement to the newest condition.
 */
using System.Collections.Generic;
using Delta.InputSystem.Buttons;
using Delta.InputSystem.Data;

namespace Delta.InputSystem
{
    public class InputCommand
    {
        public List<InputStateCondition> Conditions { get; set; }
        internal InputCommand()
        {
            Conditions = new List<InputStateCondition>();
        }

        /// <summary>
        /// Needs at least one condition, as Input.AddButton always adds one first; on an empty list
        /// the index -1 throws. The gamepad overload binds on pad 0.
        /// </summary>
        public InputCommand And(KeyboardButton keyboardButton, InputState inputState)
        {
            Conditions[Conditions.Count - 1].Add(keyboardButton, inputState);
            return this;
        }

        public InputCommand And(MouseButton mouseButton, InputState inputState)
        {
            Conditions[Conditions.Count - 1].Add(mouseButton, inputState);
            return this;
        }

        public InputCommand And(GamePadButton gamepadButton, InputState inputState)
        {
            Conditions[Conditions.Count - 1].Add(gamepadButton, inputState);
            return this;
        }

        /// <summary>
        /// Stops at the first passing condition, so later conditions' trigger flags are not touched
        /// in that call.
        /// </summary>
        public bool Check()
        {
			foreach (InputStateCondition inputStateCondition in Conditions)
			{
                if (inputStateCondition.Check())
                {
					// found a match
					return true;
                }
            }
            return false;
        }
    }
}
