/*
 * Unity component that starts a Lidgren server on Start, polls its incoming messages once per
 * frame, and shuts it down on OnDestroy. Status changes raise the Connected or Disconnected
 * events, which StartServer wires to handlers that only log, while data messages are ignored. A
 * separate background thread loops while running is true, calling UpdateTick on every connection
 * tagged with a StreamingClient. The running flag is volatile so that loop sees OnDestroy clearing
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Threading;
using System;
using FileStreamServer;
using Lidgren.Network;

public class ServerTestCase : LidgrenPeer
{

	public int ListenPort = 14242;

	public string AppIdentifier = "SimpleTest";

	private NetServer server;

	private Thread handleThread;

	private volatile bool running;

	private object serverLogLock = new object();

	private Dictionary<int, Action<NetIncomingMessage>> actionDic = new Dictionary<int, Action<NetIncomingMessage>>();



    protected event Action<NetConnection> Connected;
    protected event Action<NetConnection> Disconnected;

	public void StartServer()
	{
		DebugLogger.GetInstance().Log("server Start");
		NetPeerConfiguration config = new NetPeerConfiguration(AppIdentifier);
		config.Port = ListenPort;

		server = new NetServer(config);
		server.Start();
		DebugLogger.GetInstance().Log("server Start done");
        Connected += onConnected;
        Disconnected += onDisconnected;

        //create the handle thread
        running = true;
        // Only the first call creates the thread; running is set before this so the loop does not
        // exit on entry.
        if (handleThread == null)
        {
            handleThread = new Thread(RunThread);
            handleThread.Start();
        }
    }


	public void ProcessMessages()
	{
		// Blocks up to 30 milliseconds waiting for a message, so an idle server can hold up each
		// Update call by that long.
		NetIncomingMessage im = server.WaitMessage(30);
		if (im == null)
			return;
		switch (im.MessageType)
		{
			case NetIncomingMessageType.VerboseDebugMessage:
            case NetIncomingMessageType.DebugMessage:
            case NetIncomingMessageType.WarningMessage:
            case NetIncomingMessageType.ErrorMessage:

                DebugLogger.GetInstance().Log("server: the message is " + im.MessageType.ToString());
                    break;
			case NetIncomingMessageType.StatusChanged:
                NetConnectionStatus status = im.SenderConnection.Status;
                switch (status)
                {
                    case NetConnectionStatus.Connected:
                        {
                            if (Connected != null)
                                Connected(im.SenderConnection);
                            }
                        break;
                    case NetConnectionStatus.Disconnected:
                        if (Disconnected != null)
                            Disconnected(im.SenderConnection);
                        break;
                }
                Debug.Log("Status on "+im.SenderConnection?.ToString()+" changed to "+im.SenderConnection.Status.ToString());
                break;
			case NetIncomingMessageType.Data:
				break;
		}

		// Returning the message to the pool lets Lidgren reuse its buffer, so im must not be used
		// after this call.
		server.Recycle(im);

	}

    /// <summary>
    /// Runs on its own thread until the component is destroyed, ticking each connection whose Tag
    /// is a StreamingClient.
    /// </summary>
    void RunThread()
    {
        while (running)
        {
            lock (serverLogLock)
            {
                foreach (NetConnection conn in server.Connections)
                {
                    StreamingClient sc = conn.Tag as StreamingClient;
                    if (sc != null)
                        sc.UpdateTick();
                }
                // Sleep(0) gives up the rest of the time slice to other threads between sweeps.
                Thread.Sleep(0);
            }
        }
    }

	void onConnected(NetConnection connection)
	{
		Debug.Log("Client connected");
		Debug.Log("Starting streaming to "+connection);
	}

    void onDisconnected(NetConnection connection)
	{
		Debug.Log("Client disconnected");
	}


	// Use this for initialization
	void Start () {
		StartServer();
	}
	
	// Update is called once per frame
	void Update () {
		ProcessMessages();
	}

	void OnDestroy()
	{
		// Clearing running first lets the tick loop end after its current sweep, before the server
		// shuts down.
		running = false;
		if (server != null) server.Shutdown("server stopped");
	}
}
