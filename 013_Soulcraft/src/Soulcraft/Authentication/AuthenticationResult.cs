using Soulcraft.Network;

namespace Soulcraft.Authentication
{
    /// <summary>
    /// Outcome of Authenticator.SignIn. On success Client is the logged in game server client,
    /// which the caller disposes; on failure it is null and StatusText tells why.
    /// </summary>
    public class AuthenticationResult
    {
        public SCClient Client { get; set; }

        public bool SuccessedSignIn { get; set; }

        /// <summary>
        /// Localization id of the outcome, see AuthHelper.GetError.
        /// </summary>
        public string StatusText { get; set; }

        public AuthenticationResult()
        {
            this.StatusText = "";
        }
    }
}
