/*
 * Assembles the whole control screen in code, with a few small helpers doing all the building: Obj
 * makes a RectTransform object, Add puts one component on it, and Txt, Btn and Field build
 * labelled widgets on top of those. Build creates the canvas and the separate managers root
 * inactive, lets each Build* method fill its page and assign fields and click listeners, and only
 * then activates the two roots. Children are created active but stay asleep under an inactive
 * root, so no Awake or Start runs until every reference is in place. The canvas is activated
 * before the managers root, so the UI components wake first.
 */
using System;
using DoorClose;
using Michsky.UI.ModernUIPack;
using SLS.Widgets.Table;
using UIWidgets;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the control screen as the scene holds it: the canvas with its pages, panels and widgets, the
/// managers, and the references their code dereferences. Everything is built inactive and wired, then
/// activated, so each Awake finds its references (as Unity loads a scene).
/// </summary>
public static class HostScreen
{
    /// <summary>
    /// Day labels in Monday-to-Sunday order; BuildOperation relies on index 0 being Monday when it
    /// assigns sw[0] to MondaySwitch.
    /// </summary>
    static readonly string[] DayNames = { "월", "화", "수", "목", "금", "토", "일" };

    public static GameObject Build()
    {
        // Created inactive, so nothing under it wakes while the hierarchy is still being wired.
        var canvas = Obj("Canvas cms ui_1080_800", null, false);
        canvas.AddComponent<Canvas>();
        // The managers get their own inactive root, outside the canvas, so they can be activated
        // after it.
        var managers = Obj("Managers", null, false).transform;
        // The parent chain is Canvas, then PanelMan, then PanelMainMenus; the six pages go under
        // the last one.
        Transform root = canvas.transform, man = Obj("PanelMan", root).transform, menus = Obj("PanelMainMenus", man).transform;

        // the six menu pages, in MenuState order
        string[] pageNames = { "1. operation content", "2. schedule content", "3. group content", "4. projector content", "5. pc content", "6. setting content" };
        // The array index must equal the MenuState value, because UIMenu gets the array as
        // MenuPanels and the left buttons pass (int)MenuState.
        var pages = new GameObject[pageNames.Length];
        for (int i = 0; i < pages.Length; i++) pages[i] = Obj(pageNames[i], menus);
        var menu = man.gameObject.AddComponent<UIMenu>();
        menu.MenuPanels = pages;
        var left = Obj("PanelLeftMenu", man).transform;
        // Operation and group go through OnClickLeftMenu with a MenuState index; the other four
        // buttons call their own handlers.
        Btn(left, "Button operation", () => menu.OnClickLeftMenu((int)MenuState.Operatioin));
        Btn(left, "Button schedule", menu.OnCLickCustomSchedule);
        Btn(left, "Button group", () => menu.OnClickLeftMenu((int)MenuState.GroupControl));
        Btn(left, "Button projector", menu.OnCLickProjectors);
        Btn(left, "Button pc", menu.OnCLickPCs);
        Btn(left, "Button setting", menu.OnCLickSetting);

        // The operation page also needs the canvas root, for the loading panel and actor
        // templates, and the menus panel, for the weekday card.
        BuildOperation(root, menus, pages[0].transform);
        pages[1].AddComponent<UIScheduleSetting>();
        pages[2].AddComponent<UIGroupControl>();

        pages[3].AddComponent<UIProjectorControl>();
        var pm = pages[3].AddComponent<ProjectorManager>();
        pm.ProjectorTable = Add<Table>(pages[3].transform, "Table projector");
        pm.SelectionIcon1 = Icon("power on"); pm.SelectionIcon2 = Icon("power off"); pm.SelectionIcon3 = Icon("power check");
        pm.SelectionIcon4 = Icon("lamp"); pm.SelectionIcon5 = Icon("select5"); pm.ConnectionIcon = Icon("connection"); pm.SelectionIcon7 = Icon("select7");
        pm.StatusMessages = new[] { "", "", "" };
        Btn(pages[3].transform, "Button add", pm.PushRowBottom);
        Btn(pages[3].transform, "Button delete", pm.DeleteRow);
        // The bool passes the direction: true moves the selected row up, false moves it down.
        Btn(pages[3].transform, "Button up", () => pm.MoveSelectedRow(true));
        Btn(pages[3].transform, "Button down", () => pm.MoveSelectedRow(false));
        Btn(pages[3].transform, "Button exit", menu.OnClickExitProjectors);

        pages[4].AddComponent<UIPcControl>();
        var pc = pages[4].AddComponent<PCManager>();
        pc.DeviceTable = Add<Table>(pages[4].transform, "Table pc");
        pc.SelectIcon1 = Icon("power on"); pc.SelectIcon2 = Icon("power restart"); pc.SelectIcon3 = Icon("power off"); pc.SelectIcon4 = Icon("select4");
        pc.SelectIcon5 = Icon("select5"); pc.SelectIcon6 = Icon("select6"); pc.ConnectionToggleIcon = Icon("connection"); pc.SelectIcon8 = Icon("select8");
        pc.StatusMessages = new[] { "" };
        Btn(pages[4].transform, "Button add", pc.PushRowBottom);
        Btn(pages[4].transform, "Button delete", pc.DeleteRow);
        Btn(pages[4].transform, "Button up", () => pc.MoveSelectedRow(true));
        Btn(pages[4].transform, "Button down", () => pc.MoveSelectedRow(false));
        Btn(pages[4].transform, "Button exit", menu.OnClickExitPCs);

        BuildSettings(pages[5].transform);
        BuildMediaPlayer(man);
        BuildMessages(root);

        // managers
        Add<DataManager>(managers, "DataManager");
        // All manager objects sit under the managers root, so none of them wakes until it is
        // activated.
        Add<PJLinkManager>(managers, "PJLinkManager");
        Add<ORTCPMultiServer>(managers, "ORTCPMultiServer");
        Add<WolManger>(managers, "WolManger");
        Add<SerialGroup>(managers, "SerialGroup");
        Add<FileStreamingServer>(managers, "FileStreamingServer");

        // Waking the canvas runs Awake on every UI component below it; the managers are activated
        // after it, so they wake later.
        canvas.SetActive(true);
        managers.gameObject.SetActive(true);
        return canvas;
    }

