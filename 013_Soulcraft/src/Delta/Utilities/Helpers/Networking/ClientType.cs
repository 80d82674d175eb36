/*
 * Lists client kinds; Undefined is 0, so an unset value reads Undefined.
 */
namespace Delta.Utilities.Helpers.Networking
{
    public enum ClientType
    {
        Undefined,
        Google,
        Facebook, //!< Login with facebook
        Login,
        Soulcraft,
        Ladder,
        Push,
        Friend
       
    }
}
