/*
 * Drives the media page end to end over loopback. SitePlayer clients connect to the TCP server,
 * the page sends them play, stop and file commands, and every command a player receives is queued
 * in got. Join registers one player and waits until it has a table row and has received its
 * schedule packet, then clears the queue so each test sees only its own commands. Content writes
 * seeded random bytes to contents/<player>/<name>. The file tests compare those bytes with what
 * PlayerFiles saved under received. Run, players and dir come from PlayerScreenTest.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Lidgren.Network;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The media page and the file streaming server, on loopback with the site's stand-in player.
public class MediaTests : PlayerScreenTest
{
    /// <summary>
    /// Commands received by all joined players, in arrival order; Join empties it after each
    /// player's greeting.
    /// </summary>
    readonly ConcurrentQueue<PacketCommand> got = new ConcurrentQueue<PacketCommand>();

    static UIMediaPlayerControl Ui => UIMediaPlayerControl.Instance;
    /// <summary>
    /// Counts the warning lines that a refused request leaves behind; tests read this before and
    /// after an action to see exactly one refusal.
    /// </summary>
    static int Notices => Debug.Lines.Count(l => l == "[Warning] >log: ");

    // a stand-in player (PC1 first) with its download folder, registered and shown as the next row
    void Join(string name = "PC1", string ip = "127.0.0.1")
    {
        var player = new SitePlayer(name, ip, "00:11:22:33:44:55", "0");
        players.Add(player);
        new PlayerFiles(player, Path.Combine(dir, "received"));
        player.Received += (c, a) => got.Enqueue(c);
        player.Connect(ORTCPMultiServer.Instance.port);
        // Both conditions must hold: one table row per joined player, and the schedule packet that
        // the server sends a newly connected player.
        Assert.True(Run(() => MediaPlayerManager.Instance.PlayerTable.data.Count == players.Count && got.Contains(PacketCommand.S2C_ScheduleInfo)));
        got.Clear();
    }

    /// <summary>
    /// Clicks a column of the first row; in these tests column 3 plays and column 5 starts a file
    /// send.
    /// </summary>
    void Click(int col) => MediaPlayerManager.Instance.PlayerTable.ClickCell(0, col);

    byte[] Content(string name, int size, string player = "PC1")
    {
        Directory.CreateDirectory(Path.Combine(dir, "contents", player));
        var bytes = new byte[size];
        // Seeding with the size makes the bytes repeatable, and files of different sizes get
        // different contents.
        new System.Random(size).NextBytes(bytes);
        File.WriteAllBytes(Path.Combine(dir, "contents", player, name), bytes);
        return bytes;
    }

    [Fact]
    public void PlayAndStopReachThePlayer()
    {
        Join();
        Click(3);
        Ui.OnAllQuery_STop();
        Assert.True(Run(() => got.Count == 2));
        // Play comes from the column-3 click and Stop from the all-stop query, in that order.
        Assert.Equal(new[] { PacketCommand.S2C_Play, PacketCommand.S2C_Stop }, got);
        // Column 8 is the status cell, and it follows the last command sent to that player.
        Assert.True(Run(() => MediaPlayerManager.Instance.PlayerTable.data[0].elements[8].value == "Stop"));
        Join("PC2", "127.0.0.2");   // the rows are rebuilt: each keeps its status
        Assert.Equal(new[] { "Stop", "Connected" }, MediaPlayerManager.Instance.PlayerTable.data.Select(d => d.elements[8].value));
    }

    [Fact]
    public void UnknownPlayerIsRefusedAndNothingSent()
    {
        Join();
        int notices = Notices;
        // PC2 never joined, so the play query is refused with a single notice.
        Ui.OnQueryPlay(0, "PC2", "");
        Assert.Equal(notices + 1, Notices);
        // A further 0.3 s of real time gives a wrongly sent packet the chance to arrive before the
        // queue is checked.
        FrameDriver.RunFor(0.3f, realTime: true);
        Assert.Empty(got);
    }

    [Fact]
    public void TwoFilesArriveWithProgressAndThePageResets()
    {
        byte[] a = Content("a.bin", 300000), b = Content("b.txt", 10);
        Join();
        Ui.OnEnterMenu();
        Click(5);
        // Progress is only meaningful once the server reports Sending.
        Assert.True(Run(() => FileStreamingServer.Instance.seedstatus == TransferState.Sending));
        Ui.UpdateProgress();   // the page's own Update, called here: the files can all go within the next frame
        // The progress text ends with the file total, here two files.
        Assert.EndsWith("/2", Ui.ProgressText.text);
        Assert.True(Run(() => !Ui.IsFileSending));
        Assert.Equal(a, File.ReadAllBytes(Path.Combine(dir, "received", "a.bin")));
        Assert.Equal(b, File.ReadAllBytes(Path.Combine(dir, "received", "b.txt")));
        // When finished, the player record shows full progress and both files counted.
        Assert.Equal((1f, 2, 2), (Ui.CurrentPlayer.uplodProgress, Ui.CurrentPlayer.curfile, Ui.CurrentPlayer.filecount));
        Assert.Equal(TransferState.Stop, FileStreamingServer.Instance.seedstatus);
        // The page clears its bar and its text once the transfer ends.
        Assert.Equal((0, ""), (Ui.FileProgressBar.Value, Ui.ProgressText.text));
    }

    [Fact]
    public void SecondSendIsRefusedWhileTheFirstRuns()
    {
        Content("a.bin", 1000);
        Join();
        Ui.OnEnterMenu();
        Click(5);
        Assert.True(Run(() => FileStreamingServer.Instance.seedstatus == TransferState.Sending));
        int notices = Notices;
        // A second click while Sending is refused with one notice, and the player only ever
        // receives one FileTransInfo header.
        Click(5);
        Assert.Equal(notices + 1, Notices);
        Assert.True(Run(() => !Ui.IsFileSending));
        Assert.Single(got, PacketCommand.S2C_FileTransInfo);
    }

    [Fact]
    public void AllFileSendServesEachPlayerInTurn()
    {
        byte[] a = Content("a.bin", 2000), b = Content("b.txt", 10, "PC2");
        Join();
        Join("PC2");
        int endsBeforeSecond = -1;
        // Records how many "file send end" lines exist when PC2 receives its transfer header; a
        // value of 1 shows that PC1's send had fully finished before PC2's started.
        players[1].Received += (c, f) => { if (c == PacketCommand.S2C_FileTransInfo) endsBeforeSecond = Debug.Lines.Count(l => l.Contains("file send end")); };
        Ui.OnEnterMenu();
        Ui.OnAllQuery_FileSend();
        int notices = Notices;
        // Asking again straight away must not start a second round.
        Ui.OnAllQuery_FileSend();   // again while the first runs: refused
        Assert.Equal(notices + 1, Notices);
        Assert.True(Run(() => Debug.Lines.Any(l => l.Contains("File All send name :PC2 end"))));
        // Extra real time shows that the all-send does not repeat after PC2, so its end line
        // appears only once.
        FrameDriver.RunFor(0.3f, realTime: true);
        Assert.Equal(1, Debug.Lines.Count(l => l.Contains("File All send name :PC2 end")));
        Assert.Equal(1, endsBeforeSecond);
        Assert.Equal(a, File.ReadAllBytes(Path.Combine(dir, "received", "a.bin")));
        Assert.Equal(b, File.ReadAllBytes(Path.Combine(dir, "received", "b.txt")));
        Assert.Equal((false, 0, ""), (Ui.IsFileSending, Ui.FileProgressBar.Value, Ui.ProgressText.text));
    }

    [Fact]
    public void FolderScanAndSendListPerPlayer()
    {
        // The files are written out of order, yet the list comes back as a.bin then b.txt, joined
        // by '#'.
        Content("b.txt", 1);
        Content("a.bin", 1);
        Directory.CreateDirectory(Path.Combine(dir, "contents", "Empty"));
        // Empty has a folder with no files and Missing has no folder at all; both, and Unknown,
        // which was never registered, must give an empty list and zero.
        foreach (string name in new[] { "PC1", "Empty", "Missing" })
            DataManager.Instance.listPlayerInfo.Add(new PlayerInfo { playerName = name });
        MediaPlayerManager.Instance.OnProcessFileListByDirectory();
        Assert.Equal(("a.bin#b.txt", 2), (Ui.GetSendFilesJoined("PC1"), Ui.GetSendFileCount("PC1")));
        foreach (string name in new[] { "Empty", "Missing", "Unknown" })
            Assert.Equal(("", 0), (Ui.GetSendFilesJoined(name), Ui.GetSendFileCount(name)));

        // Selects row 2 (Missing, the third registered) and moves it up, so index 1 then names
        // Missing.
        MediaPlayerManager.Instance.PlayerTable.ClickCell(2, 0);
        Ui.OnUpRow();
        Assert.Equal("Missing", MediaPlayerManager.Instance.OnQueryCS_name(1));
    }

    [Fact]
    public void ServerTestCaseLogsConnectAndDisconnect()
    {
        var server = new GameObject("ServerTestCase").AddComponent<ServerTestCase>();
        // One frame lets the component start, after which port 14242 is held.
        FrameDriver.Step(0.02f);
        // Lidgren only accepts peers with the same application identifier, so this string has to
        // match the server's.
        var client = new NetClient(new NetPeerConfiguration("SimpleTest"));
        client.Start();
        client.Connect("127.0.0.1", 14242);
        Assert.True(Run(() => Debug.Lines.Contains("[Log] Client connected")));
        // Binding the same UDP port fails while the server holds it.
        Assert.Throws<SocketException>(() => new UdpClient(14242));
        client.Shutdown("bye");
        Assert.True(Run(() => Debug.Lines.Contains("[Log] Client disconnected")));
        // destroyed: the port is free again and the tick thread ends
        Object.Destroy(server.gameObject);
        FrameDriver.Step(0.02f);
        Assert.True(Run(() => { try { new UdpClient(14242).Close(); return true; } catch (SocketException) { return false; } }));
        // Reads the private handleThread by reflection and waits up to one second for it to end.
        Assert.True(((Thread)typeof(ServerTestCase).GetField("handleThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server)).Join(1000));
    }
}
