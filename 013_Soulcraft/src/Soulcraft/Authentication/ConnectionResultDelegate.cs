/*
 * Declares a parameterless void callback type for connection results.
 */
namespace Soulcraft.Authentication
{
	public delegate void ConnectionResultDelegate();
}
