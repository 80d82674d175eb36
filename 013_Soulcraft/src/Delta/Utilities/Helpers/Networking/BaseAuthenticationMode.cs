/*
 * Byte-backed modes whose values match AuthenticationMode's first two members.
 */
namespace Delta.Utilities.Helpers.Networking
{
    public enum BaseAuthenticationMode : byte
    {
        Anonymous = 0,
        UsernameOnly = 1
    }
}