    static void BuildOperation(Transform root, Transform menus, Transform page)
    {
        var op = page.gameObject.AddComponent<UIOperationControl>();
        op.LoadingPanel = Obj("LoadingPanel", root);
        Txt(op.LoadingPanel.transform, "Text", "Loading...");
        op.DateText = Txt(page, "DateText");
        op.TimeText = Txt(page, "TimeText");

        // The weekday switches sit two levels down, in "panel date" and then "groupdate".
        var days = Obj("groupdate", Obj("panel date", page).transform).transform;
        var sw = new Switch[7];
        for (int i = 0; i < 7; i++)
        {
            // The name joins the 1-based position and the label; for example, i = 0 gives "Switch
            // date1 " followed by DayNames[0].
            sw[i] = Add<Switch>(days, "Switch date" + (i + 1) + " " + DayNames[i]);
            Txt(sw[i].transform, "Text", DayNames[i]);
        }
        op.MondaySwitch = sw[0]; op.TuesdaySwitch = sw[1]; op.WednesdaySwitch = sw[2]; op.ThursdaySwitch = sw[3];
        op.FridaySwitch = sw[4]; op.SaturdaySwitch = sw[5]; op.SundaySwitch = sw[6];

        var time = Obj("panel_time", page).transform;
        // Picker wires both the hour and minute fields to the given handler, so either edit
        // reports the start or end time.
        op.StartTimePicker = Picker(time, "StartTimePicker", op.OnChangeStartTime);
        op.EndTimePicker = Picker(time, "EndTimePicker", op.OnChangeEndTime);
        op.StartTimeText = Txt(time, "StartTimeText");
        op.EndTimeText = Txt(time, "EndTimeText");
        op.ScheduleModeSwitch = Add<Switch>(page, "Switch schedule on/off");

        op.PcModeSwitch = Add<Switch>(page, "Switch pc on/off");
        op.ProjectorModeSwitch = Add<Switch>(page, "Switch projector on/off");
        op.ActorModeSwitch = Add<Switch>(page, "Switch actor edit");
        op.StartButton = Btn(page, "Button start", () => op.OnBtnStartService());
        op.StopButton = Btn(page, "Button stop", () => op.OnBtnStopService());
        // The wait panel starts hidden.
        op.ServiceWaitPanel = Obj("ServiceWaitPanel", page, false);
        op.ServiceProgressText = Txt(op.ServiceWaitPanel.transform, "ServiceProgressText");

        // the floor plan with its actors; the prefabs are inactive templates with their type preset
        op.DrawingCanvas = Add<Canvas>(page, "DrawingCanvas");
        op.DrawingImage = Add<RawImage>(op.DrawingCanvas.transform, "DrawingImage");
        op.ActorRoot = Obj("ActorRoot", op.DrawingCanvas.transform);
        // The actor templates go under the canvas root, not under ActorRoot, and Actor deactivates
        // them, so they never show as actors themselves.
        op.PcActorPrefab = Actor(root, ActorType.PC);
        op.ProjectorActorPrefab = Actor(root, ActorType.Projector);
        op.PlayerActorPrefab = Actor(root, ActorType.Player);

        // the weekday card beside the page; it hides the page's older day and time panels
        var perDay = Add<PerDayScheduleUI>(menus, "SysDaySetting");
        perDay.operationControl = op;
        perDay.parentRect = (RectTransform)page;
    }

