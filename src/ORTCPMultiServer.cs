/*
 * Accepts player connections on the loopback port and gives each one a netId. Each connection's
 * text lines are read on their own thread and queued with that id. Update drains the queue on the
 * main thread, where OnMessage dispatches by command number. Registration fills
 * DataManager.listPlayerInfo and notifies the UI, file and play messages go to FileStreamingServer
 * and UIMediaPlayerControl, and a null line removes the client. The clients dictionary is shared
 * by the accept thread and the main thread, and every outgoing line passes through Send.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

// TCP server for the site's players and group pages. One text line a message: (int)PacketCommand|field|field...
// Sockets are read on background threads; the lines are handled on the main thread in Update.
public class ORTCPMultiServer : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; other components such as WolManger send to players through it.
    /// </summary>
    public static ORTCPMultiServer Instance;

    public int port = 14000;

    /// <summary>
    /// writer is only written under lock(c) in Send; group stays empty until a Regist message sets
    /// it.
    /// </summary>
    class Client { public TcpClient tcp; public StreamWriter writer; public string group = ""; }

    TcpListener listener;
    /// <summary>
    /// Raised with Interlocked on the accept thread, so the first client gets 1 and ids are not
    /// reused while the server runs.
    /// </summary>
    int lastNetId;
    /// <summary>
    /// Written by the accept thread and read or removed on the main thread, hence the lock around
    /// every use.
    /// </summary>
    readonly Dictionary<int, Client> clients = new Dictionary<int, Client>();
    /// <summary>
    /// Each client has a single reader thread, so its lines and its final null arrive in the order
    /// they were read.
    /// </summary>
    readonly ConcurrentQueue<KeyValuePair<int, string>> inbox = new ConcurrentQueue<KeyValuePair<int, string>>(); // null line = disconnect

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Bound to loopback, so only programs on this machine can connect.
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        // AcceptTcpClient blocks, so accepting runs on a background thread that does not keep the
        // process alive.
        new Thread(AcceptLoop) { IsBackground = true }.Start();
        Debug.Log("[ORTCPMultiServer] listening on 127.0.0.1:" + port);
    }

    void AcceptLoop()
    {
        try
        {
            while (true)
            {
                var c = new Client { tcp = listener.AcceptTcpClient() };
                // AutoFlush sends each WriteLine at once; no BOM and a bare "\n" keep each message
                // on exactly one line.
                c.writer = new StreamWriter(c.tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                // The id and dictionary entry exist before the read thread starts, so Send and
                // OnRegist can find the client for any line it queues.
                int id = Interlocked.Increment(ref lastNetId);
                lock (clients) clients[id] = c;
                new Thread(() => ReadLoop(id, c)) { IsBackground = true }.Start();
            }
        }
        catch (Exception) { } // listener stopped
    }

    void ReadLoop(int id, Client c)
    {
        try
        {
            // ReadLine returns null when the peer closes; an exception, for example from Close in
            // OnDestroy, also ends the loop.
            var reader = new StreamReader(c.tcp.GetStream(), Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null) inbox.Enqueue(new KeyValuePair<int, string>(id, line));
        }
        catch (Exception) { }
        // Reached after either exit, so exactly one null marker is queued per client, after all
        // its lines.
        c.tcp.Close();
        inbox.Enqueue(new KeyValuePair<int, string>(id, null));
    }

    void Update()
    {
        KeyValuePair<int, string> m;
        while (inbox.TryDequeue(out m))
        {
            if (m.Value == null) OnDisconnected(m.Key);
            else OnMessage(m.Key, m.Value);
        }
    }

    void OnMessage(int netId, string line)
    {
        var fields = line.Split('|');
        int cmd;
        // A first field that is not a number, or a number outside PacketCommand, drops the line;
        // an empty line gives fields[0] = "" and is dropped too.
        if (!int.TryParse(fields[0], out cmd) || !Enum.IsDefined(typeof(PacketCommand), cmd)) return;
        switch ((PacketCommand)cmd)
        {
            case PacketCommand.C2S_Regist:
                // Needs the command plus five fields, as in cmd|name|ip|isMobile|mac|group;
                // shorter lines are ignored.
                if (fields.Length >= 6) OnRegist(netId, fields[1], fields[2], fields[3], fields[4], fields[5]);
                break;
            case PacketCommand.C2S_FileDownReady:
                FileStreamingServer.Instance.OnFileDownReady(netId);
                break;
            case PacketCommand.C2S_FileDownEnd:
                FileStreamingServer.Instance.OnFileDownEnd(netId);
                break;
            case PacketCommand.C2S_PlayStatus:
            case PacketCommand.C2S_PlayReady:
            case PacketCommand.C2S_PlayEnd:
                // Only registered players count; the first field after the command is passed as
                // the result, and a bare command passes its enum name instead.
                var p = DataManager.Instance.listPlayerInfo.Find(x => x.netID == netId);
                if (p != null && UIMediaPlayerControl.Instance) UIMediaPlayerControl.Instance.OnMediaPlayerResult(p.playerIP, fields.Length > 1 ? fields[1] : ((PacketCommand)cmd).ToString());
                break;
        }
    }

    void OnRegist(int netId, string name, string ip, string isMobile, string mac, string group)
    {
        Client c;
        // An unknown netId returns before any player data changes.
        lock (clients) if (!clients.TryGetValue(netId, out c)) return;
        c.group = group;
        var list = DataManager.Instance.listPlayerInfo;
        var p = list.Find(x => x.netID == netId);
        // A repeated Regist on the same connection updates the existing entry instead of adding a
        // second one.
        if (p == null) list.Add(p = new PlayerInfo { netID = netId });
        p.playerName = name;
        p.playerIP = ip;
        p.isMobile = isMobile;
        p.macAddr = mac;
        Debug.Log("[ORTCPMultiServer] regist netID:" + netId + " name:" + name + " ip:" + ip + " group:" + group);

        int groupIndex;
        // Only a numeric group asks for the schedule state; "" or a name skips the request.
        if (int.TryParse(group, out groupIndex)) UIOperationControl.Instance.RequestScheduleStatus(groupIndex);
        if (UIMediaPlayerControl.Instance) UIMediaPlayerControl.Instance.OnMediaPlayerConnectResult(ip, ConnectionState.Connected.ToString());
        RefreshConnectionStatus();
    }

    void OnDisconnected(int netId)
    {
        lock (clients) clients.Remove(netId);
        // The client is dropped even if it never registered, but the UI is refreshed only when a
        // PlayerInfo was removed.
        if (DataManager.Instance.listPlayerInfo.RemoveAll(x => x.netID == netId) > 0)
        {
            Debug.Log("[ORTCPMultiServer] disconnected netID:" + netId);
            if (UIMediaPlayerControl.Instance) UIMediaPlayerControl.Instance.OnRefreshData();
            RefreshConnectionStatus();
        }
    }

    void RefreshConnectionStatus()
    {
        if (PCManager.Instance == null) return;
        PCManager.Instance.UpdateConnectionStatus();
        PCManager.Instance.RedrawDisplay();
    }

    public void Send(int netId, PacketCommand cmd, params string[] fields)
    {
        Client c;
        // A netId that is unknown or already disconnected is skipped silently.
        lock (clients) if (!clients.TryGetValue(netId, out c)) return;
        // Fields "a" and "b" give "<number>|a|b"; with no fields the line is the number alone.
        // Fields are joined as they are.
        string line = ((int)cmd).ToString() + (fields.Length > 0 ? "|" + string.Join("|", fields) : "");
        try
        {
            // A failed write is only logged; the disconnect itself is reported by the client's
            // read thread.
            lock (c) c.writer.WriteLine(line);
        }
        catch (Exception e) { Debug.LogWarning("[ORTCPMultiServer] send to " + netId + " failed: " + e.Message); }
    }

    List<KeyValuePair<int, Client>> Clients()
    {
        // Returns a copy, so callers can loop and call Send, which locks again, without holding
        // the lock.
        lock (clients) return new List<KeyValuePair<int, Client>>(clients);
    }

    // schedule switched on/off: to every client
    public void StartMultiURLPageProcess(string onOff, string start, string end)
    {
        foreach (var c in Clients())
        {
            // Only the exact string "true" starts the schedule; "True" or anything else sends
            // ScheduleEnd.
            if (onOff == "true") Send(c.Key, PacketCommand.S2C_ScheduleStart, start, end);
            else Send(c.Key, PacketCommand.S2C_ScheduleEnd);
        }
    }

    // schedule state asked for by a group: to that group's clients
    public void SendGroupPage(int groupIndex, string onOff, string start, string end)
    {
        foreach (var c in Clients())
        {
            // Groups compare as text: a client registered with group "02" requested index 2 but
            // does not match "2" here.
            if (c.Value.group == groupIndex.ToString()) Send(c.Key, PacketCommand.S2C_ScheduleInfo, onOff, start, end);
        }
    }

    public void OnSend_MediaPlayerControl_Play(int netId)
    {
        Send(netId, PacketCommand.S2C_Play);
    }

    public void OnSend_MediaPlayerControl_Stop(int netId)
    {
        Send(netId, PacketCommand.S2C_Stop);
    }

    public void OnSend_MediaPlayerControl_FileTransfer(int netId, int count, string files)
    {
        Send(netId, PacketCommand.S2C_FileTransInfo, count.ToString(), files);
    }

    // power action to the connected player(s) with that name and ip; false if none is connected
    public bool SendPlayerFunc(string name, string ip, PowerAction action)
    {
        bool found = false;
        // Iterates a copy of the list; every connected player with that name and ip is sent the
        // action.
        foreach (var p in DataManager.Instance.listPlayerInfo.ToArray())
        {
            if (p.playerName != name || p.playerIP != ip) continue;
            Send(p.netID, PacketCommand.S2C_PlayerFunc, ((int)action).ToString());
            found = true;
        }
        return found;
    }

    void OnDestroy()
    {
        if (listener == null) return;
        // Stopping the listener makes AcceptTcpClient throw, ending the accept thread, and closing
        // each client ends its read loop; the null check makes a second call do nothing.
        listener.Stop();
        foreach (var c in Clients()) c.Value.tcp.Close();
        listener = null;
    }
}
