namespace Soulcraft.Billing
{
    /// <summary>
    /// A purchase as a store reports it, before the game server verified it.
    /// </summary>
    public interface IPurchase
    {
    }
}
