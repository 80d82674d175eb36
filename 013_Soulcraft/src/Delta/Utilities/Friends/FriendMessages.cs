/*
 * Lists friend protocol message kinds, mostly as a Client request followed by its Server result,
 * such as ClientAddFriend and ServerAddFriendResult. Values are implicit, so inserting one
 * renumbers the rest.
 */
namespace Delta.Utilities.Friends
{
    public enum FriendMessages
    {
        ClientConnect,
        TextMessage,

        ServerAuthenticationStatus,

        ClientAddFriend,
        ClientAddFriendByName,
        ServerAddFriendResult,

        ClientRemoveFriend,
        ServerRemoveFriendResult,

        ClientGetFriends,
        ServerGetFriendsResult,

        ClientWriteMessage,
        ServerWriteMessageResult,

        ClientGetMessages,
        ServerGetMessagesResult,

        ClientUpdateUserInfo,
        ServerUpdateUserInfoResult
    }
}
