// Stand-in for a PJLink class-1 projector of the site: a TCP server on <address>:4352 (address in 127.0.0.0/8)
// that greets "PJLINK 0" (or "PJLINK 1 <random>" with a password, "PJLINK ERRA" on a wrong digest) and
// answers POWR, LAMP, INPT, AVMT, ERST, NAME, INF1, INF2, INFO and CLSS from its own state.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

public class SiteProjector
{
    public string Address, Password;
    public int Power, LampHours = 1234;   // Power: 0 off, 1 on
    public string Input = "31", Mute = "30", Errors = "000000", Name = "SiteProjector", Maker = "Site", Product = "Stand-in", Info = "loopback";
    TcpListener listener;
    List<TcpClient> clients = new List<TcpClient>();

    public SiteProjector(string address, string password)
    {
        Address = address;
        Password = password ?? "";
    }

    public void Start()
    {
        listener = new TcpListener(IPAddress.Parse(Address), 4352);
        listener.Start();
        new Thread(() =>
        {
            try { while (true) { TcpClient c = listener.AcceptTcpClient(); lock (clients) clients.Add(c); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }
            catch (Exception) { }   // Stop()
        }) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Stop();
        lock (clients) clients.ForEach(c => c.Close());
    }

    void Serve(TcpClient client)
    {
        using (client)
        {
            NetworkStream s = client.GetStream();
            string random = Password == "" ? null : Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(4));
            try
            {
                Write(s, random == null ? "PJLINK 0" : "PJLINK 1 " + random);
                // The connection stays open until the peer closes it, whereas a real PJLink
                // projector drops a connection that has been idle for about 30 seconds.
                for (string line; (line = ReadLine(s)) != null;)
                {
                    if (random != null)   // the first command carries MD5(random + password) in hex
                    {
                        string digest = Convert.ToHexStringLower(MD5.HashData(Encoding.ASCII.GetBytes(random + Password)));
                        if (!line.StartsWith(digest)) { Write(s, "PJLINK ERRA"); return; }
                        line = line.Substring(digest.Length);
                        random = null;
                    }
                    Write(s, Answer(line));
                }
            }
            catch (Exception) { }   // peer closed
        }
    }

    string Answer(string line)
    {
        string cmd = line.Length >= 6 ? line.Substring(2, 4).ToUpper() : "", p = line.Length > 7 ? line.Substring(7) : "", head = (line.Length >= 2 ? line.Substring(0, 2) : "%1") + cmd + "=";
        var query = new Dictionary<string, string> { { "POWR", Power.ToString() }, { "LAMP", LampHours + " " + Power }, { "INPT", Input }, { "AVMT", Mute },
            { "ERST", Errors }, { "NAME", Name }, { "INF1", Maker }, { "INF2", Product }, { "INFO", Info }, { "CLSS", "1" } };
        if (!line.StartsWith("%1") || line.Length < 8 || line[6] != ' ' || !query.ContainsKey(cmd))
            return head + "ERR1";
        if (p == "?")
            return head + query[cmd];
        string pattern = cmd == "POWR" ? "^[01]$" : cmd == "INPT" ? "^[1-5][1-9]$" : cmd == "AVMT" ? "^[1-3][01]$" : "^$";
        if (!Regex.IsMatch(p, pattern))
            return head + "ERR2";
        // Power switches at once; a real projector passes through warm-up and cooling and reports
        // 3 and 2 to "POWR ?" meanwhile.
        if (cmd == "POWR") Power = p[0] - '0';
        else if (Power != 1) return head + "ERR3";   // input and mute only while on
        else if (cmd == "INPT") Input = p;
        else Mute = p;
        return head + "OK";
    }

    static string ReadLine(NetworkStream s)
    {
        var sb = new StringBuilder();
        for (int b; (b = s.ReadByte()) != '\r'; sb.Append((char)b))
            if (b < 0) return null;
        return sb.ToString();
    }

    static void Write(NetworkStream s, string text)
    {
        byte[] b = Encoding.ASCII.GetBytes(text + "\r");
        s.Write(b, 0, b.Length);
    }
}
