/*
 * Combines stick sources into one 2D value: sticks of the active gamepad, sticks of the generic
 * device and fixed points that count while a button command passes. GetStick adds them all and
 * clamps each axis to the range -1 to 1.
 */
using System.Collections.Generic;
using Delta.InputSystem.Data;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Delta.InputSystem
{
    public class InputStickCommand
    {
        private List<GamePadStick> gamePadSticks;
        private List<int> genericSticks;
        private List<KeyValuePair<InputCommand, Point>> inputCommandPoints;

        internal InputStickCommand()
        {
            gamePadSticks = new List<GamePadStick>();
            genericSticks = new List<int>();
            inputCommandPoints = new List<KeyValuePair<InputCommand, Point>>();
        }

        public void Add(GamePadStick gamePadStick)
        {
            gamePadSticks.Add(gamePadStick);
        }

        public void Add(int genericStickId)
        {
            genericSticks.Add(genericStickId);
        }

        public void Add(InputCommand inputCommand, Point point)
        {
            KeyValuePair<InputCommand, Point> pair = new KeyValuePair<InputCommand, Point>(inputCommand, point);
            inputCommandPoints.Add(pair);
        }

        public void Remove(InputCommand inputCommand, Point point)
        {
            KeyValuePair<InputCommand, Point> pair = new KeyValuePair<InputCommand, Point>(inputCommand, point);
            inputCommandPoints.Remove(pair);
        }

        public Point GetStick()
        {
            Point point = Point.Zero;
            foreach (GamePadStick gps in gamePadSticks)
            {
                point += Input.GamePad.GetStickPosition(gps);
            }
            foreach (int gs in genericSticks)
            {
                point += Input.Generic.GetStickPosition(gs);
            }
            foreach (KeyValuePair<InputCommand, Point> pair in inputCommandPoints)
            {
                // Check runs on every GetStick call, which also updates that command's trigger
                // flags.
                if (pair.Key.Check())
                {
                    point += pair.Value;
                }
            }
            // Example: a stick at X 0.8 plus a passing command with X 1 sums to 1.8 and is clamped
            // to 1; opposite sources can also cancel to 0.
            point.X = MathHelper.Min(1f, MathHelper.Max(-1f, point.X));
            point.Y = MathHelper.Min(1f, MathHelper.Max(-1f, point.Y));
            return point;
        }
    }
}
