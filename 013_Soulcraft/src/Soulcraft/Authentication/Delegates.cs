/*
 * Delegate types that each receive one client object from the game, login, push or friends layer,
 * and a byte-sized set of Facebook status codes whose default value 0 is Unknown.
 */
using Delta.Utilities.Authentication;
using Delta.Utilities.Friends;
using Delta.Utilities.PushMessaging;
using Obledex.Utilities.Authentication;
using Soulcraft.Network;

namespace Soulcraft.Authentication
{
  public delegate void SoulcraftClientDelegate(SCClient client);
  public delegate void LoginClientDelegate(LoginClient client);
  public delegate void PushClientDelegate(PushClient client);
  public delegate void FriendsClientDelegate(FriendClient client);

  public enum FacebookStatusCode : byte
  {
    Unknown = 0,
    Canceled = 1,
    PermissionCanceled = 2,
    UserDetails = 3,
    UnexpectedError = 4
  }
}
