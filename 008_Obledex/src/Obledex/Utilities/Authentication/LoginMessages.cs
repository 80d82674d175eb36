/*
 * Numbers the message types on the login connection; each value travels as the message type byte.
 */
namespace Obledex.Utilities.Authentication
{
	public enum LoginMessages: int
	{
		ClientConnect = 0,
		TextMessage = 1,
		ServerAuthenticationResult = 2,
		ClientRegister = 3,
		ServerRegisterResult = 4,
		ClientAddLogin = 5
	}
}
