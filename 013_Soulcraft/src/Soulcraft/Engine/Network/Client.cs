namespace Soulcraft.Engine.Network;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Connects on a background thread, retrying until it succeeds. Messages sent before then are
/// queued and sent afterwards.
/// </summary>
public class Client
            : IDisposable
{
    private ClientData serverConnection;
    private Thread connectionThread;

    public string ServerAddress { get; private set; }

    public int ServerPort { get; private set; }

    public ClientData Connection { get { return this.serverConnection; } }

    private List<byte> remToSendMessageType = new List<byte>();
    private List<byte[]> remToSendMessageData = new List<byte[]>();

    public Client(string setServerAddress, int setServerPort, string setOurClientUsername, byte setMaxMessageTypes)
    {
        this.ServerAddress = setServerAddress;
        this.ServerPort = setServerPort;

        this.serverConnection = this.CreateClientData(setOurClientUsername, setMaxMessageTypes);

        // Connecting starts inside the constructor, before any derived constructor body runs.
        this.ConnectSocketAndStartReceivingMessages(this.ServerAddress, this.ServerPort, setOurClientUsername);
    }

    protected virtual ClientData CreateClientData(string setOurClientUsername, byte setMaxMessageTypes)
    {
        return new ClientData(null, setOurClientUsername, setMaxMessageTypes);
    }

    public virtual void ConnectSocketAndStartReceivingMessages(string serverAddress, int serverPort, string sendOurUsername)
    {
        this.connectionThread = ThreadHelper.Start(() =>
        {
            try
            {
                // Each failed attempt waits 10 seconds. The loop stops if Dispose has cleared the
                // connection in the meantime.
                while (this.serverConnection.Socket == null || !this.serverConnection.Socket.Connected)
                {
                    this.serverConnection.Socket = SocketHelper.ConnectTcpSocket(serverAddress, serverPort);
                    if (this.serverConnection.Socket == null || !this.serverConnection.Socket.Connected)
                    {
                        Thread.Sleep(10000);
                        if (this.serverConnection == null)
                        {
                            return;
                        }
                    };
                }
                // From here SendBytes sends directly instead of queuing.
                this.connectionThread = null;

                // The connect message goes out before the queued messages, so the server sees the
                // username first.
                this.serverConnection.StartReceivingMessagesAndSendConnectMessage(sendOurUsername);
                for (int i = 0; i < this.remToSendMessageType.Count; i++)
                {
                    SocketHelper.SendMessageBytes(this.serverConnection.Socket, this.remToSendMessageType[i], this.remToSendMessageData[i]);
                }
                this.remToSendMessageType.Clear();
                this.remToSendMessageData.Clear();
            }
            catch (ThreadAbortException)
            {
                //Just stop the thread, a new one will be called at the next recreation, if needed.
            }

        });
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
            this.connectionThread.Abort();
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
        this.SendBytes((byte)BasicMessageTypes.Text, StringHelper.StringToBytes(textMessage));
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

    #endregion Sending methods

    public override string ToString()
    {
        return "Client ServerAddress=" + this.ServerAddress + ", ServerPort=" + this.ServerPort +
            ", serverConnection=" + this.serverConnection?.ToString();
    }

    public static Object ConnectionSetLock = new Object();
}
