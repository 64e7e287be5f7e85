/*
 * Drives the PC-control features end to end over loopback and checks what arrives on the far side.
 * SitePlayer clients register with the multi-server and queue every command they receive as
 * pipe-joined text. A UDP listener catches Wake-on-LAN packets, and a pseudo-terminal pair plays a
 * serial device. Tests fill DataManager's group data or the PC table, press the same buttons the
 * UI uses, and wait on conditions through the inherited Run. Join appends to the inherited players
 * list, so players[i] follows join order, and later calls close players by that index.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DoorClose;
using UnityEngine;
using Xunit;
using Debug = UnityEngine.Debug;

// PCs, the players server and the serial devices, on loopback with the site's stand-in player.
public class PcTests : PlayerScreenTest
{
    /// <summary>
    /// A live view of the server's player list, so the Run lambdas see each registration or removal
    /// as it happens.
    /// </summary>
    static List<PlayerInfo> Connected => DataManager.Instance.listPlayerInfo;

    // a stand-in player that keeps what it receives as "Command|field|..."
    ConcurrentQueue<string> Join(string name, string group = "0")
    {
        var got = new ConcurrentQueue<string>();
        var p = new SitePlayer(name, "127.0.0.1", "00:11:22:33:44:55", group);
        // The command name comes first, then each argument, so asserts can match whole strings
        // such as "S2C_ScheduleInfo|false||".
        p.Received += (c, a) => got.Enqueue(string.Join("|", a.Prepend(c.ToString())));
        p.Connect(ORTCPMultiServer.Instance.port);
        // Kept in the shared players list so a test can later close this exact connection by its
        // join index.
        players.Add(p);
        // Returns only after the server lists the name, so anything the test makes the server send
        // afterwards can reach this player.
        Assert.True(Run(() => Connected.Any(x => x.playerName == name)));
        return got;
    }

    /// <summary>
    /// Eight columns: index, name, MAC, IP, three fixed values, and at element 7 the status text
    /// "[연결 해제]", which the connection test checks for rows whose PC is not connected.
    /// </summary>
    static ItemDatum Row(string name, string mac) => new ItemDatum { datas = new List<string> { "1", name, mac, "127.0.0.1", "1", "2", "3", "[연결 해제]" } };

    // PC rows of group 0 (the selected group), shown by entering the PC page
    static void PcRows(params ItemDatum[] rows)
    {
        // Replaces group 0's list outright; UpdateUIPCControl then rebuilds DeviceTable from it,
        // so table rows keep the order given here.
        DataManager.Instance.m_unitLists[0].itemPCDatas = rows.ToList();
        UIPcControl.Instance.UpdateUIPCControl();
    }

    /// <summary>
    /// Listens on the loopback broadcast address at port 9, where the magic packets are sent; the
    /// 2000 ms ReceiveTimeout makes Receive throw instead of blocking forever when nothing comes.
    /// </summary>
    static UdpClient WolReceiver() => new UdpClient(new IPEndPoint(IPAddress.Parse("127.255.255.255"), 9)) { Client = { ReceiveTimeout = 2000 } };

    static string ReceiveMac(UdpClient udp)
    {
        IPEndPoint from = null;
        byte[] p = udp.Receive(ref from);
        // A magic packet is six 0xFF bytes followed by the target MAC sixteen times: 6 + 16 × 6 =
        // 102 bytes.
        Assert.Equal(102, p.Length);
        Assert.All(p.Take(6), b => Assert.Equal(0xFF, b));
        // Compares repeats 1 to 15 against the first copy at offset 6.
        for (int i = 1; i < 16; i++) Assert.Equal(p.Skip(6).Take(6), p.Skip(6 + 6 * i).Take(6));
        // BitConverter gives uppercase hex such as "0A-1B-2C-3D-4E-5F"; swapping the dashes gives
        // the same text as Row's MAC column.
        return BitConverter.ToString(p, 6, 6).Replace('-', ':');
    }

    [Fact]
    public void PlayerRegistersGetsItsScheduleStateAndLeaves()
    {
        var got = Join("PC1");
        var p = Connected.Single();
        Assert.Equal(("127.0.0.1", "False", "00:11:22:33:44:55"), (p.playerIP, p.isMobile, p.macAddr));
        // A new player is told the schedule is off, with both time fields empty.
        Assert.True(Run(() => got.Contains("S2C_ScheduleInfo|false||")));

        players[0].Close();
        Assert.True(Run(() => Connected.Count == 0));
    }

    [Fact]
    public void ScheduleStateGoesToAllOrToOneGroup()
    {
        var a = Join("A", "0");
        var b = Join("B", "1");
        var d = DataManager.Instance;
        // Every weekday flag is set so that today counts as scheduled whatever day the test runs,
        // which isTodayScheduled depends on.
        d.bMon = d.bTue = d.bWen = d.bThr = d.bFri = d.bSat = d.bSun = true;

        UIOperationControl.Instance.SetScheduleModeSwitch(true);
        // Switching the schedule on reaches players in both groups.
        Assert.True(Run(() => a.Contains("S2C_ScheduleStart|08:40|17:00") && b.Contains("S2C_ScheduleStart|08:40|17:00")));
        Assert.True(Run(() => UIOperationControl.Instance.isTodayScheduled));

        UIOperationControl.Instance.RequestScheduleStatus(1);
        Assert.True(Run(() => b.Contains("S2C_ScheduleInfo|true|08:40|17:00")));
        // A request for group 1 must not reach A, which joined in group 0.
        Assert.DoesNotContain("S2C_ScheduleInfo|true|08:40|17:00", a);

        UIOperationControl.Instance.SetScheduleModeSwitch(false);
        Assert.True(Run(() => a.Contains("S2C_ScheduleEnd") && b.Contains("S2C_ScheduleEnd")));
    }

    [Fact]
    public void PcTableShowsWhichPcIsConnected()
    {
        PcRows(Row("PC1", "00:11:22:33:44:01"), Row("PC2", "00:11:22:33:44:02"));
        var table = PCManager.Instance.DeviceTable;

        Join("PC2");
        // The player registers with MAC ...:55, which matches neither row, so the row is chosen by
        // name: only PC2's status changes.
        Assert.True(Run(() => table.data[1].elements[7].value == "[연결 됨]"));
        Assert.Equal("[연결 해제]", table.data[0].elements[7].value);

        players[0].Close();
        Assert.True(Run(() => table.data[1].elements[7].value == "[연결 해제]"));
    }

    [Fact]
    public void PowerOnColumnSendsTheRowsMagicPacket()
    {
        PcRows(Row("PC1", "0A:1B:2C:3D:4E:5F"), Row("PC2", ""));
        using var udp = WolReceiver();

        PCManager.Instance.DeviceTable.ClickCell(0, 4);
        Assert.Equal("0A:1B:2C:3D:4E:5F", ReceiveMac(udp));

        // Column 4 is power-on; with an empty MAC the click sends nothing. The 200 ms sleep gives
        // a stray packet time to arrive before Available is read.
        PCManager.Instance.DeviceTable.ClickCell(1, 4);   // no MAC: nothing sent
        Thread.Sleep(200);
        Assert.Equal(0, udp.Available);
    }

    [Fact]
    public void RebootAndPowerOffReachTheRightPlayer()
    {
        // Empty MACs are enough here, because reboot and power-off go over the TCP connection, not
        // as magic packets.
        PcRows(Row("PC1", ""), Row("PC2", ""), Row("PC3", ""));
        var pc1 = Join("PC1");
        var pc2 = Join("PC2");
        var table = PCManager.Instance.DeviceTable;

        // Column 5 is reboot and column 6 power-off; S2C_PlayerFunc carries the PowerAction as its
        // integer value.
        table.ClickCell(1, 5);
        Assert.True(Run(() => pc2.Contains("S2C_PlayerFunc|" + (int)PowerAction.Reboot)));
        table.ClickCell(0, 6);
        Assert.True(Run(() => pc1.Contains("S2C_PlayerFunc|" + (int)PowerAction.Poweroff)));
        // Exactly one function command per player proves that each click reached only its own
        // row's PC.
        Assert.Single(pc1, x => x.StartsWith("S2C_PlayerFunc"));
        Assert.Single(pc2, x => x.StartsWith("S2C_PlayerFunc"));

        // The log is cleared first so the dialog warning can only have come from the next click.
        Debug.ClearLines();
        table.ClickCell(2, 6);   // PC3 is not connected: the alert, nothing sent
        FrameDriver.RunFor(0.2f, realTime: true);
        Assert.Contains("[Warning] >dialog: ", Debug.Lines);
        // The total is still two, so the click on the unconnected row sent no command.
        Assert.Equal(2, pc1.Count(x => x.StartsWith("S2C_PlayerFunc")) + pc2.Count(x => x.StartsWith("S2C_PlayerFunc")));
    }

    [Fact]
    public void OperationStartWakesUsedGroupsPcsApartAndStopPowersThemOff()
    {
        var d = DataManager.Instance;
        d.m_unitLists[0].itemPCDatas = new List<ItemDatum> { Row("PC1", "00:00:00:00:00:01"), Row("PC2", "00:00:00:00:00:02") };
        // A second group with isUse false; its PC must be skipped when the service starts.
        d.m_unitLists.Add(new GroupContentData { isUse = false, itemPCDatas = new List<ItemDatum> { Row("PC3", "00:00:00:00:00:03") } });
        d.bSendWolPower = true;
        d.bSendProjectorPower = false;
        // The pause between one wake packet and the next; the waits below are sized against these
        // 0.5 s.
        WolManger.Instance.projectorWolWait_SendDelay = 0.5f;
        using var udp = WolReceiver();

        UIOperationControl.Instance.OnBtnStartService();
        Assert.True(Run(() => udp.Available > 0));
        Assert.Equal("00:00:00:00:00:01", ReceiveMac(udp));
        FrameDriver.RunFor(0.2f, realTime: true);
        // At 0.2 s, less than the 0.5 s gap, the second packet must not have arrived yet.
        Assert.Equal(0, udp.Available);   // the next one comes projectorWolWait_SendDelay later
        Assert.True(Run(() => udp.Available > 0));
        Assert.Equal("00:00:00:00:00:02", ReceiveMac(udp));
        FrameDriver.RunFor(0.7f, realTime: true);
        // 0.7 s is longer than the gap, so a packet for PC3 would have shown up by now.
        Assert.Equal(0, udp.Available);   // PC3's group is not used

        // PC1 never joins, so only PC2 among the used group can receive power-off; PC3 is
        // connected but its group is unused.
        var pc2 = Join("PC2");
        var pc3 = Join("PC3");
        UIOperationControl.Instance.OnBtnStopService();
        Assert.True(Run(() => pc2.Contains("S2C_PlayerFunc|" + (int)PowerAction.Poweroff)));
        Assert.DoesNotContain(pc3, x => x.StartsWith("S2C_PlayerFunc"));
    }

    [Fact]
    public void SerialDevicesGetStopAndLeadAndABadPortIsSkipped()
    {
        string x1 = Path.Combine(dir, "x1"), x2 = Path.Combine(dir, "x2");
        // socat joins two pseudo-terminals: the application gets x1 and the test opens x2 as the
        // device.
        using var socat = Process.Start("socat", $"pty,raw,echo=0,link={x1} pty,raw,echo=0,link={x2}");
        try
        {
            // socat creates the links in the background, so the test waits up to 5 s for both.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(x1) && File.Exists(x2), 5000));
            using var device = new SerialPort(x2, 9600) { ReadTimeout = 2000 };
            device.Open();
            // the devices go into the saved site data, as the README tells a user, and come with the next start
            Application.Quit();
            string file = Path.Combine(dir, "data", "sitedata.xml");
            static string Device(string port, string stop, string lead) => $"<SerialDevice><portName>{port}</portName><baudRate>9600</baudRate><stopCommand>{stop}</stopCommand><leadCommand>{lead}</leadCommand></SerialDevice>";
            // The empty serialDevices element is replaced by two devices: a path that does not
            // exist, listed first, and x1. "&#xD;" is the XML escape for a carriage return, so
            // each command ends in "\r", which ReadTo splits on.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<serialDevices />", "<serialDevices>" + Device(Path.Combine(dir, "none"), "X", "X") + Device(x1, "STOP&#xD;", "LEAD&#xD;") + "</serialDevices>"));
            // Booting again is what makes the application read the edited file.
            TestScreen.Boot(dir);
            DataManager.Instance.bCloseOperation = true;

            UIOperationControl.Instance.OnBtnStartService();
            Assert.True(Run(() => device.BytesToRead > 0));
            // Starting the service writes the stop command to the device.
            Assert.Equal("STOP", device.ReadTo("\r"));
            // The missing port only logs a warning with its path; x1 listed after it still got its
            // command, so one failing port does not stop the others.
            Assert.Contains(Debug.Lines, l => l.StartsWith("[Warning] [SerialGroup] " + Path.Combine(dir, "none")));

            UIOperationControl.Instance.OnBtnStopService();
            Assert.True(Run(() => device.BytesToRead > 0));
            // Stopping the service writes the lead command.
            Assert.Equal("LEAD", device.ReadTo("\r"));
        }
        finally { socat.Kill(); }
    }

    [Fact]
    public void MalformedLinesAreIgnoredAndARegistUpdatesItsPlayer()
    {
        // A raw TCP client is used so that lines no SitePlayer would send can be written.
        using var tcp = new TcpClient("127.0.0.1", ORTCPMultiServer.Instance.port);
        var w = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
        // Non-numeric text, an unknown command number, a Regist with too few fields and an empty
        // line are all sent before a valid line; only that one may register.
        w.WriteLine("hello");
        w.WriteLine("99|x");
        w.WriteLine((int)PacketCommand.C2S_Regist + "|only|three");
        w.WriteLine("");
        // Fields after the command: name, IP, mobile flag, MAC, group.
        w.WriteLine((int)PacketCommand.C2S_Regist + "|PC1|127.0.0.1|False|mac|0");
        Assert.True(Run(() => Connected.Count == 1));
        // A second Regist on the same connection renames the existing entry instead of adding one.
        w.WriteLine((int)PacketCommand.C2S_Regist + "|PC9|127.0.0.1|False|mac|0");
        Assert.True(Run(() => Connected[0].playerName == "PC9"));
        Assert.Single(Connected);
    }

    [Fact]
    public void NetIdsAreUniqueAndNotReused()
    {
        Join("A"); Join("B");
        players[0].Close();
        Assert.True(Run(() => Connected.Count == 1));
        // A joins again after its first connection was closed; its new id must be neither B's nor
        // the one it had before.
        Join("A");
        var ids = Connected.Select(p => p.netID).ToList();
        Assert.Equal(2, ids.Distinct().Count());
        Assert.DoesNotContain(1, ids);   // A's first id
    }

    [Fact]
    public void PcListAddDeleteMoveEditKeptAfterRestart()
    {
        var pc = PCManager.Instance;
        UIMenu.Instance.OnCLickPCs();
        for (int i = 0; i < 3; i++)
        {
            pc.PushRowBottom();
            // Columns 1 to 3 are name, MAC and IP.
            pc.DeviceTable.EditCell(i, 1, "PC" + i);
            pc.DeviceTable.EditCell(i, 2, "00:00:00:00:00:0" + i);
            pc.DeviceTable.EditCell(i, 3, "127.0.0." + (i + 1));
        }
        Debug.ClearLines();
        // Nothing is selected yet, so the delete only raises the alert and all three rows remain.
        pc.DeleteRow();   // nothing selected: the alert
        Assert.Contains("[Warning] >dialog: ", Debug.Lines);
        Assert.Equal(3, pc.GetRowCount());
        // Row 0 (PC0) is deleted, leaving PC1 and PC2; row 1, now PC2, is then moved up.
        pc.DeviceTable.ClickCell(0, 1);
        pc.DeleteRow();
        pc.DeviceTable.ClickCell(1, 1);
        TestScreen.Press(pc, "Button up");
        UIMenu.Instance.OnClickExitPCs();   // the page's exit hook saves the group

        TestScreen.Boot(dir);
        var t = PCManager.Instance.DeviceTable;
        Assert.True(Run(() => UIOperationControl.Instance.isLoaded && t.data.Count == 2));
        string Row(int r) => string.Join(",", t.data[r].elements.Take(4).Select(e => e.value));
        // After the move the index column is renumbered 1 and 2, while each row keeps its own MAC
        // and IP, so PC2 still has 127.0.0.3.
        Assert.Equal(("1,PC2,00:00:00:00:00:02,127.0.0.3", "2,PC1,00:00:00:00:00:01,127.0.0.2"), (Row(0), Row(1)));
        t.ClickRow(0);   // a click beside the cells selects the row too
        TestScreen.Press(PCManager.Instance, "Button down");
        Assert.Equal(("1,PC1,00:00:00:00:00:01,127.0.0.2", "2,PC2,00:00:00:00:00:02,127.0.0.3"), (Row(0), Row(1)));
        // Two rows exist, so ten adds reach twelve and the eleventh is refused.
        for (int i = 0; i < 11; i++) PCManager.Instance.PushRowBottom();
        Assert.Equal(12, t.data.Count);   // the 11th add is refused with a plain notice
        // The refusal is logged at Log level, not as the Warning the other alerts use.
        Assert.Equal("[Log] >dialog: ", Debug.Lines.Last());
    }
}
