namespace Soulcraft.Multiplayer
{
    /// <summary>
    /// Represents a synchronisation callback.
    /// </summary>
    public delegate void SyncDelegate();
}
