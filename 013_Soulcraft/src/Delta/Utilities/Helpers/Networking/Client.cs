namespace Delta.Utilities.Helpers.Networking;
using Delta.Utilities.Authentication;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Connects on a background thread, retrying until it succeeds or its timeout has passed.
/// Messages sent before then are queued and sent afterwards.
/// </summary>
public class Client
            : IDisposable
{
    private ClientData serverConnection;
    private Thread connectionThread;
    private int timeoutMs;

    /// <summary>
    /// When set, every client connects to this address instead of the one its server names, for
    /// example 127.0.0.1 for servers that run on this machine. The ports stay the servers' own.
    /// </summary>
    public static string ServerAddressOverride { get; set; }

    public string ServerAddress { get; private set; }

    public int ServerPort { get; private set; }

    public ClientData Connection { get { return this.serverConnection; } }

    /// <summary>
    /// Outcome of the last command; StatusCode holds a Delta.Utilities.Authentication.StatusCode.
    /// </summary>
    public NetworkErrorData ErrorData { get; private set; } = new NetworkErrorData();

    private List<byte> remToSendMessageType = new List<byte>();
    private List<byte[]> remToSendMessageData = new List<byte[]>();

    public Client(string setServerAddress, int setServerPort, string setOurClientUsername, byte setMaxMessageTypes)
    {
        this.ServerAddress = ServerAddressOverride ?? setServerAddress;
        this.ServerPort = setServerPort;

        this.serverConnection = this.CreateClientData(setOurClientUsername, setMaxMessageTypes);

        // Connecting starts inside the constructor, before any derived constructor body runs.
        this.ConnectSocketAndStartReceivingMessages(this.ServerAddress, this.ServerPort, setOurClientUsername);
    }

    /// <summary>
    /// Connects with authentication: the connect message carries the protocol version, the
    /// authentication mode and the data. Connecting gives up once timeoutMs have passed (0 never).
    /// </summary>
    public Client(string setServerAddress, int setServerPort, int setProtocolVersion, byte setAuthenticationMode,
        BaseAuthenticationData setAuthenticationData, byte setMaxMessageTypes, int setTimeoutMs)
    {
        this.ServerAddress = ServerAddressOverride ?? setServerAddress;
        this.ServerPort = setServerPort;
        this.timeoutMs = setTimeoutMs;

        this.serverConnection = new ClientData(null, setAuthenticationData, setMaxMessageTypes);
        this.serverConnection.protocolVersion = setProtocolVersion;
        this.serverConnection.authenticationMode = setAuthenticationMode;

        this.ConnectSocketAndStartReceivingMessages(this.ServerAddress, this.ServerPort, this.serverConnection.Username);
    }

    protected virtual ClientData CreateClientData(string setOurClientUsername, byte setMaxMessageTypes)
    {
        return new ClientData(null, setOurClientUsername, setMaxMessageTypes);
    }

    public virtual void ConnectSocketAndStartReceivingMessages(string serverAddress, int serverPort, string sendOurUsername)
    {
        // Dispose may clear the field on another thread, so the loop works on this reference.
        ClientData connection = this.serverConnection;
        DateTime connectStartTime = DateTime.UtcNow;
        // The lock makes the thread wait until connectionThread is set, and keeps SendBytes from
        // queuing while the queue is sent.
        lock (this.remToSendMessageType)
        {
            this.connectionThread = ThreadHelper.Start(() =>
            {
                try
                {
                    // Each failed attempt waits 10 seconds, or what is left of timeoutMs. The loop
                    // stops if Dispose has cleared the connection in the meantime.
                    while (connection.Socket == null || !connection.Socket.Connected)
                    {
                        connection.Socket = SocketHelper.ConnectTcpSocket(serverAddress, serverPort);
                        if (connection.Socket == null || !connection.Socket.Connected)
                        {
                            int waitMs = 10000;
                            if (this.timeoutMs > 0)
                            {
                                waitMs = Math.Min(waitMs, this.timeoutMs - (int)(DateTime.UtcNow - connectStartTime).TotalMilliseconds);
                                if (waitMs <= 0)
                                {
                                    this.ErrorData.IsError = true;
                                    this.ErrorData.StatusCode = (byte)StatusCode.OperationTimeout;
                                    Log.Warning("Unable to connect to " + serverAddress + ":" + serverPort + " within " + this.timeoutMs + "ms", false);
                                    return;
                                }
                            }
                            Thread.Sleep(waitMs);
                            if (this.serverConnection == null)
                            {
                                return;
                            }
                        };
                    }
                    if (this.serverConnection == null)
                    {
                        connection.Dispose();
                        return;
                    }
                    lock (this.remToSendMessageType)
                    {
                        // From here SendBytes sends directly instead of queuing.
                        this.connectionThread = null;

                        // The connect message goes out before the queued messages, so the server sees the
                        // username first.
                        connection.StartReceivingMessagesAndSendConnectMessage(sendOurUsername);
                        for (int i = 0; i < this.remToSendMessageType.Count; i++)
                        {
                            SocketHelper.SendMessageBytes(connection.Socket, this.remToSendMessageType[i], this.remToSendMessageData[i]);
                        }
                        this.remToSendMessageType.Clear();
                        this.remToSendMessageData.Clear();
                    }
                }
                catch (ThreadInterruptedException)
                {
                    //Just stop the thread, a new one will be called at the next recreation, if needed.
                }

            });
        }
    }
    #region IDisposable members

    ~Client()
    {
        this.Dispose();
    }

    public void Dispose()
    {
        if (this.connectionThread != null)
        {
            this.connectionThread.Interrupt();
            this.connectionThread = null;
        }

        if (this.serverConnection != null)
        {
            this.serverConnection.Dispose();
            // The field is cleared under ConnectionSetLock, so code holding that lock sees either
            // the full connection or null.
            lock (Client.ConnectionSetLock)
            {
                this.serverConnection = null;
            }
        }
    }

    #endregion IDisposable members

    #region Sending methods

    public void SendText(string textMessage)
    {
        this.SendBytes((byte)BasicMessageTypes.TextMessage, StringHelper.StringToBytes(textMessage));
    }

    public void Send(byte messageType)
    {
        this.SendBytes(messageType, null);
    }

    public void Send(byte messageType, MemoryStream data)
    {
        this.SendBytes(messageType, data != null ? data.ToArray() : null);
    }

    public void SendBytes(byte messageType, byte[] data)
    {
        // Types and payloads are queued in two lists that must stay the same length; index i of
        // each is one message.
        lock (this.remToSendMessageType)
        {
            if (this.connectionThread != null)
            {
                this.remToSendMessageType.Add(messageType);
                this.remToSendMessageData.Add(data);
            }
            else if (this.serverConnection != null)
            {
                SocketHelper.SendMessageBytes(this.serverConnection.Socket, messageType, data);
            }
            else
            {
                Log.Warning("Unable to send message " + messageType + " because client is not longer connected (Dispose was called)!", false);
            }
        }
    }

    #endregion Sending methods

    public override string ToString()
    {
        return "Client ServerAddress=" + this.ServerAddress + ", ServerPort=" + this.ServerPort +
            ", serverConnection=" + this.serverConnection?.ToString();
    }

    public static Object ConnectionSetLock = new Object();
}
