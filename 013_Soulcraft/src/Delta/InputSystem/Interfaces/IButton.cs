/*
 * Exposes a read-only pressed flag, declared in the lowercase interfaces namespace.
 */
namespace Delta.InputSystem.interfaces
{
    public interface IButton
    {
        bool IsPressed { get; }
    }
}
