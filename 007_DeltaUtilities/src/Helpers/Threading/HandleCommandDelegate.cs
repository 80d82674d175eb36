namespace Delta.Utilities.Helpers.Threading
{
    /// <summary>
    /// Function used to handle a command
    /// </summary>
    /// <param name="cmd">The command that's being handled</param>
    public delegate void HandleCommandDelegate<T>(Command<T> cmd);
}
