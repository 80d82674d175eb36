/*
 * Holds one end of a socket connection: the socket, the username, optional authentication data and
 * the handlers for incoming messages. StartReceivingMessagesAndSendConnectMessage registers the
 * receive buffer with SocketHelper and then sends a Connect message. Messages handed to
 * OnMessageReceived go to OnConnected when they are Connect messages and to the MessageReceived
 * delegate otherwise. OnConnected reads the same fields the connect message writes, using
 * CreateAuthenticationData to pick the data type. Dispose shuts the socket down and finishes the
 * disconnect asynchronously in DisconnectCallback.
 */
namespace Delta.Utilities.Helpers.Networking;
using Delta.Utilities.Helpers;
using System;
using System.IO;
using System.Net.Sockets;

public class ClientData : IDisposable
{
    public ClientData(Socket setClientSocket, string setOurClientUsername, byte setMaxNumOfMessageTypes)
    {
        this.Socket = setClientSocket;
        this.Username = setOurClientUsername;
        this.maxNumOfMessageTypes = setMaxNumOfMessageTypes;
    }

    /// <summary>
    /// The username is the data's ToString, which each kind of authentication data overrides.
    /// </summary>
    public ClientData(Socket setClientSocket, BaseAuthenticationData setAuthenticationData, byte setMaxNumOfMessageTypes)
        : this(setClientSocket, setAuthenticationData != null ? setAuthenticationData.ToString() : "", setMaxNumOfMessageTypes)
    {
        // Set after the chained constructor runs, so null data gives an empty username, leaves
        // this property null and makes the connect message carry only the username.
        this.AuthenticationData = setAuthenticationData;
    }

    /// <summary>
    /// On a client the data it authenticates with; on a server the data read from the client's
    /// connect message.
    /// </summary>
    public BaseAuthenticationData AuthenticationData { get; protected set; }

    public string Username { get; protected set; }

    public Socket Socket { get; internal set; }

    public long ConnectionTime { get; internal set; }

    /// <summary>
    /// The number of values in BasicMessageTypes, cast to a byte.
    /// </summary>
    public static readonly byte NumberOfBasicMessageTypes =
        (byte)EnumHelper.GetCount<BasicMessageTypes>();

    public delegate void ConnectedDelegate(ClientData client);

    public delegate void MessageReceivedDelegate(ClientData client, byte messageType, BinaryReader data);

    public MessageReceivedDelegate MessageReceived;
    public ConnectedDelegate OnPostConnected;

    internal byte maxNumOfMessageTypes;
    internal int protocolVersion;
    internal byte authenticationMode;
    //to fix network problem
    internal byte[] rememberLastData;


    #region NetworkConnection - commucation

    /// <summary>
    /// Fixed 11520-byte buffer handed to SetupReceiveCallback for every receive on this connection.
    /// </summary>
    internal byte[] clientBufferData = new byte[11520];

    #region connection

    private void DisconnectCallback(IAsyncResult ar)
    {
        try
        {
            // Uses the socket passed as state to BeginDisconnect rather than this.Socket, which
            // Dispose sets to null right after starting the disconnect.
            var mySocket = (Socket)ar.AsyncState;
            mySocket.EndDisconnect(ar);
            mySocket.Close();
        }
        catch (Exception ex)
        {
            Log.Warning("Failed to disconnect in callback " + this + ": " + ex, false);
        }
    }

    public virtual void StartReceivingMessagesAndSendConnectMessage(string sendOurUsername)
    {
        // Receiving is set up before the Connect message is sent.
        SocketHelper.SetupReceiveCallback(this.Socket, this.clientBufferData, SocketHelper.OnReceivedDataAsyncCallback, this);
        // With authentication data the username is followed by the protocol version, the
        // authentication mode and the data itself.
        using (MemoryStream stream = new MemoryStream())
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // Field order is the wire format that OnConnected reads back: string username, then
            // Int32 version, one mode byte and the authentication data.
            writer.Write(sendOurUsername);
            if (this.AuthenticationData != null)
            {
                writer.Write(this.protocolVersion);
                writer.Write(this.authenticationMode);
                if (this.AuthenticationData.NeedNonce)
                {
                    // A fresh nonce is drawn for each connect message, before Save writes the
                    // data.
                    this.AuthenticationData.Nonce = RandomHelper.RandomLong();
                }
                this.AuthenticationData.Save(writer);
            }
            writer.Flush();
            SocketHelper.SendMessageBytes(this.Socket, (byte)BasicMessageTypes.Connect, stream.ToArray());
        }
    }

    /// <summary>
    /// Creates the data for an authentication mode read from a connect message. Anonymous and
    /// UsernameOnly carry nothing beyond the username; other modes give null here and are
    /// created by subclasses.
    /// </summary>
    public virtual BaseAuthenticationData CreateAuthenticationData(byte authenticationMode)
    {
        // For any other mode this returns null, and OnConnected then leaves the rest of the
        // payload unread.
        if (authenticationMode == (byte)BaseAuthenticationMode.Anonymous ||
            authenticationMode == (byte)BaseAuthenticationMode.UsernameOnly)
        {
            return new BaseAuthenticationData();
        }
        return null;
    }

    public virtual void Dispose()
    {
        if (this.Socket != null && this.Socket.Connected)
        {
            try
            {
                this.Socket.Shutdown(SocketShutdown.Both);
                // Passing false means the socket is not reused; DisconnectCallback ends the
                // disconnect and closes it.
                this.Socket.BeginDisconnect(false, this.DisconnectCallback, this.Socket);
            }
            catch (Exception ex)
            {
                Log.Warning("Failed to shutdown " + this + ": " + ex, false);
            }
        }
        // Cleared whether or not the shutdown succeeded, so a second Dispose skips the socket
        // calls.
        this.Socket = null;
    }

    #endregion connection

    #region Events to other code

    public override string ToString()
    {
        return "ClientInfo " + this.Username + " (" + SocketHelper.WriteClientInfo(this.Socket) + ")";
    }

    #region internal events handlers

    protected virtual void OnConnected(BinaryReader data)
    {
        this.Username = data.ReadString();
        // Bytes after the username mark a connect message with authentication; a username-only
        // message stops here.
        if (data.BaseStream.Position < data.BaseStream.Length)
        {
            this.protocolVersion = data.ReadInt32();
            this.authenticationMode = data.ReadByte();
            this.AuthenticationData = this.CreateAuthenticationData(this.authenticationMode);
            if (this.AuthenticationData != null)
            {
                this.AuthenticationData.Load(data);
            }
        }
        if (this.OnPostConnected != null)
        {
            // Runs only after the username and any authentication fields are filled in.
            this.OnPostConnected(this);
        }
    }

    protected internal virtual void OnMessageReceived(byte messageType, BinaryReader data)
    {
        // Connect messages never reach MessageReceived; they only update this object's fields.
        if (messageType == (byte)BasicMessageTypes.Connect)
        {
            this.OnConnected(data);
        }
        else if (this.MessageReceived != null)
        {
            this.MessageReceived(this, messageType, data);
        }
        else
        {
            Log.Warning("No MessageReceived event is attached, cannot handle this message: " + messageType + ", data length=" + data.BaseStream.Length, false);
        }
    }

    protected internal virtual void OnPreCheckMessage(byte messageType, float percentageComplete)
    {
    }

    #endregion internal events handlers

    #endregion Events to other code
}
#endregion
