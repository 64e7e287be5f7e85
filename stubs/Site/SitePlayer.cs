// Stand-in for a media player PC of the site: connects to the control program's player server (ORTCPMultiServer),
// registers with name, ip, mac and group (C2S_Regist), prints what it gets and answers play/stop with its status.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class SitePlayer
{
    public string Name, Ip, Mac, Group;
    public event Action<PacketCommand, string[]> Received;
    TcpClient tcp;
    StreamWriter writer;

    public SitePlayer(string name, string ip, string mac, string group)
    {
        Name = name; Ip = ip; Mac = mac; Group = group;
    }

    public void Connect(int port)
    {
        tcp = new TcpClient(new IPEndPoint(IPAddress.Parse(Ip), 0));
        tcp.Connect(IPAddress.Loopback, port);
        writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
        new Thread(ReadLoop) { IsBackground = true }.Start();
        Send(PacketCommand.C2S_Regist, Name, Ip, "False", Mac, Group);
    }

    public void Close() { tcp.Close(); }

    public void Send(PacketCommand cmd, params string[] fields)
    {
        lock (writer) writer.WriteLine(((int)cmd).ToString() + string.Concat(fields.Select(f => "|" + f)));
    }

    void ReadLoop()
    {
        try
        {
            var reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
            for (string line; (line = reader.ReadLine()) != null;)
            {
                string[] f = line.Split('|');
                var cmd = (PacketCommand)int.Parse(f[0]);
                string[] a = f[1..];
                Console.WriteLine("[player " + Name + "] " + cmd + " " + (cmd == PacketCommand.S2C_PlayerFunc ? ((PowerAction)int.Parse(a[0])).ToString() : string.Join(" ", a)));
                if (cmd == PacketCommand.S2C_Play) Send(PacketCommand.C2S_PlayStatus, PlayerStatus.Play.ToString());
                if (cmd == PacketCommand.S2C_Stop) Send(PacketCommand.C2S_PlayStatus, PlayerStatus.Stop.ToString());
                Received?.Invoke(cmd, a);
            }
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
        Console.WriteLine("[player " + Name + "] disconnected");
    }
}