    /// <summary>
    /// Three tabs are built; PanelList and ButtonList are filled in the same order, so index i is
    /// names[i] in both lists.
    /// </summary>
    static void BuildSettings(Transform page)
    {
        var tabs = page.gameObject.AddComponent<ModalWindowTabs>();
        string[] names = { "server", "run", "group" };
        for (int i = 0; i < names.Length; i++)
        {
            // Each lambda captures its own copy of the index; capturing i would make every button
            // pass 3, the value i has after the loop.
            int idx = i;
            tabs.PanelList.Add(Obj("Tab " + names[i], page));
            tabs.ButtonList.Add(Btn(page, "Button tab " + names[i], () => tabs.PanelAnim(idx)).gameObject);
            tabs.PanelList[i].AddComponent<Animator>();
            tabs.ButtonList[i].AddComponent<Animator>();
        }
        var group = page.gameObject.AddComponent<UIGroupSetting>();
        group.SettingTabs = tabs;
        // Index 2 is the "group" entry in names, so this must change if the tab order changes.
        group.GroupTabIndex = 2;

        // The server and run settings live on the first two tab panels, so they show and hide with
        // their tabs.
        var server = tabs.PanelList[0].AddComponent<UIServerSetting>();
        server.CloseOperationSwitch = Add<Switch>(server.transform, "Switch close operation");
        server.CheckProjStatusSwitch = Add<Switch>(server.transform, "Switch check projector");
        Btn(server.transform, "Button apply", server.OnApply);

        var run = tabs.PanelList[1].AddComponent<UIRunSetting>();
        run.StartDelayField = Field(run.transform, "StartDelayField");
        run.EndDelayField = Field(run.transform, "EndDelayField");
        run.SendTwiceSwitch = Add<Switch>(run.transform, "Switch send twice");
        run.SendDelayField = Field(run.transform, "SendDelayField");
        run.AfterCloseTimeField = Field(run.transform, "AfterCloseTimeField");
        Btn(run.transform, "Button apply", run.OnApply);
    }

    static void BuildMediaPlayer(Transform man)
    {
        var page = Obj("PanelMediaPlayer", man).transform;
        var media = page.gameObject.AddComponent<UIMediaPlayerControl>();
        // The manager and the control component share the page object; the manager gets the table
        // that it fills with player rows.
        page.gameObject.AddComponent<MediaPlayerManager>().PlayerTable = Add<Table>(page, "Table player");
        media.FileSelectSwitch = Add<Switch>(page, "Switch file select");
        media.FileSelectPanel = Add<CanvasGroup>(page, "FileSelectPanel");
        media.FileInfoPanel = Add<CanvasGroup>(page, "FileInfoPanel");
        // The progress bar and its text sit inside the file-info panel.
        media.FileProgressBar = Add<Progressbar>(media.FileInfoPanel.transform, "Progressbar");
        media.ProgressText = Txt(media.FileInfoPanel.transform, "ProgressText");
        Btn(page, "Button up", media.OnUpRow);
        Btn(page, "Button down", media.OnDownRow);
        Btn(page, "Button connect check", media.OnAllQuery_ConnectCheck);
        Btn(page, "Button play all", media.OnAllQuery_Play);
        Btn(page, "Button stop all", media.OnAllQuery_STop);
        Btn(page, "Button send all", media.OnAllQuery_FileSend);
    }

