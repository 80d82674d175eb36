/*
 * Lists account flow steps for analytics: Register (0), SignIn and SignOut.
 */
namespace Soulcraft.Analytics
{
	public enum AppFlow
	{
		Register,

		SignIn,

		SignOut
	}
}
