/*
 * Extends ClientData so incoming authentication modes map to empty credential objects that are
 * then filled by their Load methods. The base class is asked first, and only when it returns null
 * are the modes known here used.
 */
using System.Security.Cryptography;
using Obledex.Utilities.Authentication.Authentication;
using Delta.Utilities.Authentication.Authentication;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Networking;

namespace Obledex.Utilities.Authentication
{
	public class LoginClientData : ClientData
	{
		public LoginClientData (System.Net.Sockets.Socket socket, BaseAuthenticationData authenticationData, byte setMaxNumOfMessageTypes)
			: base(socket, authenticationData, setMaxNumOfMessageTypes)
		{
		}

		public override BaseAuthenticationData CreateAuthenticationData (byte authenticationMode)
		{
			//First check if we got it among the base authentication cases
			BaseAuthenticationData data = base.CreateAuthenticationData (authenticationMode);

			if (data == null) {
				// Welvofen maps to username/password data, WelvofenToken and Map to user id token
				// data, and CreateToken and UpgradeToken to token data. Any other unknown mode
				// yields null.
				if (authenticationMode == (byte)AuthenticationMode.Welvofen)
					return new EncryptedUsernamePasswordData ();
				else if (authenticationMode == (byte)AuthenticationMode.WelvofenToken)
					return new EncryptedUserIdTokenData ();
				else if (authenticationMode == (byte)AuthenticationMode.CreateToken)
					return new EncryptedTokenData ();
				else if (authenticationMode == (byte)AuthenticationMode.UpgradeToken)
					return new EncryptedTokenData ();
				else if (authenticationMode == (byte)AuthenticationMode.Map)
					return new EncryptedUserIdTokenData ();
			}

			return data;
		}

	}
}
