/*
 * Serves a player's content files on the loopback address and reports progress back onto that
 * player's PlayerInfo. Two threads share the work: Update, on the main thread, drains incoming
 * messages, attaches a StreamingClient to the first connection that arrives while files are
 * pending, and copies its progress. A background thread meanwhile calls UpdateTick on every
 * unfinished client. OnFileDownReady must come before the player connects, because it fills files
 * and player; OnFileDownEnd clears them again.
 */
using System.IO;
using System.Threading;
using FileStreamServer;
using Lidgren.Network;
using UnityEngine;

// Streams a player's content files over a Lidgren.Network server (like ServerTestCase). When the player answers
// C2S_FileDownReady it gets S2C_FileDownStart|port, connects, and one StreamingClient sends the files that
// UIMediaPlayerControl listed for it; C2S_FileDownEnd ends the transfer.
public class FileStreamingServer : LidgrenPeer
{
    public static FileStreamingServer Instance;
    public TransferState seedstatus = TransferState.Waiting;
    /// <summary>
    /// Sent to the player as text in S2C_FileDownStart, so it is the port the player connects to.
    /// </summary>
    public int port = 14243;

    NetServer server;
    /// <summary>
    /// Volatile, so the background loop sees the stop set by OnDestroy.
    /// </summary>
    volatile bool running;
    PlayerInfo player;
    string[] files;
    long totalBytes;
    StreamingClient client;

    void Awake() { Instance = this; }

    void Start()
    {
        NetPeerConfiguration config = new NetPeerConfiguration("FileStreamingServer");
        config.Port = port;
        config.LocalAddress = System.Net.IPAddress.Loopback;
        server = new NetServer(config);
        server.Start();
        running = true;
        // A background thread, so it does not keep the process alive on exit.
        new Thread(RunThread) { IsBackground = true }.Start();
        Debug.Log("[FileStreamingServer] listening on 127.0.0.1:" + port);
    }

    // ticks each connection's StreamingClient
    void RunThread()
    {
        while (running)
        {
            bool busy = false;
            foreach (NetConnection conn in server.Connections)
            {
                StreamingClient sc = conn.Tag as StreamingClient;
                if (sc != null && !sc.Done) { sc.UpdateTick(); busy = true; }
            }
            // Sleeps 1 ms only when no client had work, so an active transfer is ticked without
            // pause.
            if (!busy) Thread.Sleep(1);
        }
    }

    void Update()
    {
        NetIncomingMessage im;
        while ((im = server.ReadMessage()) != null)
        {
            // Only one connection gets a client, and only once files has been set, because client
            // must still be null.
            if (im.MessageType == NetIncomingMessageType.StatusChanged && im.SenderConnection.Status == NetConnectionStatus.Connected && files != null && client == null)
            {
                Debug.Log("[FileStreamingServer] streaming " + files.Length + " files to " + im.SenderConnection);
                im.SenderConnection.Tag = client = new StreamingClient(im.SenderConnection, files);
            }
            server.Recycle(im);
        }
        if (client != null)
        {
            // FileIndex is 0-based and the result is capped at the file count; for example, 3
            // files with index 3 still reports 3.
            player.curfile = Mathf.Min(client.FileIndex + 1, files.Length);
            // Sent bytes divided by the total; with a total of zero, the progress reads as
            // complete.
            player.uplodProgress = totalBytes > 0 ? (float)client.SentBytes / totalBytes : 1f;
        }
    }

    public void OnPlayerFile_EvnetReset()
    {
        player = null;
        files = null;
        client = null;
        totalBytes = 0;
        seedstatus = TransferState.Waiting;
    }

    // ORTCPMultiServer calls these when a player answers C2S_FileDownReady / C2S_FileDownEnd.
    public void OnFileDownReady(int netId)
    {
        player = DataManager.Instance.OnGetMediaPlayerSendInfo(netId);
        string joined = UIMediaPlayerControl.Instance.GetSendFilesJoined(player.playerName);
        // An empty string gives no files; otherwise the names are split on '#'.
        files = joined == "" ? new string[0] : joined.Split('#');
        for (int i = 0; i < files.Length; i++)
        {
            files[i] = Path.Combine(MediaPlayerManager.Instance.ContentFolder(player.playerName), files[i]);
            // Sizes are summed into totalBytes, the denominator for the progress ratio in Update.
            totalBytes += new FileInfo(files[i]).Length;
        }
        player.filecount = files.Length;
        player.curfile = 0;
        player.uplodProgress = 0f;
        seedstatus = TransferState.Sending;
        // With nothing to send, the transfer ends at once and no start packet goes out.
        if (files.Length == 0) OnFileDownEnd(netId);
        else ORTCPMultiServer.Instance.Send(netId, PacketCommand.S2C_FileDownStart, port.ToString());
    }

    public void OnFileDownEnd(int netId)
    {
        Debug.Log("[FileStreamingServer] file send end netID:" + netId);
        // Marks the player as complete whatever was actually sent, then drops the file list and
        // the client.
        player.uplodProgress = 1f;
        player.curfile = player.filecount;
        files = null;
        client = null;
        seedstatus = TransferState.Stop;
        UIMediaPlayerControl.Instance.OnEventEndFileSend();
    }

    void OnDestroy()
    {
        running = false;
        if (server == null) return;
        server.Shutdown("server stopped");
        while (server.Status != NetPeerStatus.NotRunning) Thread.Sleep(1);   // the port is free again for the next start
    }
}
