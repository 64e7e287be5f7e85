// Stands in for the FileStreamServer asset (a Lidgren-network wrapper with file streaming): a Lidgren-style
// server over plain TCP on loopback. Accepted connections and their ends come as StatusChanged messages,
// received frames as Data messages (bytes not kept); a message is a frame of [int32 length][bytes].
// StreamingClient sends files over one connection: per file a header frame "name|length", then the bytes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace FileStreamServer
{
    public class LidgrenPeer : MonoBehaviour { }

    public class PeerConfig
    {
        public int Port { get; set; }
        public PeerConfig(string appIdentifier) { }
    }

    public enum MessageKind { VerboseDebugMessage, DebugMessage, WarningMessage, ErrorMessage, StatusChanged, Data }

    public enum ConnectionState2 { Connected, Disconnected }

    public class IncomingMessage
    {
        public MessageKind MessageType { get; set; }
        public PeerConnection SenderConnection { get; set; }
    }

    public class PeerConnection
    {
        internal readonly TcpClient tcp;
        readonly string remote;
        public ConnectionState2 Status { get; set; }
        public object Tag { get; set; }

        internal PeerConnection(TcpClient tcp) { this.tcp = tcp; remote = tcp.Client.RemoteEndPoint.ToString(); }

        // Sends one frame; like Lidgren it does not throw once the connection is gone.
        public void SendMessage(byte[] data, int count)
        {
            try { lock (tcp) { var s = tcp.GetStream(); s.Write(BitConverter.GetBytes(count)); s.Write(data, 0, count); } }
            catch (Exception) { }
        }

        public override string ToString() { return "[PeerConnection to " + remote + "]"; }
    }

    public class PeerServer
    {
        readonly PeerConfig config;
        TcpListener listener;
        readonly List<PeerConnection> connections = new List<PeerConnection>();
        readonly BlockingCollection<IncomingMessage> messages = new BlockingCollection<IncomingMessage>();

        public PeerServer(PeerConfig config) { this.config = config; }

        // A snapshot; waits a millisecond when there is none, so a polling loop does not spin.
        public IEnumerable<PeerConnection> Connections
        {
            get
            {
                lock (connections) if (connections.Count > 0) return connections.ToArray();
                Thread.Sleep(1);
                return new PeerConnection[0];
            }
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, config.Port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Shutdown()
        {
            listener.Stop();
            lock (connections) foreach (var c in connections) c.tcp.Close();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var c = new PeerConnection(listener.AcceptTcpClient());
                    lock (connections) connections.Add(c);
                    Post(MessageKind.StatusChanged, c);
                    new Thread(() => Receive(c)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
        }

        void Receive(PeerConnection c)
        {
            try
            {
                var r = new BinaryReader(c.tcp.GetStream());
                while (true) { r.ReadBytes(r.ReadInt32()); Post(MessageKind.Data, c); }
            }
            catch (Exception) { }
            c.tcp.Close();
            c.Status = ConnectionState2.Disconnected;
            lock (connections) connections.Remove(c);
            Post(MessageKind.StatusChanged, c);
        }

        void Post(MessageKind kind, PeerConnection c)
        {
            messages.Add(new IncomingMessage { MessageType = kind, SenderConnection = c });
        }

        // The next message, waiting at most maxMillis; null when there is none.
        public IncomingMessage ReadMessage(int maxMillis)
        {
            IncomingMessage m;
            return messages.TryTake(out m, maxMillis) ? m : null;
        }

        public void Recycle(IncomingMessage msg) { }
    }

    // Streams files over one connection, one frame per UpdateTick (called on the peer's tick thread).
    public class StreamingClient
    {
        readonly PeerConnection connection;
        readonly string[] files;
        readonly byte[] buffer = new byte[16384];
        FileStream stream;
        public int FileIndex = -1;
        public long SentBytes;
        public bool Done;

        public StreamingClient(PeerConnection connection, string[] files) { this.connection = connection; this.files = files; }

        public void UpdateTick()
        {
            if (Done) return;
            if (stream == null)
            {
                if (++FileIndex == files.Length) { Done = true; return; }
                stream = File.OpenRead(files[FileIndex]);
                byte[] head = Encoding.UTF8.GetBytes(Path.GetFileName(files[FileIndex]) + "|" + stream.Length);
                connection.SendMessage(head, head.Length);
                return;
            }
            int n = stream.Read(buffer, 0, buffer.Length);
            if (n > 0) { connection.SendMessage(buffer, n); SentBytes += n; }
            else { stream.Dispose(); stream = null; }
        }
    }
}
