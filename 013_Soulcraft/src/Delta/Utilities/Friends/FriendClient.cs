/*
 * Talks to a friend server over the base Client connection. Each Send method records its command
 * in ErrorData, writes its payload with a BinaryWriter and sends it tagged with a FriendMessages
 * value. Replies arrive in MessageReceivedDelegate, which decodes them, stores the success flag
 * and any list, updates ErrorData, and then sets the matching ResultAvailable flag. A caller sends
 * a request, waits with the matching BlockUntil method, then calls the matching Get method, which
 * clears the flag and returns the stored result. Each request kind has its own flag and stored
 * value, but all of them share ErrorData, which describes the latest reply or timeout.
 */
using Delta.Utilities;
using Delta.Utilities.Authentication;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Networking;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Delta.Utilities.Friends
{
    public class FriendClient : Client
    {
        public const int FriendServerPort = 5047;
        public const int FriendProtocolVersion = 2;

        public static readonly string FriendServerAddress = "social.gameserver.example";

        /// <summary>
        /// The count of FriendMessages values is passed to the base as a byte, together with the
        /// server address, port and protocol version.
        /// </summary>
        public FriendClient(Delta.Utilities.Authentication.Authentication.EncryptedUserIdTokenData authenticationData, int timeoutMs) :
            base(FriendServerAddress, FriendServerPort, FriendProtocolVersion, 3, authenticationData,
            (byte)EnumHelper.GetCount<FriendMessages>(), timeoutMs)
        {
            ErrorData.ClientType = ClientType.Friend;
            // Registering the handler routes every incoming message through the switch in
            // MessageReceivedDelegate.
            Connection.MessageReceived = MessageReceivedDelegate;
        }


        #region Communication
        // ################### RECEIVING FROM SERVER ################################
        bool authenticationSuccess;
        /// <summary>
        /// Set by the receive handler and cleared only by GetAuthenticationResult, so an earlier
        /// reply that was never read makes the next BlockUntilAuthenticated return at once.
        /// </summary>
        public bool AuthenticationResultAvailable { get; private set; } = false;

        bool friendAddSuccess;
        public bool FriendAddedResultAvailable { get; private set; } = false;

        bool friendRemoveSuccess;
        public bool FriendRemovedResultAvailable { get; private set; } = false;

        bool getFriendsSuccess;
        /// <summary>
        /// Null after a failed reply and filled with the decoded entries after a successful one.
        /// </summary>
        List<Friend>? friends;
        public bool GetFriendsResultAvailable { get; private set; } = false;

        bool writeMessageSuccess;
        public bool MessageWrittenResultAvailable { get; private set; } = false;

        bool getMessagesSuccess;
        List<FriendMessage>? messages;
        public bool GetMessagesResultAvailable { get; private set; } = false;


        bool updateUserInfoSuccess;
        public bool UserInfoUpdatedResultAvailable { get; private set; } = false;


        /// <summary>
        /// Polls every millisecond until the flag is set or timeoutSeconds has passed, and a zero
        /// or negative timeout returns the current flag without waiting. On timeout ErrorData gets
        /// WaitingTimedOut; the flag is not cleared here, so GetAuthenticationResult must still be
        /// called to consume the result.
        /// </summary>
        public bool BlockUntilAuthenticated(float timeoutSeconds)
        {
            DateTime startTime = DateTime.UtcNow;
            while (!AuthenticationResultAvailable && (DateTime.UtcNow - startTime).TotalSeconds < timeoutSeconds)
            {
                Thread.Sleep(1);
            }
            if (!AuthenticationResultAvailable)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)ErrorMessage.WaitingTimedOut;
            }
            return AuthenticationResultAvailable;
        }


        /// <summary>
        /// Uses the same polling as BlockUntilAuthenticated, waiting on the flag that a
        /// ServerAddFriendResult reply sets.
        /// </summary>
        public bool BlockUntilFriendAdded(float timeoutSeconds)
        {
            DateTime startTime = DateTime.UtcNow;
            while (!FriendAddedResultAvailable && (DateTime.UtcNow - startTime).TotalSeconds < timeoutSeconds)
            {
                Thread.Sleep(1);
            }
            if (!FriendAddedResultAvailable)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)ErrorMessage.WaitingTimedOut;
            }
            return FriendAddedResultAvailable;
        }


        /// <summary>
        /// Uses the same polling, waiting on the flag set by ServerRemoveFriendResult.
        /// </summary>
        public bool BlockUntilFriendRemoved(float timeoutSeconds)
        {
            DateTime startTime = DateTime.UtcNow;
            while (!FriendRemovedResultAvailable && (DateTime.UtcNow - startTime).TotalSeconds < timeoutSeconds)
            {
                Thread.Sleep(1);
            }
            if (!FriendRemovedResultAvailable)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)ErrorMessage.WaitingTimedOut;
            }
            return FriendRemovedResultAvailable;
        }


        /// <summary>
        /// Uses the same polling, waiting on the flag set by ServerGetFriendsResult; the list
        /// itself comes from GetFriendsResult.
        /// </summary>
        public bool BlockUntilGetFriendsResult(float timeoutSeconds)
        {
            DateTime startTime = DateTime.UtcNow;
            while (!GetFriendsResultAvailable && (DateTime.UtcNow - startTime).TotalSeconds < timeoutSeconds) {
                Thread.Sleep(1);
            }
            if (!GetFriendsResultAvailable)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)ErrorMessage.WaitingTimedOut;
            }
            return GetFriendsResultAvailable;
        }


        /// <summary>
        /// Uses the same polling, waiting on the flag set by ServerWriteMessageResult.
        /// </summary>
        public bool BlockUntilMessageWritten(float timeoutSeconds)
        {
            DateTime startTime = DateTime.UtcNow;
            while (!MessageWrittenResultAvailable && (DateTime.UtcNow - startTime).TotalSeconds < timeoutSeconds) {
                Thread.Sleep(1);
            }
            if (!MessageWrittenResultAvailable)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)ErrorMessage.WaitingTimedOut;
            }
            return MessageWrittenResultAvailable;
        }


        /// <summary>
        /// Uses the same polling, waiting on the flag set by ServerGetMessagesResult.
        /// </summary>
        public bool BlockUntilGetMessages(float timeoutSeconds)
        {
            DateTime startTime = DateTime.UtcNow;
            while (!GetMessagesResultAvailable && (DateTime.UtcNow - startTime).TotalSeconds < timeoutSeconds)
            {
                Thread.Sleep(1);
            }
            if (!GetMessagesResultAvailable)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)ErrorMessage.WaitingTimedOut;
            }
            return GetMessagesResultAvailable;
        }

        /// <summary>
        /// Uses the same polling, waiting on the flag set by ServerUpdateUserInfoResult.
        /// </summary>
        public bool BlockUntilUpdateUserInfoResult(float timeoutSeconds)
        {
            DateTime startTime = DateTime.UtcNow;
            while (!UserInfoUpdatedResultAvailable && (DateTime.UtcNow - startTime).TotalSeconds < timeoutSeconds)
            {
                Thread.Sleep(1);
            }
            if (!UserInfoUpdatedResultAvailable)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)ErrorMessage.WaitingTimedOut;
            }
            return UserInfoUpdatedResultAvailable;
        }


        /// <summary>
        /// Every handled reply starts with a success bool, and in each case the ResultAvailable
        /// flag is written last, after the stored values and ErrorData.
        /// </summary>
        public void MessageReceivedDelegate(ClientData client, byte messageType, BinaryReader data)
        {
            switch ((FriendMessages)messageType)
            {
                case FriendMessages.ServerAuthenticationStatus:
                    {
                        // Authentication and user-info replies carry a status byte from the server
                        // that is copied into ErrorData unchanged, unlike the add, remove, list
                        // and write replies.
                        authenticationSuccess = data.ReadBoolean();
                        ErrorData.IsError = !authenticationSuccess;
                        ErrorData.StatusCode = (byte)data.ReadByte();
                        
                        AuthenticationResultAvailable = true;
                    }
                    break;
                case FriendMessages.ServerAddFriendResult:
                    {
                        friendAddSuccess = data.ReadBoolean();
                        ErrorData.IsError = !friendAddSuccess;
                        // These replies carry no status byte, so the status is derived: None on
                        // success and ServerReturnedFailed otherwise.
                        ErrorData.StatusCode = (friendAddSuccess ? (byte)ErrorMessage.None : (byte)ErrorMessage.ServerReturnedFailed);

                        FriendAddedResultAvailable = true;
                    }
                    break;
                case FriendMessages.ServerRemoveFriendResult:
                    {
                        friendRemoveSuccess = data.ReadBoolean();
                        ErrorData.IsError = !friendRemoveSuccess;
                        ErrorData.StatusCode = (friendRemoveSuccess ? (byte)ErrorMessage.None : (byte)ErrorMessage.ServerReturnedFailed);

                        FriendRemovedResultAvailable = true;
                    }
                    break;
                case FriendMessages.ServerGetFriendsResult:
                    {
                        getFriendsSuccess = data.ReadBoolean();
                        ErrorData.IsError = !getFriendsSuccess;
                        ErrorData.StatusCode = (getFriendsSuccess ? (byte)ErrorMessage.None : (byte)ErrorMessage.ServerReturnedFailed);
                        
                        // Cleared first so a failed reply never leaves an older list in place.
                        friends = null;
                        if (getFriendsSuccess) 
                        {
                            friends = new List<Friend>();
                            // The list is an Int32 count followed by that many Friend records,
                            // each read by Friend.ReadFromStream; a count of 0 gives an empty list
                            // rather than null.
                            int count = data.ReadInt32();
                            for (int i = 0; i < count; ++i) {
                                Friend friend = new Friend();
                                friend.ReadFromStream(data);
                                friends.Add(friend);
                            }
                        }

                        GetFriendsResultAvailable = true;
                    }
                    break;
                case FriendMessages.ServerWriteMessageResult:
                    {
                        writeMessageSuccess = data.ReadBoolean();
                        ErrorData.IsError = !writeMessageSuccess;
                        ErrorData.StatusCode = (writeMessageSuccess ? (byte)ErrorMessage.None : (byte)ErrorMessage.ServerReturnedFailed);
                        
                        MessageWrittenResultAvailable = true;
                    }
                    break;
                case FriendMessages.ServerGetMessagesResult:
                    {
                        getMessagesSuccess = data.ReadBoolean();
                        ErrorData.IsError = !getMessagesSuccess;
                        ErrorData.StatusCode = (getMessagesSuccess ? (byte)ErrorMessage.None : (byte)ErrorMessage.ServerReturnedFailed);

                        messages = null;
                        if (getMessagesSuccess)
                        {
                            messages = new List<FriendMessage>();
                            // Uses the same count-then-records layout, decoded with
                            // FriendMessage.ReadFromStream.
                            int count = data.ReadInt32();
                            for (int i = 0; i < count; ++i)
                            {
                                FriendMessage msg = new FriendMessage();
                                msg.ReadFromStream(data);
                                messages.Add(msg);
                            }
                        }

                        GetMessagesResultAvailable = true;
                    }
                    break;
                case FriendMessages.ServerUpdateUserInfoResult:
                    {
                        updateUserInfoSuccess = data.ReadBoolean();
                        ErrorData.IsError = !updateUserInfoSuccess;
                        ErrorData.StatusCode = (data.ReadByte());

                        UserInfoUpdatedResultAvailable = true;

                    }
                    break;
                default:
                    // Unknown message types are only logged, their payload is left unread and no
                    // flag changes.
                    Log.Warning("Invalid Message received: " + messageType);
                    break;

            }
        }



        /// <summary>
        /// Returns false both when no reply has arrived and when the server reported failure, so
        /// check AuthenticationResultAvailable or ErrorData to tell the two apart.
        /// </summary>
        public bool GetAuthenticationResult()
        {
            if (AuthenticationResultAvailable) {
                AuthenticationResultAvailable = false;
                return authenticationSuccess;
            }
            return false;
        }
        public bool GetAddFriendResult() {
            if (FriendAddedResultAvailable) { 
                FriendAddedResultAvailable = false;
                return friendAddSuccess;
            }
            return false;
        }
        public bool GetRemoveFriendResult() {
            if (FriendRemovedResultAvailable) { 
                FriendRemovedResultAvailable = false;
                return friendRemoveSuccess;
            }
            return false;
        }
        /// <summary>
        /// Returns null when no reply is waiting and also when the server reported failure, while a
        /// successful reply gives a list, possibly empty; reading clears the flag, so a second call
        /// returns null.
        /// </summary>
        public List<Friend>? GetFriendsResult() {
            if (GetFriendsResultAvailable)
            {
                GetFriendsResultAvailable = false;
                return friends;
            }
            return null;
        }
        public bool GetMessageWrittenResult()
        {
            if (MessageWrittenResultAvailable)
            {
                MessageWrittenResultAvailable = false;
                return writeMessageSuccess;
            }
            return false;
        }
        /// <summary>
        /// Follows the same null and flag-clearing rules as GetFriendsResult.
        /// </summary>
        public List<FriendMessage>? GetMessagesResult()
        {
            if (GetMessagesResultAvailable)
            {
                GetMessagesResultAvailable = false;
                return messages;
            }
            return null;
        }

        public bool GetUpdateUserInfoResult()
        {
            if (UserInfoUpdatedResultAvailable)
            {
                UserInfoUpdatedResultAvailable = false;
                return updateUserInfoSuccess;
            }
            return false;
        }
        
        // ################### SENDING TO SERVER ################################
        public void SendAddFriend(long friendUserId)
        {
            // ErrorData.Command is set before sending, so it names the latest request.
            ErrorData.Command = (byte)FriendMessages.ClientAddFriend;
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // The payload is the 8-byte user id, and Flush ensures every written byte is in
                // the stream before Send receives it.
                writer.Write(friendUserId);
                writer.Flush();

                Send((byte)FriendMessages.ClientAddFriend, stream);
            }
        }
        public void SendAddFriendByName(string friendUserName)
        {
            ErrorData.Command = (byte)FriendMessages.ClientAddFriendByName;
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // The payload is the name as a length-prefixed string written by BinaryWriter.
                writer.Write(friendUserName);
                writer.Flush();

                Send((byte)FriendMessages.ClientAddFriendByName, stream);
            }
        }

        public void SendRemoveFriend(long friendUserId)
        {
            ErrorData.Command = (byte)FriendMessages.ClientRemoveFriend;
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(friendUserId);
                writer.Flush();

                Send((byte)FriendMessages.ClientRemoveFriend, stream);
            }
        }

        public void SendGetFriends()
        {
            ErrorData.Command = (byte)FriendMessages.ClientGetFriends;
            // Sends no payload, so the message type alone makes the request.
            Send((byte)FriendMessages.ClientGetFriends);
        }

        public void SendWriteMessage(FriendMessage message)
        {
            ErrorData.Command = (byte)FriendMessages.ClientWriteMessage;
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // The payload follows FriendMessage.WriteToStream: ticks, sender id, recipient id,
                // sender name and text.
                message.WriteToStream(writer);
                writer.Flush();

                Send((byte)FriendMessages.ClientWriteMessage, stream);
            }

        }

        public void SendGetMessages()
        {
            ErrorData.Command = (byte)FriendMessages.ClientGetMessages;
            Send((byte)FriendMessages.ClientGetMessages);
        }

        public void SendUpdateUserInfo(string name, ProfilePictureData pictureData)
        {
            ErrorData.Command = (byte)FriendMessages.ClientUpdateUserInfo;
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // Writes the name first, then the picture's Int32 type and data string from
                // ProfilePictureData.WriteToStream.
                writer.Write(name);
                pictureData.WriteToStream(writer);
                writer.Flush();

                Send((byte)FriendMessages.ClientUpdateUserInfo, stream);
            }
        }


        #endregion
    }
}
