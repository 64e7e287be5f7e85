// Stands in for the FileStreamServer asset (file streaming over Lidgren.Network, the real package): its
// peer component and its StreamingClient, which sends files over one connection: per file a header message
// "name|length", then data messages, as fast as the connection takes them.
using System.IO;
using System.Text;
using Lidgren.Network;
using UnityEngine;

namespace FileStreamServer
{
    public class LidgrenPeer : MonoBehaviour { }

    // Streams files over one connection, at most one message per UpdateTick (called on the peer's tick thread).
    public class StreamingClient
    {
        readonly NetConnection connection;
        readonly string[] files;
        readonly byte[] buffer = new byte[16384];
        FileStream stream;
        public int FileIndex = -1;
        public long SentBytes;
        public bool Done;

        public StreamingClient(NetConnection connection, string[] files) { this.connection = connection; this.files = files; }

        public void UpdateTick()
        {
            if (Done || !connection.CanSendImmediately(NetDeliveryMethod.ReliableOrdered, 1)) return;
            if (stream == null)
            {
                if (++FileIndex == files.Length) { Done = true; return; }
                stream = File.OpenRead(files[FileIndex]);
                byte[] head = Encoding.UTF8.GetBytes(Path.GetFileName(files[FileIndex]) + "|" + stream.Length);
                Send(head, head.Length);
                return;
            }
            int n = stream.Read(buffer, 0, buffer.Length);
            if (n > 0) { Send(buffer, n); SentBytes += n; }
            else { stream.Dispose(); stream = null; }
        }

        void Send(byte[] data, int count)
        {
            NetOutgoingMessage msg = connection.Peer.CreateMessage();
            msg.Write(data, 0, count);
            connection.SendMessage(msg, NetDeliveryMethod.ReliableOrdered, 1);
        }
    }
}
