/*
 * Reports a trigger's analog reading as a single float Value.
 */
namespace Delta.InputSystem.Interfaces
{
    public interface ITrigger
    {
        float Value { get; }
    }
}
