/*
 * Sums trigger values from the active gamepad, chosen by ActiveGamePadIndex, and from
 * generic-device triggers by id.
 */
using System.Collections.Generic;
using Delta.InputSystem.Data;

namespace Delta.InputSystem
{
    public class InputTriggerCommand
    {
        private List<GamePadTrigger> gamePadTriggerList;
        private List<int> genericTriggerList;

        public InputTriggerCommand()
        {
            gamePadTriggerList = new List<GamePadTrigger>();
            genericTriggerList = new List<int>();
        }

        public void Add(GamePadTrigger gamePadTrigger)
        {
            gamePadTriggerList.Add(gamePadTrigger);
        }

        public void Add(int genericTriggerId)
        {
            genericTriggerList.Add(genericTriggerId);
        }

        public float GetTrigger()
        {
            // The sum is not clamped: two triggers at 0.6 each give 1.2, and no sources give 0.
            float trigger = 0f;
            foreach (GamePadTrigger gamePadTrigger in gamePadTriggerList)
            {
                trigger += Input.GamePad.GetTriggerValue(gamePadTrigger);
            }
            foreach (int genericTriggerId in genericTriggerList)
            {
                trigger += Input.Generic.GetTriggerValue(genericTriggerId);
            }
            return trigger;
        }
    }
}
