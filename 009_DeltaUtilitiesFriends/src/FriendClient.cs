using Delta.Utilities.Authentication;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Networking;
using System;
using System.Collections.Generic;
using System.IO;

namespace Delta.Utilities.Friends
{
    /// <summary>
    /// Each value is sent as a one-byte message id, so the order is shared with the server;
    /// inserting or reordering members shifts every later id and breaks the protocol.
    /// </summary>
    public enum FriendMessages
    {
        ClientConnect = 0,           // NoData
        TextMessage = 1,
        ServerAuthenticationStatus = 2,     // Bool success, Byte StatusCode
        ClientAddFriend,            // Long: FriendUserId
        ClientAddFriendByName,      // String: FriendUserName
        ServerAddFriendResult,      // Bool, Success?
        ClientRemoveFriend,         // Long: FriendUserId
        ServerRemoveFriendResult,   // Bool, Success?
        ClientGetFriends,           // NoData
        ServerGetFriendsResult,     // Bool Success?, List<Friend> - if success
        ClientWriteMessage,         // Full FriendMessage object
        ServerWriteMessageResult,   // Bool Success
        ClientGetMessages,          // NoData - gets all new messages since last check
        ServerGetMessagesResult,    // Bool Success, List<FriendMessage> - if success
        ClientUpdateUserInfo,       // String UserName, Data PictureUrlorData
        ServerUpdateUserInfoResult, // Bool Success, Byte StatusCode
    }

    public class FriendClient : Client
    {
        /// <summary>
        /// Changing the wire layout of any message here needs a bump of this number on both sides.
        /// </summary>
        public const int FriendProtocolVersion = 2; // Protocol version, client and server must match

        public const int FriendServerPort = 5047; // port to use if it is not specified

        public static readonly string FriendServerAddress = "social-server.example";

        /// <summary>
        /// The message count comes from the FriendMessages enum, so adding a message type changes
        /// it automatically.
        /// </summary>
        public FriendClient(Obledex.Utilities.Authentication.Authentication.EncryptedUserIdTokenData authenticationData, int timeoutMs) :
            base(FriendServerAddress, FriendServerPort, FriendProtocolVersion, (byte)3,
                authenticationData, (byte)EnumHelper.GetCount<FriendMessages>(), timeoutMs)
        {
            ErrorData.ClientType = ClientType.Friend;
            // Replies are routed to MessageReceivedDelegate, which sets the result flags the
            // BlockUntil methods poll.
            Connection.MessageReceived = MessageReceivedDelegate;
        }

        // These will block until we receive the result or we timeout waiting for result
        public bool BlockUntilAuthenticated(float timeoutSeconds)
        {
            // Each BlockUntil method polls its flag about every millisecond until it is set or
            // timeoutSeconds pass. A timeout of 0 returns right away, reporting only a result that
            // has already arrived.
            DateTime waitStartTime = DateTime.UtcNow;
            while (AuthenticationResultAvailable == false && (DateTime.UtcNow - waitStartTime).TotalSeconds < timeoutSeconds) { System.Threading.Thread.Sleep(1); }

            // On timeout the error data is overwritten with a timeout code, so any earlier error
            // status is lost.
            if (AuthenticationResultAvailable == false)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)StatusCode.OperationTimeout;
            }

