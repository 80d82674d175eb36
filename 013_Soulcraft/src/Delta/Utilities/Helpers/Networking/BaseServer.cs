using System;
using System.Collections.Generic;
using System.Linq;

namespace Delta.Utilities.Helpers.Networking;

using System.IO;
using System.Net.Sockets;
using Delta.Utilities.Helpers;
using System.Threading;

/// <summary>
/// One thread accepts clients and another sweeps out dropped ones every 5 seconds. Subclasses
/// handle the messages.
/// </summary>
public abstract class BaseServer
    : IDisposable
{
    /// <summary>
    /// In milliseconds. 0 turns it off; otherwise a client connected longer than this is removed by
    /// the next sweep.
    /// </summary>
    public long LingerTime { get; set; }

    /// <summary>
    /// Total number of different message types.
    /// </summary>
    protected readonly byte numOfMessageTypes;

    /// <summary>
    /// Creates the server and starts listening for clients on the given port.
    /// </summary>
    /// <param name="port">Port to listen to.</param>
    /// <param name="setNumberOfMessageTypes">Total number of different message types.</param>
    public BaseServer(int port, byte setNumberOfMessageTypes)
    {
        LingerTime = 0;
        numOfMessageTypes = setNumberOfMessageTypes;

        timer = new StopwatchTimeSource();

        try
        {
            listener = new TcpListener(System.Net.IPAddress.Any, port);
            listener.Start();
            // Listening starts inside this constructor, so CreateClientData, OnClientConnected and
            // OnMessageReceived overrides can run before a derived constructor has finished.
            tcpServerThread = ThreadHelper.Start("BaseServer", ListenForClients);
            clientDisconnectThread = ThreadHelper.Start(HandleClientDisconnects);
        }
        catch(Exception e)
        {
            // On failure only a warning is logged. No threads run, and Dispose still works because
            // it checks for null.
            Log.Warning("Failed to initialize the TcpListener on port '" + port + "' for the following reason. Server is not started:" + e, false);
        }
    }

    ~BaseServer()
    {
        this.Dispose();
    }

    public virtual void Dispose()
    {
        // The flag is set first so both loops stop once their current wait returns.
        this.ShutdownServer = true;
        if (this.listener != null)
        {
            this.listener.Stop();
            this.listener = null;
        }
        for (int i = 0; i < this.clients.Count; i++)
        {
            if (this.clients[i] != null)
            {
                this.clients[i].Dispose();
                this.clients[i] = null;
            }
        }

        this.clients.Clear();

        // Both threads end by themselves: the stopped listener ends the accept loop and the sweep
        // ends after its current wait.
        this.clientDisconnectThread = null;
        this.tcpServerThread = null;
    }

    protected virtual ClientData CreateClientData(Socket clientSocket)
    {
        // The server side starts with an empty username. It is filled in when the client's
        // Connected message arrives.
        return new ClientData(clientSocket, "", this.numOfMessageTypes);
    }

    /// <summary>
    /// Wait for client connection and a seperate thread is created for each clients.
    /// This thread handles subscribing to events and sending Username to client.
    /// </summary>
    private void ListenForClients()
    {
        do
        {
            try
            {
                // This blocks. Stopping the listener makes it throw a SocketException, which is
                // swallowed, and the loop then checks ShutdownServer.
                Socket clientSocket = this.listener.AcceptSocket();

                ClientData info = this.CreateClientData(clientSocket);

                lock (this.listAccessLock)
                {
                    // The timer is also used by the sweep thread, so it is read under the same
                    // lock.
                    timer.Update();
                    info.ConnectionTime = timer.ElapsedMilliseconds;
                    this.clients.Add(info);
                }

                // The handler is attached before receiving starts, so no message can arrive
                // without a handler.
                info.MessageReceived += new ClientData.MessageReceivedDelegate(this.OnMessageReceived);
                this.OnClientConnected(info);
                // The connect message carries the username held so far, which is empty unless a
                // CreateClientData override sets one.
                info.StartReceivingMessagesAndSendConnectMessage(info.Username);
            }
            catch (SocketException)
            {
                //this happens when we destroy socket because of lack of connection!
            }
            catch
            {
            }

        }
        while (!this.ShutdownServer);
    }

    private void HandleClientDisconnects()
    {
        do
        {
            lock (this.listAccessLock)
            {
                timer.Update();
                var clientCount = this.clients.Count;
                for (int i = 0; i < clientCount; i++)
                {

                    var client = this.clients[i];
                    try
                    {
                        // With LingerTime 60000 and a connection at 1000 ms, the client goes once
                        // elapsed time passes 61000 ms. The 5-second sweep can add up to 5 seconds
                        // more.
                        bool lingerConnected = (LingerTime > 0) && (timer.ElapsedMilliseconds - client.ConnectionTime > LingerTime);
                        if (lingerConnected)
                        {
                            Log.Info("Removed lingering client!");
                        }
                        if (client.Socket == null || !client.Socket.Connected || lingerConnected)
                        {
                            this.OnClientDisconnected(client);
                            client.Dispose();
                            // Both the count and the index step back, so the element moved into
                            // slot i is still checked.
                            this.clients.Remove(client);
                            clientCount--;
                            i--;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            // Dropped clients are noticed up to 5 seconds late.
            if (!this.ShutdownServer) System.Threading.Thread.Sleep(5000);
        } while (!this.ShutdownServer);
    }

    /// <summary>
    /// When a client connected to the server.
    /// </summary>
    /// <param name="client">Information of client who connected to the server.</param>
    protected virtual void OnClientConnected(ClientData client)
    {
    }

    /// <summary>
    /// When a client disconnected from the server.
    /// </summary>
    /// <param name="client">Information of client who left from the server.</param>
    protected virtual void OnClientDisconnected(ClientData client)
    {
    }

    protected abstract void OnMessageReceived(ClientData client, byte messageType, BinaryReader data);

    #region Sending methods

    public void SendText(ClientData info, byte messageType, string textMessage)
    {
        this.SendBytes(info, messageType, StringHelper.StringToBytes(textMessage));
    }

    public void Send(ClientData info, byte messageType)
    {
        this.SendBytes(info, messageType, null);
    }

    public void Send(ClientData info, byte messageType, MemoryStream data)
    {
        this.SendBytes(info, messageType, data != null ? data.ToArray() : null);
    }

    /// <summary>
    /// Send memory buffer.
    /// </summary>
    /// <param name="data">Data to send.</param>
    public void SendBytes(ClientData info, byte messageType, byte[] data)
    {
        SocketHelper.SendMessageBytes(info.Socket, messageType, data);
    }

    /// <summary>
    /// Send text to all clients.
    /// </summary>
    /// <param name="textMessage">Text to send.</param>
    public void SendTextToAllClients(string textMessage) {
        lock (this.listAccessLock) {
            foreach (var client in this.clients) {
                SocketHelper.SendMessageBytes(client.Socket, 1, StringHelper.StringToBytes(textMessage));
            }
        }
    }
    #endregion Sending methods

    private object listAccessLock = new object();
    private List<ClientData> clients = new List<ClientData>();

    private TcpListener listener;
    protected bool ShutdownServer;
    private Thread tcpServerThread;
    private Thread clientDisconnectThread;
    private StopwatchTimeSource timer;
}
