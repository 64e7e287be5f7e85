// Stand-in for the media player's file download: answers S2C_FileTransInfo|count|names with C2S_FileDownReady,
// on S2C_FileDownStart|port connects to the program's FileStreamServer peer on 127.0.0.1:port, writes the
// streamed files (header frame "name|length", then data frames; a frame is [int32 length][bytes]) into its
// folder and reports C2S_FileDownEnd.
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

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
        try
        {
            using (var tcp = new TcpClient("127.0.0.1", port))
            {
                var r = new BinaryReader(tcp.GetStream());
                for (int i = 0; i < count; i++)
                {
                    string[] head = Encoding.UTF8.GetString(r.ReadBytes(r.ReadInt32())).Split('|');
                    long left = long.Parse(head[1]);
                    using (var fs = File.Create(Path.Combine(folder, head[0])))
                        while (left > 0)
                        {
                            byte[] b = r.ReadBytes(r.ReadInt32());
                            fs.Write(b, 0, b.Length);
                            left -= b.Length;
                        }
                }
            }
        }
        catch (System.Exception e) when (e is IOException || e is SocketException)
        {
            System.Console.WriteLine("[player] download broken: " + e.Message);
            return;
        }
        player.Send(PacketCommand.C2S_FileDownEnd);
    }
}
