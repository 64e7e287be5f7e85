using System.Collections.Generic;
using UnityEngine;

using System.Threading;
using System;
using FileStreamServer;

public class ServerTestCase : LidgrenPeer
{

	public int ListenPort = 14242;

	public string AppIdentifier = "SimpleTest";

	private PeerServer server;

	private Thread handleThread;

	private volatile bool running;

	private object serverLogLock = new object();

	private Dictionary<int, Action<IncomingMessage>> actionDic = new Dictionary<int, Action<IncomingMessage>>();



    protected event Action<PeerConnection> Connected;
    protected event Action<PeerConnection> Disconnected;

	/// <summary>
	/// Handlers are attached on every call, but the tick thread is created only once.
	/// </summary>
	public void StartServer()
	{
		DebugLogger.GetInstance().Log("server Start");
		PeerConfig config = new PeerConfig(AppIdentifier);
		config.Port = ListenPort;

		server = new PeerServer(config);
		server.Start();
		DebugLogger.GetInstance().Log("server Start done");
        Connected += onConnected;
        Disconnected += onDisconnected;

        //create the handle thread
        running = true;
        if (handleThread == null)
        {
            handleThread = new Thread(RunThread);
            handleThread.Start();
        }
    }


	/// <summary>
	/// Handles at most one message per call, and every message that is read is passed to Recycle.
	/// </summary>
	public void ProcessMessages()
	{
		IncomingMessage im = server.ReadMessage(30);
		if (im == null)
			return;
		switch (im.MessageType)
		{
			case MessageKind.VerboseDebugMessage:
            case MessageKind.DebugMessage:
            case MessageKind.WarningMessage:
            case MessageKind.ErrorMessage:

                DebugLogger.GetInstance().Log("server: the message is " + im.MessageType.ToString());
                    break;
			case MessageKind.StatusChanged:
                ConnectionState2 status = im.SenderConnection.Status;
                // Only Connected and Disconnected raise events; other states are just logged
                // below.
                switch (status)
                {
                    case ConnectionState2.Connected:
                        {
                            // The event is null when nothing has subscribed.
                            if (Connected != null)
                                Connected(im.SenderConnection);
                            }
                        break;
                    case ConnectionState2.Disconnected:
                        if (Disconnected != null)
                            Disconnected(im.SenderConnection);
                        break;
                }
                Debug.Log("Status on "+im.SenderConnection?.ToString()+" changed to "+im.SenderConnection.Status.ToString());
                break;
			case MessageKind.Data:
				break;
		}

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
            // The lock is held for the whole pass over the connections.
            lock (serverLogLock)
            {
                foreach (PeerConnection conn in server.Connections)
                {
                    StreamingClient sc = conn.Tag as StreamingClient;
                    if (sc != null)
                        sc.UpdateTick();
                }
                // Yields the rest of the time slice so the busy loop lets other threads run.
                Thread.Sleep(0);
            }
        }
    }

	void onConnected(PeerConnection connection)
	{
		Debug.Log("Client connected");
		Debug.Log("Starting streaming to "+connection);
	}

    void onDisconnected(PeerConnection connection)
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
		running = false;
		if (server != null) server.Shutdown();
	}
}
