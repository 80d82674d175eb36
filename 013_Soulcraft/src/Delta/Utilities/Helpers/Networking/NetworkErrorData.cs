namespace Delta.Utilities.Helpers.Networking
{
    /// <summary>
    /// Outcome of the last command a client sent. StatusCode holds a
    /// Delta.Utilities.Authentication.StatusCode value; a StatusText from the server, when not
    /// empty, tells more than the code.
    /// </summary>
    public class NetworkErrorData
    {
        public ClientType ClientType { get; set; }

        public ushort Command { get; set; }

        public bool IsError { get; set; }

        public byte StatusCode { get; set; }

        public string StatusText { get; set; } = "";
    }
}
