// Stand-in for the site PCs' network cards: receives wake-on-LAN magic packets (6 x 0xFF, then the MAC 16 times)
// sent to the loopback broadcast address 127.255.255.255 and prints the MAC each one wakes.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class WolListener
{
    public void Start(int port)
    {
        var udp = new UdpClient(new IPEndPoint(IPAddress.Parse("127.255.255.255"), port));
        new Thread(() =>
        {
            IPEndPoint from = null;
            while (true)
            {
                byte[] p = udp.Receive(ref from);
                if (p.Length == 102 && p.Take(6).All(b => b == 0xFF))
                    Console.WriteLine("[wol] wake " + BitConverter.ToString(p, 6, 6).Replace('-', ':'));
            }
        }) { IsBackground = true }.Start();
        Console.WriteLine("[wol] listening on UDP 127.255.255.255:" + port);
    }
}
