/*
 * Login modes are stored in one byte with explicit values 0 to 9; the first two match
 * BaseAuthenticationMode.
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
        ServerToServerSecret = 6,
        CreateToken = 7,
        UpgradeToken = 8,
        Map = 9
    }
}
