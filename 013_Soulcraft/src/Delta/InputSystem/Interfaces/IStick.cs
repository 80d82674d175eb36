/*
 * Reports a stick's position as a Point from Delta.Utilities.Datatypes.
 */
using Delta.Utilities.Datatypes;

namespace Delta.InputSystem.Interfaces
{
    public interface IStick
    {
        Point StickPosition { get; }
    }
}
