namespace Soulcraft.Multiplayer.Session
{
    /// <summary>
    /// Represents the callback for a finished query.
    /// </summary>
    public delegate void QueryFinishedDelegate();
}
