/*
 * Runs the control screen against SiteProjector listeners on loopback and drives them through the
 * projector table's icon columns. Each test starts its own projector on its own address and stops
 * it in finally, so the listener is released even when an assert fails. Screen boots the screen in
 * the test folder and enters one row per address and password pair. Status reads column 8, which
 * holds the power prefix and the last reply. Until steps 20 ms real-time frames for up to 3 s,
 * because replies arrive over real sockets.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Debug = UnityEngine.Debug;

// Projector commands through the projector table's icon columns, against stand-in projectors on 127.0.0.2x:4352.
public class PJLinkTests : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory("pjlink").FullName;

    // unitPJLink waits 500 ms for a connect, whose completion runs on the thread pool: keep threads ready on a busy machine
    public PJLinkTests() => System.Threading.ThreadPool.SetMinThreads(8, 8);

    public void Dispose()
    {
        FrameDriver.Reset();
        Directory.Delete(dir, true);
    }

    // Builds the control screen and adds one projector row (ip, password) per pair to the selected group.
    void Screen(params string[] ipPasswords)
    {
        TestScreen.Boot(dir);
        // Waits up to 5 s for the page's group before adding rows.
        FrameDriver.RunUntil(() => ProjectorManager.Instance.GroupData != null, 5);
        for (int i = 0; i < ipPasswords.Length / 2; i++)
        {
            ProjectorManager.Instance.PushRowBottom();
            // Column 2 is the address and column 3 the password.
            ProjectorManager.Instance.ProjectorTable.EditCell(i, 2, ipPasswords[2 * i]);
            ProjectorManager.Instance.ProjectorTable.EditCell(i, 3, ipPasswords[2 * i + 1]);
        }
    }

    static string Status(int row) => ProjectorManager.Instance.ProjectorTable.data[row].elements[8].value;
    static void Click(int row, int col) => ProjectorManager.Instance.ProjectorTable.ClickCell(row, col);
    static bool Until(Func<bool> condition) => FrameDriver.RunUntil(condition, 3, 0.02f, true);

    static SiteProjector Projector(string address, string password = "")
    {
        var p = new SiteProjector(address, password);
        p.Start();
        return p;
    }

    [Fact]
    public void PowerOnThenCheckReadsOn()
    {
        var p = Projector("127.0.0.21");
        try
        {
            Screen("127.0.0.21", "");
            // Column 4 powers on, column 6 checks power and column 7 reads lamp hours.
            Click(0, 4);
            Assert.True(Until(() => Status(0) == "[전원 켜짐] [Projector set OK!]"));
            Assert.Equal(1, p.Power);
            Click(0, 6);
            Assert.True(Until(() => Status(0) == "[전원 켜짐] [Power ON]"));
            // five seconds after the last reply the connection closes without holding up the frames
            var unit = UnityEngine.Object.FindObjectOfType<unitPJLink>();
            var watch = Stopwatch.StartNew();
            // Up to 6 s of frame time in 0.5 s steps, while the stopwatch stays under a second, so
            // the five-second idle close is counted in frames rather than waited for.
            Assert.True(FrameDriver.RunUntil(() => unit.isEndCommand, 6, 0.5f));
            Assert.InRange(watch.ElapsedMilliseconds, 0, 1000);
        }
        finally { p.Stop(); }
    }

    [Fact]
    public void LampHoursShown()
    {
        var p = Projector("127.0.0.22");
        try
        {
            Screen("127.0.0.22", "");
            Click(0, 7);
            // Lamp 1 shows 1234 hours and OFF, separated by tabs.
            Assert.True(Until(() => Status(0).Contains("No.1\t1234\t OFF")));
        }
        finally { p.Stop(); }
    }

    [Fact]
    public void PasswordAcceptedAndRefused()
    {
        var good = Projector("127.0.0.23", "secret");
        var bad = Projector("127.0.0.24", "secret");
        try
        {
            Screen("127.0.0.23", "secret", "127.0.0.24", "wrong");
            Click(0, 4);
            Click(1, 4);
            // Both rows are clicked together: the right password powers on, and the wrong one logs
            // a refusal.
            Assert.True(Until(() => good.Power == 1 && Array.Exists(Debug.Lines, l => l.Contains("Password is wrong!"))));
            FrameDriver.RunFor(0.2f, 0.02f, true);
            Assert.Equal(0, bad.Power);
            // The refused row keeps only the off prefix and no reply text.
            Assert.Equal("[전원 꺼짐]", Status(1));
        }
        finally { good.Stop(); bad.Stop(); }
    }

    [Fact]
    public void UnreachableIpReportedWithinASecondAndNotReplayed()
    {
        Screen("127.0.0.25", "");
        var watch = Stopwatch.StartNew();
        Click(0, 4);
        // The click returns within a second, so the connect wait is bounded.
        Assert.True(watch.ElapsedMilliseconds < 1000);
        Assert.Equal("[전원 꺼짐] [IP address not found]", Status(0));
        // the failed power-on is not sent once the projector answers
        var p = Projector("127.0.0.25");
        try
        {
            Click(0, 6);
            Assert.True(Until(() => Status(0) == "[전원 꺼짐] [Power OFF]"));
            // The projector still reads 0.
            Assert.Equal(0, p.Power);
        }
        finally { p.Stop(); }
    }

    [Fact]
    public void ServiceEndChecksTheProjectorsOnlyWithTheRunSetting()
    {
        var p = Projector("127.0.0.30");
        try
        {
            Screen("127.0.0.30", "");
            // With the status switch off, stopping the service leaves the projector unasked, so
            // the status stays bare.
            UIOperationControl.Instance.OnBtnStopService();
            FrameDriver.RunFor(1f, 0.02f, true);
            Assert.Equal("[전원 꺼짐]", Status(0));
            UIServerSetting.Instance.CheckProjStatusSwitch.IsOn = true;
            // Once the switch is applied, the next stop checks the projector and shows its reply.
            UIServerSetting.Instance.OnApply();
            UIOperationControl.Instance.OnBtnStopService();
            Assert.True(Until(() => Status(0) == "[전원 꺼짐] [Power OFF]"));
        }
        finally { p.Stop(); }
    }

    [Fact]
    public void AllProjectorsOfUsedGroupsSpacedAndCancelled()
    {
        var ps = new[] { Projector("127.0.0.26"), Projector("127.0.0.27"), Projector("127.0.0.28"), Projector("127.0.0.29") };
        try
        {
            Screen("127.0.0.26", "");
            // Two more groups: an unused one, and a used one that holds two projectors.
            ItemDatum Row(string ip) => new ItemDatum { datas = { "1", "p", ip, "" } };
            DataManager.Instance.m_unitLists.Add(new GroupContentData { isUse = false, itemProjectorDatas = { Row("127.0.0.28") } });
            DataManager.Instance.m_unitLists.Add(new GroupContentData { isUse = true, itemProjectorDatas = { Row("127.0.0.27"), Row("127.0.0.29") } });
            // Sends power-on to every projector in the used groups, one after another.
            PJLinkManager.Instance.OnAllQuery_PowerOn(false, "");
            Assert.True(Until(() => ps[0].Power == 1));
            float first = Time.time;
            Assert.True(Until(() => ps[1].Power == 1));
            // The second power-on comes 0.5 to 1 s of frame time after the first.
            Assert.InRange(Time.time - first, 0.5f, 1f);
            // Cancelling after the second send leaves the last pending projector unsent.
            PJLinkManager.Instance.CancelPendingQueries();
            FrameDriver.RunFor(1.5f, 0.02f, true);
            Assert.Equal(0, ps[2].Power);   // unused group
            Assert.Equal(0, ps[3].Power);   // cancelled
        }
        finally { Array.ForEach(ps, p => p.Stop()); }
    }

    [Fact]
    public void RepliesReadAsUnitPJLinkRules()
    {
        FrameDriver.Reset();
        // A bare unitPJLink is enough to call its private CommandAnalyze through reflection.
        var unit = new GameObject("unit").AddComponent<unitPJLink>();
        MethodInfo analyze = typeof(unitPJLink).GetMethod("CommandAnalyze", BindingFlags.NonPublic | BindingFlags.Instance);
        // Each reply, ended with a carriage return, must log its text: ERR1 to ERR4 give the same
        // error names across commands and classes, values give their names, and a reply without
        // '=' is a command error.
        foreach (var (reply, result) in new[] {
            ("%1POWR=3", "Power Warm up"), ("%1INPT=ERR1", "Unfdefined Command Error!!!"),
            ("%1AVMT=ERR2", "Out of Parameter!"), ("%1ERST=ERR3", "Unavailable Time!"), ("%1INPT=ERR4", "Projector Failure!"),
            ("%1INPT=OK", "Projector set OK!"), ("%1INPT=21", "Input VIDEO 1"), ("%1INPT=61", "Unfdefined Command Error!!!"),
            ("%1AVMT=31", "AvMute Video & Audio mute ON"), ("%1ERST=021010", "Error:1    Warning:2"), ("%1ERST=000000", "No Error"),
            ("%2INPT=3A", "Input DIGITAL A"), ("%2FREZ=ERR3", "Unavailable Time!"), ("%1POWR 1", "PJLink Command Error!!!") })
        {
            Debug.ClearLines();
            analyze.Invoke(unit, new object[] { reply + "\r" });
            Assert.Contains(Debug.Lines, l => l.Contains(result));
        }
    }

    [Fact]
    public void ProjectorListAddDeleteMoveEditKeptAfterRestart()
    {
        // Three rows; the third has a password.
        Screen("127.0.0.31", "", "127.0.0.32", "", "127.0.0.33", "pw");
        var pm = ProjectorManager.Instance;
        UIMenu.Instance.OnCLickProjectors();
        for (int i = 0; i < 3; i++) pm.ProjectorTable.EditCell(i, 1, "P" + i);
        Debug.ClearLines();
        pm.DeleteRow();   // nothing selected: the alert
        Assert.Contains("[Warning] >dialog: ", Debug.Lines);
        Assert.Equal(3, pm.GetRowCount());
        Click(0, 1);
        // Deletes P0, leaving P1 and P2.
        pm.DeleteRow();
        Click(1, 1);
        // Moves P2, now row 1, up to the top.
        TestScreen.Press(pm, "Button up");
        UIMenu.Instance.OnClickExitProjectors();   // the page's exit hook saves the group

        // Called with no pairs, Screen just reboots on the same folder and reads back what the
        // exit saved.
        Screen();
        string Row(int r) => string.Join(",", ProjectorManager.Instance.ProjectorTable.data[r].elements.Take(4).Select(e => e.value));
        Assert.Equal(2, ProjectorManager.Instance.GetRowCount());
        // Rows are renumbered 1 and 2 after the delete and the move, and the passwords stay with
        // their rows.
        Assert.Equal(("1,P2,127.0.0.33,pw", "2,P1,127.0.0.32,"), (Row(0), Row(1)));
        Click(0, 1);
        TestScreen.Press(ProjectorManager.Instance, "Button down");
        Assert.Equal(("1,P1,127.0.0.32,", "2,P2,127.0.0.33,pw"), (Row(0), Row(1)));
        // Twenty-nine adds on two rows: only 28 fit under the limit of 30.
        for (int i = 0; i < 29; i++) ProjectorManager.Instance.PushRowBottom();
        Assert.Equal(30, ProjectorManager.Instance.GetRowCount());   // the 29th add is refused with a plain notice
        // The refusal is the last line, logged as Log rather than Warning.
        Assert.Equal("[Log] >dialog: ", Debug.Lines.Last());
    }
}
