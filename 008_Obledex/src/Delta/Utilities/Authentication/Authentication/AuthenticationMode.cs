/*
 * Lists the login modes, each stored as one byte, numbered 0 through 6.
 */
namespace Delta.Utilities.Authentication.Authentication
{
    public enum AuthenticationMode : byte
    {
        Anonymous = 0,
        UsernameOnly = 1,
        Welvofen = 2,
        WelvofenToken = 3,
        GoogleToken = 4,
        FacebookToken = 5,
        ServerToServerSecret = 6
    }
}
