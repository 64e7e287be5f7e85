/*
 * Exercises the operation screen through its own switches, pickers, buttons and pages after Boot
 * builds it in a folder and runs one 20 ms frame. Booting again on the same folder after
 * Application.Quit is how these tests check what was saved: the second screen must show the same
 * rows, switches, times and actor positions. Count and At search the captured Debug lines for a
 * piece of text, and At gives the index of the first match. Edit sets an input's text and then
 * fires onEndEdit, the event the screen reacts to when a user finishes typing.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using DoorClose;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The operation screen's jobs (switches, schedule, service start and stop, drawing, actors, pages, licence), tried through the screen as example/Host builds it.
public class OperationTests
{
    static UIOperationControl Op => UIOperationControl.Instance;
    static DataManager D => DataManager.Instance;

    static string Boot(string dir = null)
    {
        dir = dir ?? Directory.CreateTempSubdirectory().FullName;
        TestScreen.Boot(dir);
        FrameDriver.Step(0.02f);
        return dir;
    }

    static int Count(string s) => Debug.Lines.Count(l => l.Contains(s));
    /// <summary>
    /// Returns int.MaxValue when no line matches, so order comparisons have a number to work with.
    /// </summary>
    static int At(string s) { int i = Array.FindIndex(Debug.Lines, l => l.Contains(s)); return i < 0 ? int.MaxValue : i; }
    static void Edit(InputField f, string v) { f.text = v; f.onEndEdit.Invoke(v); }

    [Fact]
    public void Switches_SetTheFlags_ScheduleRefusedWithoutADay()
    {
        Boot();
        // Each mode switch writes its own flag on DataManager directly.
        Op.PcModeSwitch.IsOn = true;
        Op.ProjectorModeSwitch.IsOn = true;
        Assert.True(D.bSendWolPower && D.bSendProjectorPower);
        // With no day chosen, the schedule switch is turned back off, its flag stays false and a
        // status warning is logged.
        Op.ScheduleModeSwitch.IsOn = true;
        Assert.False(Op.ScheduleModeSwitch.IsOn || D.bSendScheduleMode);
        Assert.True(Count("[Warning] >status: ") > 0);
        Op.TuesdaySwitch.IsOn = true;
        Op.ScheduleModeSwitch.IsOn = true;
        Assert.True(D.bTue && D.bSendScheduleMode && Op.ScheduleModeSwitch.IsOn);
        // The start hook runs exactly once when the schedule goes on.
        Assert.Equal(1, Count("OnStart_ScheduleMode"));
        Op.TuesdaySwitch.IsOn = false;   // no day left: switching off still ends the schedule
        Op.ScheduleModeSwitch.IsOn = false;
        Assert.False(D.bSendScheduleMode || Op.isScheduleModeOn);
        Assert.Equal(1, Count("OnEnd_ScheduleMode"));
    }

    [Fact]
    public void TimePickers_SetCommonAndPerDayTimes()
    {
        Boot();
        // Hour and minute are separate fields, and each commits on its own end edit.
        Edit(Op.StartTimePicker.inputFieldtime.hour, "07");
        Edit(Op.StartTimePicker.inputFieldtime.minute, "15");
        Edit(Op.EndTimePicker.inputFieldtime.hour, "18");
        Assert.Equal((7, 15, 18), (D.startHour, D.startMin, D.endHour));
        // In per-day mode the pickers edit the selected day: end hour 21 goes to day 3 while the
        // common endHour stays 18.
        Op.SetPerDayEditMode(true);
        Op.SelectDay(3);
        Edit(Op.EndTimePicker.inputFieldtime.hour, "21");
        D.GetDaySchedule(3, out _, out _, out int eh, out _);
        Assert.Equal((21, 18), (eh, D.endHour));
        // Selecting day 0 loads that day's own end hour into the picker, which is 17 here, not the
        // common 18.
        Op.SelectDay(0);
        Assert.Equal("17", Op.EndTimePicker.inputFieldtime.hour.text);
    }

    [Fact]
    public void Schedule_StartsAndStopsOnceAtTheirMinute()
    {
        // After boot the test waits while the second is past 50, so the current minute, used for
        // start, stop and reset alike, does not roll over during the checks.
        Boot();
        while (DateTime.Now.Second > 50) Thread.Sleep(1000);
        var now = DateTime.Now;
        D.startHour = D.endHour = now.Hour;
        D.startMin = D.endMin = now.Minute;
        // A reset entry at the same minute with a 0.5 s delay; it is counted below through its
        // SerialReset log line.
        D.resetTimeDatas.Add(new ResetTiemData { hour = now.Hour, min = now.Minute, isUse = true, fDelay = 0.5f });
        // Turns on the switch for the day the schedule treats as today.
        new[] { Op.MondaySwitch, Op.TuesdaySwitch, Op.WednesdaySwitch, Op.ThursdaySwitch, Op.FridaySwitch, Op.SaturdaySwitch, Op.SundaySwitch }[Op.scheduleDayIndex].IsOn = true;
        Op.ScheduleModeSwitch.IsOn = true;
        // Two 1.5 s runs within the same minute: each action has fired exactly once after both, so
        // a minute that has already been handled does not fire again.
        for (int i = 0; i < 2; i++)
        {
            FrameDriver.RunFor(1.5f);
            Assert.Equal((1, 1, 1), (Count(">OnBtnStartService"), Count(">OnBtnStopService"), Count("###[start SerialReset")));
        }
        Op.scheduleBaseDay = -1;   // the next day, at the same minute: all three once more
        FrameDriver.RunFor(1.5f);
        // After the day change, each action has run a second time, and only once.
        Assert.Equal((2, 2, 2), (Count(">OnBtnStartService"), Count(">OnBtnStopService"), Count("###[start SerialReset")));
    }

    [Fact]
    public void StartAndStopService_DisableButtonsRunTheStepsInOrderThenEnableThem()
    {
        Boot();
        D.bCloseOperation = true;
        // A serial device whose port does not exist; the service steps still complete and
        // re-enable the buttons.
        SerialGroup.Instance.devices.Add(new SerialGroup.SerialDevice { portName = "/dev/no-such-port", stopCommand = "STOP" });
        Op.ProjectorModeSwitch.IsOn = Op.PcModeSwitch.IsOn = true;
        // One projector row and one PC row, so the projector connect and Wake-on-LAN steps have a
        // target.
        ProjectorManager.Instance.PushRowBottom();
        PCManager.Instance.PushRowBottom();
        Op.StartButton.onClick.Invoke();
        // Both buttons are disabled and the wait panel is shown at once, before any frame runs.
        Assert.False(Op.StartButton.interactable || Op.StopButton.interactable);
        Assert.True(Op.ServiceWaitPanel.activeSelf);
        FrameDriver.RunFor(0.5f);
        // The progress text is a percentage such as "40%"; after the next half second it must be
        // higher.
        int first = int.Parse(Op.ServiceProgressText.text.TrimEnd('%'));
        FrameDriver.RunFor(0.5f);
        Assert.True(int.Parse(Op.ServiceProgressText.text.TrimEnd('%')) > first);
        Assert.True(FrameDriver.RunUntil(() => Op.StartButton.interactable && Op.StopButton.interactable, 5));
        Assert.False(Op.ServiceWaitPanel.activeSelf);
        // The start order is serial first, then the projector TCP connect, then Wake-on-LAN.
        Assert.True(At("[SerialGroup]") < At("tcp connect=>") && At("tcp connect=>") < At("[WolManger]"));

        Debug.ClearLines();
        // With a 30 s delay, stopping must log one notice and leave OnQuitMainPC pending.
        D.IsAfterCloseTime = 30;
        Op.StopButton.onClick.Invoke();
        Assert.True(FrameDriver.RunUntil(() => Op.StartButton.interactable, 5));
        // Stopping also runs the serial step before the projector connect.
        Assert.True(At("[SerialGroup]") < At("tcp connect=>") && Op.IsInvoking("OnQuitMainPC"));
        Assert.Equal(1, Count("30초 후 메인 시스템을 종료 합니다!"));
    }

    [Fact]
    public void PerDayCard_ChangesAndShowsTheSameValues()
    {
        Boot();
        // The per-day card is a second view of the same schedule; its controls must change
        // DataManager just as the operation screen's do, and it must show changes made elsewhere.
        var card = UnityEngine.Object.FindObjectOfType<PerDayScheduleUI>();
        // With no day chosen, the card's schedule toggle is refused with a dialog.
        card.schedToggleButton.onClick.Invoke();
        Assert.False(D.bSendScheduleMode);
        Assert.True(Count("[Warning] >dialog: ") > 0);
        // Chip 2 is Wednesday, which sets bWen.
        card.chipButtons[2].onClick.Invoke();
        card.schedToggleButton.onClick.Invoke();
        card.perDayToggleButton.onClick.Invoke();
        Assert.True(D.bWen && D.bSendScheduleMode && Op.isScheduleModeOn && D.IsUsingByDay);
        // The row field changes only Wednesday's end hour, while the common start field changes
        // the common start, which the operation screen also shows.
        Edit(card.rowEndFields[2].hour, "20");
        Edit(card.commonStartField.hour, "07");
        // The minute field is focused first, as it would be when a user types; 75 is then clamped
        // to 59 in both the data and the field.
        card.commonStartField.min.Select();
        Edit(card.commonStartField.min, "75");
        Assert.Equal((59, "59"), (D.startMin, card.commonStartField.min.text));
        Assert.Equal((20, 7, 7), (D.m_dayScheduleDatas[2].endHour, D.startHour, Op.startHour));
        // Data changed behind the card: within 0.6 s the card shows Friday lit like Wednesday,
        // Monday unlit, and the new end minute, so it refreshes from DataManager by itself.
        D.bFri = true; D.endMin = 33;
        FrameDriver.RunFor(0.6f);
        Assert.Equal(card.chipImages[2].color, card.chipImages[4].color);
        Assert.NotEqual(card.chipImages[0].color, card.chipImages[4].color);
        Assert.Equal("33", card.commonEndField.min.text);
    }

    [Fact]
    public void OnLoadDraft_SizesTheCanvasAndComesBackAfterARestart()
    {
        string dir = Boot(), png = Path.Combine(dir, "plan.png");
        // Writes an image file that OnLoadDraft then takes as the drawing.
        File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAIAAAASFvFNAAAAEElEQVR4nGP4z8AAQQxwFgBB0gX7h/C5SAAAAABJRU5ErkJggg=="));
        Op.OnLoadDraft(png);
        Assert.Equal(png, D.m_draftFilePath);
        // After quit and reboot, the stored path must bring the drawing back, with the canvas and
        // texture sized to the image's pixels as the asserts give.
        Application.Quit();
        Boot(dir);
        Assert.Equal(new Vector2(3, 2), Op.DrawingCanvas.GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(3, Op.DrawingImage.texture.width);
    }

    [Fact]
    public void AddingAndDeletingRows_AddsAndRemovesTheirActors()
    {
        string dir = Boot();
        var pm = ProjectorManager.Instance;
        var pc = PCManager.Instance;
        // Four rows on each page, each adding an actor: projectors first, then PCs.
        for (int i = 0; i < 4; i++) pm.PushRowBottom();
        for (int i = 0; i < 4; i++) pc.PushRowBottom();
        Assert.Equal(new[] { ActorType.Projector, ActorType.PC }, Op.ActorItems.Select(a => a.type).Distinct());
        // Actor mode must be on for drags to move actors.
        Op.ActorModeSwitch.IsOn = true;
        for (int i = 0; i < 8; i++)
        {
            // Each actor gets a different offset, so its position identifies it after the deletes
            // and the restart.
            var drag = new PointerEventData { delta = new Vector2(10 * i, -i) };
            Op.ActorItems[i].OnDrag(drag);
            Op.ActorItems[i].OnEndDrag(drag);
        }
        // Rows 2 and 4 of each page survive, which are indices 1, 3, 5 and 7 in the actor list.
        var kept = new[] { 1, 3, 5, 7 }.Select(i => Op.ActorItems[i]).ToList();
        var places = kept.Select(a => (a.type, a.transform.localPosition)).ToList();
        // rows 1-4 of each page: delete the 1st, then the 3rd (now 2nd), then add a row and delete it
        foreach (var (click, delete, add) in new (Action<int, int>, Action, Action)[] { (pm.ProjectorTable.ClickCell, pm.DeleteRow, pm.PushRowBottom), (pc.DeviceTable.ClickCell, pc.DeleteRow, pc.PushRowBottom) })
        {
            click(0, 1); delete();
            click(1, 1); delete();
            add();
            // After two deletes the added row is the third, so deleting it removes only the new
            // actor.
            click(2, 1); delete();
        }
        // The survivors are the same objects in the same order, not rebuilt ones.
        Assert.Equal(kept, Op.ActorItems);
        Application.Quit();
        Boot(dir);
        // After a restart the actors come back with the types and positions they had.
        Assert.Equal(places, Op.ActorItems.Select(a => (a.type, a.transform.localPosition)));
    }

    [Fact]
    public void Restart_ShowsTheSameRowsSwitchesTimesAndActorLayout()
    {
        string dir = Boot();
        PCManager.Instance.PushRowBottom();
        Op.ActorModeSwitch.IsOn = true;
        var drag = new PointerEventData { delta = new Vector2(40, 50) };
        Op.ActorItems[0].OnDrag(drag);
        Op.ActorItems[0].OnEndDrag(drag);
        Op.MondaySwitch.IsOn = true;
        Op.PcModeSwitch.IsOn = Op.ScheduleModeSwitch.IsOn = true;
        Edit(Op.StartTimePicker.inputFieldtime.hour, "06");
        Application.Quit();
        Boot(dir);
        Assert.Single(PCManager.Instance.DeviceTable.data);
        // The single PC's actor is reloaded at the position its drag gave it.
        Assert.Equal(new Vector3(40, 50, 0), Assert.Single(Op.ActorItems).transform.localPosition);
        Assert.Equal((true, true, true, false), (Op.PcModeSwitch.IsOn, Op.MondaySwitch.IsOn, Op.ScheduleModeSwitch.IsOn, Op.SundaySwitch.IsOn));
        // The edited hour 06 with the default start minute 40.
        Assert.Equal("06:40", Op.StartTimeText.text);
    }

    [Fact]
    public void GroupAndMenuPages_HandOverRefreshAndSave()
    {
        string dir = Boot();
        var menu = UIMenu.Instance;
        var pm = ProjectorManager.Instance;
        // Both pages start on the first group, the very object DataManager holds.
        Assert.Same(D.m_unitLists[0], pm.GroupData);
        Assert.Same(D.m_unitLists[0], PCManager.Instance.SavedContent);
        string file = Path.Combine(dir, "data", "sitedata.xml");
        menu.OnClickLeftMenu((int)MenuState.GroupControl);
        pm.PushRowBottom();
        pm.ProjectorTable.EditCell(0, 2, "127.0.0.77");
        // Opening the projector page saves the table, so the new address is already in the file.
        menu.OnCLickProjectors();
        FrameDriver.RunFor(0.3f);
        // After 0.3 s the page has slid into place at y 53.5.
        Assert.Equal(53.5f, ((RectTransform)menu.MenuPanels[(int)MenuState.ProjectorControl].transform).anchoredPosition.y);
        Assert.Contains("127.0.0.77", File.ReadAllText(file));
        pm.ProjectorTable.EditCell(0, 2, "127.0.0.78");
        // Power state is set directly on the row's data; after exit and reselection, the status
        // column must still start with the on prefix.
        D.GetItemDatum("127.0.0.78").isOn = true;
        menu.OnClickExitProjectors();   // commits the table; the power state stays
        Assert.Equal(MenuState.GroupControl, menu.CurrentMenu);
        Assert.Contains("127.0.0.78", File.ReadAllText(file));
        UIGroupControl.Instance.SelectProjector();
        Assert.StartsWith("[전원 켜짐]", pm.ProjectorTable.data[0].elements[8].value);

        menu.OnCLickSetting();
        // Settings opens on tab 2.
        Assert.Equal(2, UIGroupSetting.m_instance.SettingTabs.SelectedIndex);
        var run = UIRunSetting.Instance;
        Assert.Equal("0", run.StartDelayField.text);
        run.StartDelayField.text = "12";
        // Leaving the page without Apply puts the field back to the stored 0.
        menu.OnClickLeftMenu((int)MenuState.Operatioin);
        Assert.Equal("0", run.StartDelayField.text);
        menu.OnCLickSetting();
        run.StartDelayField.text = "12";
        // Only Apply stores the typed delay.
        run.OnApply();
        Assert.Equal(12, D.projectorWait_StartDelay);
    }

    [Fact]
    public void Licence_RefusedShowsRegistrationRequiredAndQuitsAfterTheHour()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        // With this empty file beside the Data folder, key generation fails and the key box shows
        // its error text.
        File.WriteAllText(Path.Combine(dir, "serial maker.exe"), "");   // the Windows key maker beside the Data folder
        Boot(dir);
        var lic = UnityEngine.Object.FindObjectOfType<LicenseActivation>();
        // The registration notice is logged once at boot.
        Assert.Equal(1, Count("License registration required!"));
        Assert.Equal("키 생성 에러", lic.LicenseKeyInput.text);
        lic.OnRegistLicense();
        Assert.True(lic.RegistrationPanel.activeSelf);
        lic.SerialInputField.text = "ABCD-1234";
        lic.OnReistSerial();
        Assert.Equal("License - NOT VALID!", lic.ResultText.text);
        // An hour of frames in 2 s steps brings up the dialog without quitting; the quit request
        // follows within the next ten seconds.
        FrameDriver.RunFor(3600, 2f);
        Assert.True(UIMessageManager.Instance.bShowDialog);
        Assert.False(Application.QuitRequested);
        FrameDriver.RunFor(10.5f, 0.5f);
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void LicenceDialog_RefusesATypedKeySendsTheMailRequestAndQuitsWhenClosedUnverified()
    {
        Boot();
        bool? result = null;
        (string id, string mail) request = default;
        // Shows the dialog; the two callbacks record what it reports.
        SerialNumber_Dialog.ShowDialog("Licence", "", onVerify: v => result = v, onSendMail: (id, mail) => request = (id, mail));
        // Fields are addressed by index: 1 is the mail field and 2 the key field.
        GUILayout.Type(1, "user@example.com");
        GUILayout.Type(2, "ABCD-1234");
        FrameDriver.Step(0.02f);
        // The typed key ends up at the end of SerialNumberKey and fails its check within one
        // frame.
        Assert.EndsWith("ABCD-1234", LicenseValidator.SerialNumberKey);
        Assert.Contains("License - NOT VALID!", GUILayout.Labels);
        GUILayout.Press("메일로 라이센스 요청하기 (Send license email request)");
        FrameDriver.Step(0.02f);
        // The mail request carries the hardware ID and the typed mail.
        Assert.Equal((LicenseValidator.HardwareID, "user@example.com"), request);
        GUILayout.Press("OK");
        FrameDriver.Step(0.02f);
        // Pressing OK and then Escape leaves the dialog open, with no result and no quit.
        Input.PressKey(KeyCode.Escape);
        FrameDriver.Step(0.02f);
        Assert.Contains("License - NOT VALID!", GUILayout.Labels);
        Assert.Equal((null, false), (result, Application.QuitRequested));
        // Only destroying the dialog while it is still unverified reports false and requests a
        // quit.
        UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<SerialNumber_Dialog>().gameObject);
        FrameDriver.Step(0.02f);
        Assert.Equal((false, true), (result, Application.QuitRequested));
    }
}