    static void BuildMessages(Transform root)
    {
        var cms = Obj("PanelMessage", root).AddComponent<CMSManager>();
        // The dialog starts hidden; its OK button hides it again rather than destroying it.
        cms.dialogPanel = Obj("DialogPanel", cms.transform, false);
        cms.dialogText = Txt(cms.dialogPanel.transform, "Text");
        Btn(cms.dialogPanel.transform, "Button ok", () => cms.dialogPanel.SetActive(false));
        cms.statusText = Txt(cms.transform, "StatusText");
        cms.subtitleText = Txt(cms.transform, "SubtitleText");
        cms.logText = Txt(cms.transform, "LogText");

        var calendar = Obj("Calendar", root).AddComponent<CalendarController>();
        calendar.selectedDateText = Txt(calendar.transform, "SelectedDate");
        // Makes one button per day of calendar.shownMonth as it stands at build time, before the
        // calendar wakes; for example, February of a leap year gives 29 buttons.
        for (int d = 1; d <= DateTime.DaysInMonth(calendar.shownMonth.Year, calendar.shownMonth.Month); d++)
        {
            // Passing null adds no listener in Btn; the click is bound here to the
            // CalendarDateItem created on that button instead.
            var item = Btn(calendar.transform, d.ToString(), null);
            item.onClick.AddListener(item.gameObject.AddComponent<CalendarDateItem>().OnDateItemClick);
        }

        var license = Obj("License", root).AddComponent<LicenseActivation>();
        license.RunSerialMaker = false;   // the key maker is a Windows program that this host can't run
        // LicensePanel holds the key input and its buttons; RegistrationPanel, nested inside it,
        // holds the serial input.
        license.LicensePanel = Obj("LicensePanel", license.transform);
        var panel = license.LicensePanel.transform;
        license.StatusText = Txt(panel, "StatusText");
        license.LicenseKeyInput = Field(panel, "LicenseKeyInput");
        Btn(panel, "Button regist", license.OnRegistLicense);
        Btn(panel, "Button close", license.OnCloseLicenseWindow);
        license.RegistrationPanel = Obj("RegistrationPanel", panel);
        license.SerialInputField = Field(license.RegistrationPanel.transform, "SerialInputField");
        license.ResultText = Txt(license.RegistrationPanel.transform, "ResultText");
        Btn(license.RegistrationPanel.transform, "Button ok", license.OnReistSerial);

        var message = Obj("MessageDialog", root).AddComponent<UIMessageManager>();
        // The dialog starts hidden.
        message.dialogPanel = Obj("DialogPanel", message.transform, false);
        message.messageText = Txt(message.dialogPanel.transform, "Text");
    }

    /// <summary>
    /// Every object gets a RectTransform, and SetParent with worldPositionStays false keeps its
    /// local values. The active flag applies only to the object itself; an inactive ancestor still
    /// keeps it asleep.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var g = new GameObject(name, typeof(RectTransform));
        if (parent != null) g.transform.SetParent(parent, false);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Creates a named child under parent and returns the one component added to it.
    /// </summary>
    static T Add<T>(Transform parent, string name) where T : Component => Obj(name, parent).AddComponent<T>();

    static Text Txt(Transform parent, string name, string text = "")
    {
        var t = Add<Text>(parent, name);
        t.text = text;
        return t;
    }

    /// <summary>
    /// Each button gets a child Text labelled with the button's name; a null click leaves the
    /// button without a listener.
    /// </summary>
    static Button Btn(Transform parent, string name, UnityAction click)
    {
        var b = Add<Button>(parent, name);
        Txt(b.transform, "Text", name);
        if (click != null) b.onClick.AddListener(click);
        return b;
    }

    /// <summary>
    /// The child Text is set as textComponent, so the entered text has somewhere to display.
    /// </summary>
    static InputField Field(Transform parent, string name)
    {
        var f = Add<InputField>(parent, name);
        f.textComponent = Txt(f.transform, "Text");
        return f;
    }

    // hour and minute fields; an edit there is committed as the scene's end-edit events do
    static DatePickerControl Picker(Transform parent, string name, UnityAction changed)
    {
        // inputFieldtime is already created by DatePickerControl's field initializer, so its hour
        // and minute fields can be assigned straight away.
        var p = Add<DatePickerControl>(parent, name);
        p.inputFieldtime.hour = Field(p.transform, "hour");
        p.inputFieldtime.minute = Field(p.transform, "minute");
        // The edited text is discarded; the handler is expected to read the picker itself.
        p.inputFieldtime.hour.onEndEdit.AddListener(_ => changed());
        p.inputFieldtime.minute.onEndEdit.AddListener(_ => changed());
        return p;
    }

    static GameObject Actor(Transform parent, ActorType type)
    {
        // A template for one actor type; the type and name label are set before it is deactivated.
        var item = Add<ItemOperation>(parent, "Actor " + type);
        item.type = type;
        item.nameText = Txt(item.transform, "Name");
        item.gameObject.SetActive(false);
        return item.gameObject;
    }

    static Sprite Icon(string name)
    {
        // A blank 32 by 32 texture with a centre pivot; only the name tells the icons apart.
        var s = Sprite.Create(new Texture2D(32, 32), new Rect(0, 0, 32, 32), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }
}
