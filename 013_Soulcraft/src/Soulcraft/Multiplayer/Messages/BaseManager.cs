/*
 * Declares the contract for managers: a processing step and a sending step.
 */
namespace Soulcraft.Multiplayer.Messages
{
    public abstract class BaseManager
    {
        public abstract void Process();
        public abstract void Send();
    }
}
