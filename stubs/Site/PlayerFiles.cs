// Stand-in for the media player's file download: answers S2C_FileTransInfo|count|names with C2S_FileDownReady,
// on S2C_FileDownStart|port connects with a Lidgren.Network client to the program's file server on
// 127.0.0.1:port, writes the streamed files (a header message "name|length", then data messages) into its
// folder and reports C2S_FileDownEnd.
using System.IO;
using System.Text;
using System.Threading;
using Lidgren.Network;

public class PlayerFiles
{
    readonly SitePlayer player;
    readonly string folder;
    int count;

    public PlayerFiles(SitePlayer player, string folder)
    {
        this.player = player;
        this.folder = folder;
        player.Received += OnReceived;
    }

    void OnReceived(PacketCommand cmd, string[] fields)
    {
        if (cmd == PacketCommand.S2C_FileTransInfo)
        {
            count = int.Parse(fields[0]);
            player.Send(PacketCommand.C2S_FileDownReady);
        }
        else if (cmd == PacketCommand.S2C_FileDownStart)
        {
            int port = int.Parse(fields[0]);
            new Thread(() => Download(port)) { IsBackground = true }.Start();
        }
    }

    void Download(int port)
    {
        Directory.CreateDirectory(folder);
        var client = new NetClient(new NetPeerConfiguration("FileStreamingServer"));
        client.Start();
        try
        {
            client.Connect("127.0.0.1", port);
            for (int i = 0; i < count; i++)
            {
                string[] head = Encoding.UTF8.GetString(Next(client)).Split('|');
                long left = long.Parse(head[1]);
                using (var fs = File.Create(Path.Combine(folder, head[0])))
                    while (left > 0)
                    {
                        byte[] b = Next(client);
                        fs.Write(b, 0, b.Length);
                        left -= b.Length;
                    }
            }
        }
        catch (IOException e)
        {
            System.Console.WriteLine("[player] download broken: " + e.Message);
            return;
        }
        finally { client.Shutdown("done"); }
        player.Send(PacketCommand.C2S_FileDownEnd);
    }

    // The next data message's bytes; IOException when the connection ends or nothing comes for 10 s.
    static byte[] Next(NetClient client)
    {
        while (true)
        {
            NetIncomingMessage msg = client.WaitMessage(10000);
            if (msg == null) throw new IOException("timed out");
            if (msg.MessageType == NetIncomingMessageType.Data) return msg.ReadBytes(msg.LengthBytes);
            if (msg.MessageType == NetIncomingMessageType.StatusChanged && (NetConnectionStatus)msg.ReadByte() == NetConnectionStatus.Disconnected)
                throw new IOException("disconnected");
        }
    }
}