            return AuthenticationResultAvailable;
        }

        public bool BlockUntilFriendAdded(float timeoutSeconds)
        {
            DateTime waitStartTime = DateTime.UtcNow;
            while (FriendAddedResultAvailable == false && (DateTime.UtcNow - waitStartTime).TotalSeconds < timeoutSeconds) { System.Threading.Thread.Sleep(1); }

            if (FriendAddedResultAvailable == false)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)StatusCode.OperationTimeout;
            }

            return FriendAddedResultAvailable;
        }

        public bool BlockUntilFriendRemoved(float timeoutSeconds)
        {
            DateTime waitStartTime = DateTime.UtcNow;
            while (FriendRemovedResultAvailable == false && (DateTime.UtcNow - waitStartTime).TotalSeconds < timeoutSeconds) { System.Threading.Thread.Sleep(1); }

            if (FriendRemovedResultAvailable == false)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)StatusCode.OperationTimeout;
            }

            return FriendRemovedResultAvailable;
        }

        public bool BlockUntilGetFriendsResult(float timeoutSeconds)
        {
            DateTime waitStartTime = DateTime.UtcNow;
            while (GetFriendsResultAvailable == false && (DateTime.UtcNow - waitStartTime).TotalSeconds < timeoutSeconds) { System.Threading.Thread.Sleep(1); }

            if (GetFriendsResultAvailable == false)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)StatusCode.OperationTimeout;
            }

            return GetFriendsResultAvailable;
        }

        public bool BlockUntilMessageWritten(float timeoutSeconds)
        {
            DateTime waitStartTime = DateTime.UtcNow;
            while (MessageWrittenResultAvailable == false && (DateTime.UtcNow - waitStartTime).TotalSeconds < timeoutSeconds) { System.Threading.Thread.Sleep(1); }

            if (MessageWrittenResultAvailable == false)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)StatusCode.OperationTimeout;
            }

            return MessageWrittenResultAvailable;
        }

        public bool BlockUntilGetMessages(float timeoutSeconds)
        {
            DateTime waitStartTime = DateTime.UtcNow;
            while (GetMessagesResultAvailable == false && (DateTime.UtcNow - waitStartTime).TotalSeconds < timeoutSeconds) { System.Threading.Thread.Sleep(1); }

            if (GetMessagesResultAvailable == false)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)StatusCode.OperationTimeout;
            }

            return GetMessagesResultAvailable;
        }

        public bool BlockUntilUpdateUserInfoResult(float timeoutSeconds)
        {
            DateTime waitStartTime = DateTime.UtcNow;
            while (UserInfoUpdatedResultAvailable == false && (DateTime.UtcNow - waitStartTime).TotalSeconds < timeoutSeconds) { System.Threading.Thread.Sleep(1); }

            if (UserInfoUpdatedResultAvailable == false)
            {
                ErrorData.IsError = true;
                ErrorData.StatusCode = (byte)StatusCode.OperationTimeout;
            }

            return UserInfoUpdatedResultAvailable;
        }

        // ----------- Message received ------------
        bool authenticationSuccess = false;
        /// <summary>
        /// These hold the last reply of each kind; a newer reply of the same kind overwrites them
        /// even if the previous one was never fetched.
        /// </summary>
        bool friendAddSuccess = false;
        bool friendRemoveSuccess = false;
        bool getFriendsSuccess = false;
        List<Friend> friends = null;
        bool writeMessageSuccess = false;
        bool getMessagesSuccess = false;
        List<FriendMessage> messages = null;
        bool updateUserInfoSuccess = false;

        /// <summary>
        /// Set by the receive thread and cleared by the Get...Result methods, so each result can be
        /// fetched once.
        /// </summary>
        public bool AuthenticationResultAvailable { get; private set; }
        public bool FriendAddedResultAvailable { get; private set; }
        public bool FriendRemovedResultAvailable { get; private set; }
        public bool GetFriendsResultAvailable { get; private set; }
        public bool MessageWrittenResultAvailable { get; private set; }
        public bool GetMessagesResultAvailable { get; private set; }
        public bool UserInfoUpdatedResultAvailable { get; private set; }

        // This runs on the client thread.  DO NOT RUN CODE THAT MODIFIES THE SCREEN CONTENTS
        // BECAUSE IT WILL CRASH THE PROGRAM.  USE BOOL FLAGS AND PROCESS THESE IN Update()
        public void MessageReceivedDelegate(ClientData client, byte messageType, BinaryReader data)
        {
            // Each case reads its fields in the exact order the server writes them; reading too
            // few or too many misaligns any data that follows.
            FriendMessages msgType = (FriendMessages)messageType;
            switch (msgType)
            {
                case FriendMessages.ServerAuthenticationStatus:
                    authenticationSuccess = (bool)data.ReadBoolean();
                    ErrorData.IsError = !authenticationSuccess;
                    // Unlike add or remove, the status code here comes from the server instead of
                    // being derived from the success flag.
                    ErrorData.StatusCode = (byte)data.ReadByte();
                    AuthenticationResultAvailable = true;
                    break;
                case FriendMessages.ServerAddFriendResult:
                    friendAddSuccess = (bool)data.ReadBoolean();
                    ErrorData.IsError = !friendAddSuccess;
                    // The server sends only a success flag, so any failure is reported as
                    // InvalidClientCommand.
                    ErrorData.StatusCode = (byte)(friendAddSuccess ? (byte)StatusCode.Ok : (byte)StatusCode.InvalidClientCommand);
                    FriendAddedResultAvailable = true;
                    break;
                case FriendMessages.ServerRemoveFriendResult:
                    friendRemoveSuccess = (bool)data.ReadBoolean();
                    ErrorData.IsError = !friendRemoveSuccess;
                    ErrorData.StatusCode = (byte)(friendRemoveSuccess ? (byte)StatusCode.Ok : (byte)StatusCode.InvalidClientCommand);
                    FriendRemovedResultAvailable = true;
                    break;
                case FriendMessages.ServerGetFriendsResult:
                    getFriendsSuccess = (bool)data.ReadBoolean();
                    ErrorData.IsError = !getFriendsSuccess;
                    ErrorData.StatusCode = (byte)(getFriendsSuccess ? (byte)StatusCode.Ok : (byte)StatusCode.InvalidClientCommand);
                    // Cleared first so that a failed reply leaves friends null rather than keeping
                    // an older list.
                    friends = null;
                    if (getFriendsSuccess)
                    {
                        friends = new List<Friend>();
                        // The count is read as a 32-bit value ahead of the entries; a count of 0
                        // gives an empty list, not null.
                        int size = data.ReadInt32();
                        for (int i = 0; i < size; i++)
                        {
                            Friend friend = new Friend();
                            friend.ReadFromStream(data);
                            friends.Add(friend);
                        }
                    }
                    GetFriendsResultAvailable = true;
                    break;
                case FriendMessages.ServerWriteMessageResult:
                    writeMessageSuccess = (bool)data.ReadBoolean();
                    ErrorData.IsError = !writeMessageSuccess;
                    ErrorData.StatusCode = (writeMessageSuccess ? (byte)StatusCode.Ok : (byte)StatusCode.InvalidClientCommand);
                    MessageWrittenResultAvailable = true;
                    break;
                case FriendMessages.ServerGetMessagesResult:
                    getMessagesSuccess = (bool)data.ReadBoolean();
                    ErrorData.IsError = !getMessagesSuccess;
                    ErrorData.StatusCode = (getMessagesSuccess ? (byte)StatusCode.Ok : (byte)StatusCode.InvalidClientCommand);
                    // Cleared first so that a failed reply yields null rather than an older
                    // message list.
                    messages = null;
                    if (getMessagesSuccess)
                    {
                        messages = new List<FriendMessage>();
                        int size = data.ReadInt32();
                        for (int i = 0; i < size; i++)
                        {
                            FriendMessage message = new FriendMessage();
                            message.ReadFromStream(data);
                            messages.Add(message);
                        }
                    }
                    GetMessagesResultAvailable = true;
                    break;
                case FriendMessages.ServerUpdateUserInfoResult:
                    updateUserInfoSuccess = (bool)data.ReadBoolean();
                    ErrorData.IsError = !updateUserInfoSuccess;
                    // As with authentication, the status code comes from the server.
                    ErrorData.StatusCode = (byte)data.ReadByte();
                    UserInfoUpdatedResultAvailable = true;
                    break;
                default:
                    // Unknown types are only logged; the rest of their payload is left unread.
                    Log.Warning("Invalid Message received: " + messageType);
                    break;
            }
        }

        /// <summary>
        /// Clears the flag so a second call returns false until a new reply comes in. False
        /// therefore means either a failure or no result yet; check AuthenticationResultAvailable
        /// to tell them apart.
        /// </summary>
        public bool GetAuthenticationResult()
        {
            if (AuthenticationResultAvailable)
            {
                AuthenticationResultAvailable = false;
                return authenticationSuccess;
            }

            return false;
        }

        public bool GetAddFriendResult()
        {
            if (FriendAddedResultAvailable)
            {
                FriendAddedResultAvailable = false;
                return friendAddSuccess;
            }

            return false;
        }

        public bool GetRemoveFriendResult()
        {
            if (FriendRemovedResultAvailable)
            {
                FriendRemovedResultAvailable = false;
                return friendRemoveSuccess;
            }

            return false;
        }

        /// <summary>
        /// Returns null both when there is no result yet and when the server reported failure.
        /// </summary>
        public List<Friend> GetFriendsResult()
        {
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
        /// Returns null both when there is no result yet and when the server reported failure.
        /// </summary>
        public List<FriendMessage> GetMessagesResult()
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

        // --------- Commands ---------
        public void SendAddFriend(long friendUserId)
        {
            // Records the command first, so an error raised by this send is tied to it.
            ErrorData.Command = (byte)FriendMessages.ClientAddFriend;
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(friendUserId);
                // Flushes the writer so every byte is in the stream before Send reads it.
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
                // A null name makes BinaryWriter.Write throw before anything is sent.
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
            // No payload; the server replies with ServerGetFriendsResult.
            Send((byte)FriendMessages.ClientGetFriends);
        }

        public void SendWriteMessage(FriendMessage message)
        {
            ErrorData.Command = (byte)FriendMessages.ClientWriteMessage;
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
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

        /// <summary>
        /// Payload is the name followed by the picture data, matching ClientUpdateUserInfo in
        /// FriendMessages.
        /// </summary>
        public void SendUpdateUserInfo(string name, ProfilePictureData pictureData)
        {
            ErrorData.Command = (byte)FriendMessages.ClientUpdateUserInfo;
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(name);
                pictureData.WriteToStream(writer);
                writer.Flush();
                Send((byte)FriendMessages.ClientUpdateUserInfo, stream);
            }
        }
    }
}
