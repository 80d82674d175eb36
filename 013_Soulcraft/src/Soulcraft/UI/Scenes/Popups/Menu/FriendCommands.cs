namespace Soulcraft.UI.Scenes.Popups.Menu
{
    #region delegates#
    /// <summary>
    /// Triggers a request to sync the social savegames, to begin with a call to FriendClient.SyncUsersAndMessages.
    /// </summary>
    public delegate void FriendSyncDelegate();
    #endregion

    #region network command#
    /// <summary>
    /// These are the commands that are sent in SoulcraftData.ClientCommands over the network.
    /// The commands representing requests are numbered before these numbered "Successful",
    /// and followed by these numbered "Failed".
    /// </summary>
    public enum FriendCommandType
    {
        #region Requests#
        /// <summary>
        /// On this command server and device send the map of their savegames.
        /// </summary>
        SyncSavegame,
        /// <summary>
        /// This command is used to add a player as friend with a player ID.
        /// 
        /// Client - Request to server with myPlayerId and friendPlayerId.
        /// Server - The requested player (friendPlayerId) will be informed about the friend request.
        ///          Server will send response to client. Potentially with the completed info about friends.
        /// </summary>
        AddFriend,
        /// <summary>
        /// This command is used to add a player as friend with a player name.
        /// If multiple player with the same name exist, a user selection is required.
        /// 
        /// CLient - Request to server with myPlayerId and lookupName (playerName).
        /// Server - If no player with requested name exist, the request will be canceled, otherwise the request will
        ///          be sent out to the specific player or if multiple result are found the request will be based on
        ///          the player pictures.
        ///          Server will send response to client with a list of available user pictures.
        /// </summary>
        AddFriendByName,
        /// <summary>
        /// This command is used to remove a player as a friend.
        /// 
        /// Client - Request to server with my playerId and friendPlayerId.
        /// Server - Remove entry on friendship table and be sure all previous friendRequest entries get canceld.
        /// </summary>
        RemoveFriend,
        /// <summary>
        /// This command is used to exchange message between players.
        /// 
        /// Server - Store message on table.
        /// </summary>
        WriteMessage,
        /// <summary>
        /// This command is used to get friends and messages from server.
        /// </summary>
        GetFriendsAndMessages,
        /// <summary>
        /// This command is used to startup an user to send his user info.
        /// 
        /// Server - Get all the friend request up and running.
        /// </summary>
        SendUserInfo,
        #endregion Requests

        #region Successfules#
        /// <summary>
        /// The Successful entries follow the request order from AddFriend on. SyncSavegame has no
        /// Successful or Failed entry, so adding a request means adding matching entries in both
        /// blocks.
        /// </summary>
        AddFriendSuccessful,
        AddFriendByNameSuccessful,
        RemoveFriendSuccessful,
        WriteMessageSuccessful,
        GetFriendsAndMessagesSuccessful,
        SendUserInfoSuccessful,
        #endregion Successfulls

        #region Faileds#
        /// <summary>
        /// The Failed entries use the same order as the Successful entries above.
        /// </summary>
        AddFriendFailed,
        AddFriendByNameFailed,
        RemoveFriendFailed,
        WriteMessageFailed,
        GetFriendsAndMessagesFailed,
        SendUserInfoFailed,
        #endregion Faileds
        /// <summary>
        /// Comes after the Failed block and has none of the three suffixes.
        /// </summary>
        UserInfoRequired
    }
    #endregion network command
}
