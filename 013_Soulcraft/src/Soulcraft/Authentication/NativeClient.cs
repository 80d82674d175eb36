using System;
using System.Text.RegularExpressions;

namespace Soulcraft.Authentication
{
    /// <summary>
    /// Base for sign-in clients; subclasses supply Connect and ErrorCode, and Disconnect resets the
    /// same fields the constructor sets.
    /// </summary>
    internal abstract class NativeClient
    {
        protected string userId = "";
        protected string accessToken = "";
        /// <summary>
        /// Set while Connect waits for the session's answer, which clears it on another thread.
        /// </summary>
        protected volatile bool isConnecting;
        protected DateTime tokenExpirationTime;

        public abstract int ErrorCode { get; }

        public string Token { get { return accessToken; } }

        public string RealName { get; protected set; }

        public string UserId { get; protected set; }

        /// <summary>
        /// Requires a non-empty token; IsTokenExpired is constant false here, so only the token
        /// decides.
        /// </summary>
        public bool IsConnected { get { return !string.IsNullOrEmpty(accessToken) && !IsTokenExpired; } }

        public bool IsTokenExpired { get { return false; } }

        internal NativeClient()
        {
            userId = "";
            accessToken = "";

            RealName = "";
            UserId = "";
        }

        internal abstract void Connect();

        internal virtual void Disconnect()
        {
            // Pretending to disconnect
            userId = "";
            accessToken = "";

            RealName = "";
            UserId = "";
        }

        /// <summary>
        /// Makes sure the status of the client is connected and if it is not
        /// then attepmts to connect to the corresponding service.
        /// </summary>
        /// <returns>Returns whether the client is connected.</returns>
        internal bool MakeSureIsConnected()
        {
            // Connect is attempted at most once per call; the result is re-read afterwards rather
            // than trusting Connect.
            if (!IsConnected)
                Connect();

            return IsConnected;
        }

        protected bool IsUserNameValid(string realUserName)
        {
            // Null and empty names are rejected before the regex, which would throw on null.
            if (realUserName == null || realUserName.Equals(""))
                return false;

            // First character must be a letter or digit, optionally followed by one apostrophe,
            // then at least one more allowed character, so single-character names fail. Example:
            // "A" fails, "Ab" and "O'Neil" pass.
            return Regex.IsMatch(realUserName, @"^[A-Za-z0-9]'?([A-Za-z0-9]|[ .\-_@!\$%&\(\)*\+/:,;<=>\[\]\\\^\{\}\|~\?])+$", RegexOptions.IgnoreCase);
        }
    }
}
