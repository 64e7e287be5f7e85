/*
 * Runs a schedule and power-control screen. It waits for DataManager to finish loading, then
 * updates the clock every frame and notices when the day changes. When schedule mode is on and
 * today's weekday is enabled, it fires the start and stop sequences at the set minute. Switches
 * and time pickers write their state into DataManager, which also supplies the per-day times, unit
 * lists, delays and reset times. The start and stop sequences run as coroutines that drive serial
 * devices, PJLinkManager projectors and WolManger PCs in a fixed order, while a wait panel shows
 * progress and both buttons stay locked for an estimated time. A second part places draggable
 * actor icons over a loaded floor-plan image and keeps their positions in ActorArrangeList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DoorClose;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>
/// Meant to exist once in the scene: Initialize stores it in Instance, and the handlers and
/// schedule checks reach the shared state through DataManager.Instance.
/// </summary>
public class UIOperationControl : MonoBehaviour
{
    /// <summary>
    /// Set in Initialize during Awake; a second component of this type would overwrite it.
    /// </summary>
    public static UIOperationControl Instance { get; private set; }

    [Header(">현재날짜")]
    [InspectorLabel("현재 날짜 기준")]
    public int currentYear;
    public int currentMonth;
    public int currentDay;
    [InspectorLabel("가동 날짜...")]
    public int scheduleBaseDay;

    public int currentHour;
    public int currentMinute;
    public int currentSecond;

    /// <summary>
    /// Today's weekday as set by SetDayOfWeek, 0 for Monday through 6 for Sunday; it picks today's
    /// weekday flag and today's entry from DataManager.GetDaySchedule.
    /// </summary>
    public int scheduleDayIndex;

    [Header(">시간 표시")]
    public Text DateText;
    public Text TimeText;

    [InspectorComment("오늘 스캐쥴 여부")]
    public bool isTodayScheduled;

    #region mascrosetting

    [InspectorInfo]
    [Header(">운영서비스 설정")]
    public Switch PcModeSwitch;
    /// <summary>
    /// Mirrors PcModeSwitch; the sequences read the copy in DataManager.bSendWolPower, which the
    /// handler keeps equal.
    /// </summary>
    public bool isPcModeOn;

    public Switch ProjectorModeSwitch;
    public bool isProjectorModeOn;

    public Button StartButton;
    public Button StopButton;

    [InspectorInfo]
    [InspectorRemark("운영 스캐쥴 가동 여부")]
    public Switch ScheduleModeSwitch;
    /// <summary>
    /// Gates the schedule checks in Tick; the clock display keeps running when it is false.
    /// </summary>
    public bool isScheduleModeOn;

    [Header(">요일 활성화")]
    public Switch MondaySwitch;
    public Switch TuesdaySwitch;
    public Switch WednesdaySwitch;
    public Switch ThursdaySwitch;
    public Switch FridaySwitch;
    public Switch SaturdaySwitch;
    public Switch SundaySwitch;

    // 운영시간 설정
    [InspectorLabel("스캐쥴 시간 설정")]
    public DatePickerControl StartTimePicker;
    public DatePickerControl EndTimePicker;

    [InspectorInfo]
    [InspectorLabel("도면 등록")]
    public Canvas DrawingCanvas;
    public RawImage DrawingImage;

    [InspectorLabel("운영액터")]
    public Switch ActorModeSwitch;
    public bool isActorEditMode;

    public GameObject ActorRoot;
    public GameObject PcActorPrefab;
    public GameObject ProjectorActorPrefab;
    public GameObject PlayerActorPrefab;
    /// <summary>
    /// Live actor components in creation order; RefreshActorArrangement rebuilds ActorArrangeList
    /// from this list.
    /// </summary>
    public List<ItemOperation> ActorItems;

    [Header(">배치정보")]
    public List<ActorArrangeData> ActorArrangeList;

    #endregion

    public GameObject LoadingPanel;

    public bool isLoaded = false;

    #region delayServiceBtnEnable   

    /// <summary>
    /// Estimated duration in seconds of the current start or stop sequence, including a 20% margin;
    /// both the button re-enable Invoke and the progress percentage use it.
    /// </summary>
    float fServiceWaitTime;
    public GameObject ServiceWaitPanel;
    public Text ServiceProgressText;
    public bool isServiceWaiting = false;
    /// <summary>
    /// Seconds since the wait panel opened, advanced by Tick and reset to 0 when a sequence begins.
    /// </summary>
    float fCurWaitingTime;
    /// <summary>
    /// Seconds budgeted per projector in the wait estimates of OnBtnStartService and
    /// OnBtnStopService.
    /// </summary>
    const float ProjectorPerUnitDelay = 0.6f;
    #endregion

    float fCheckTemp;

    [Header(">요일별 편집 선택 요일 (0=월..6=일)")]
    public int selectedDayIndex;

    [InspectorLabel("시작 및 종료시간 설정여부")]
    public bool isStartTriggered;
    public bool isStopTriggered;

    [Header(">위젯 운영시간")]
    public string operationTimeText = "";

    [Header(">현재 리셋타임")]
    public int currentResetHour = -1;
    public int currentResetMinute = -1;

    /// <summary>
    /// Win32 advapi32 call; its arguments are target machine, message, timeout in seconds, whether
    /// to force applications closed, and whether to reboot.
    /// </summary>
    [DllImport("advapi32.dll", EntryPoint = "InitiateSystemShutdown")]
    public static extern void InitiateSystemShutdown(string lpMachineName, string lpMessage, int dwTimeout, bool bForceAppsClosed, bool bRebootAfterShutdown);

    void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        Instance = this;
        // The loading panel stays up until Start finds the data ready and calls
        // delayLoadingComplete.
        LoadingPanel.SetActive(true);

        // The lists are replaced here, so any values assigned in the inspector are dropped at
        // Awake.
        ActorItems = new List<ItemOperation>();
        ActorArrangeList = new List<ActorArrangeData>();

        // Each switch is optional; a missing reference only skips wiring its listener, but the
        // matching Set…Switch method would still dereference it.
        if (PcModeSwitch != null)
            PcModeSwitch.OnValueChanged.AddListener(OnRunPCModeSwitchChanged);
        if (ProjectorModeSwitch != null)
            ProjectorModeSwitch.OnValueChanged.AddListener(OnRunProjectorModeSwitchChanged);
        if (ActorModeSwitch != null)
            ActorModeSwitch.OnValueChanged.AddListener(OnRunActorModeSwitchChanged);

        if (ScheduleModeSwitch != null)
            ScheduleModeSwitch.OnValueChanged.AddListener(OnRunScheduleModeSwitchChanged);

        if (MondaySwitch != null)
            MondaySwitch.OnValueChanged.AddListener(OnMondaySwitchChanged);
        if (TuesdaySwitch != null)
            TuesdaySwitch.OnValueChanged.AddListener(OnTuesdaySwitchChanged);
        if (WednesdaySwitch != null)
            WednesdaySwitch.OnValueChanged.AddListener(OnWednesdaySwitchChanged);
        if (ThursdaySwitch != null)
            ThursdaySwitch.OnValueChanged.AddListener(OnThursdaySwitchChanged);
        if (FridaySwitch != null)
            FridaySwitch.OnValueChanged.AddListener(OnFridaySwitchChanged);
        if (SaturdaySwitch != null)
            SaturdaySwitch.OnValueChanged.AddListener(OnSaturdaySwitchChanged);
        if (SundaySwitch != null)
            SundaySwitch.OnValueChanged.AddListener(OnSundaySwitchChanged);
    }

    /// <summary>
    /// Polls every 10 ms until DataManager reports loading complete, then takes the date snapshot,
    /// waits half a second and only then opens the isLoaded gate that Tick and SendScheduleStatus
    /// need. The loop runs its body once after the data is ready and then exits.
    /// </summary>
    IEnumerator Start()
    {
        while (true)
        {
            if (!DataManager.Instance.isDataLoadingComplete)
            {
                yield return new WaitForSeconds(0.01f);
                continue;
            }
            InitData();
            yield return new WaitForSeconds(0.5f);
            delayLoadingComplete();
            yield return null;
            break;
        }
    }
    /// <summary>
    /// Hides the loading panel and sets isLoaded, after which Tick starts doing work.
    /// </summary>
    void delayLoadingComplete()
    {
        LoadingPanel.SetActive(false);
        isLoaded = true;
    }
    public void OnEnterMenu()
    {
        UnityEngine.Debug.Log("<color=green> [UIMediaPlayerControl] OnEnterMenu </color>");
    }
    public void OnExitMenu()
    {
        UnityEngine.Debug.Log("<color=green> [UIMediaPlayerControl] OnExit </color>");
    }
    /// <summary>
    /// Takes a fresh snapshot of date and time, recomputes the weekday index, and clears the
    /// per-day latches (start, stop, last reset) so the day's times can fire again. It is called at
    /// load, when the day changes and from EndScheduleMode.
    /// </summary>
    void InitData()
    {
        DateTime curTime = System.DateTime.Now;
        currentYear = curTime.Year;
        currentMonth = curTime.Month;
        currentDay = curTime.Day;
        scheduleBaseDay = currentDay;
        SetDayOfWeek(DateTime.Now);

        TimeSpan currentTime = DateTime.Now.TimeOfDay;
        currentHour = currentTime.Hours;
        currentMinute = currentTime.Minutes;
        currentSecond = currentTime.Seconds;
        isTodayScheduled = false;

        isStartTriggered = false;
        isStopTriggered = false;
        currentResetHour = -1;
        currentResetMinute = -1;

    }

    /// <summary>
    /// Changes the switch rather than the flags; the flags follow through the OnValueChanged
    /// listener added in Initialize when the switch raises that event.
    /// </summary>
    public void SetPcModeSwitch(bool isOn)
    {
        PcModeSwitch.IsOn = isOn;
    }

    #region operation

    /// <summary>스위치 값이 변경됐을 때 바꿔주는 함수</summary>
    protected virtual void OnRunPCModeSwitchChanged(bool isOn)
    {

        // Both flags take the switch value; OnBtnStartService and the coroutines read
        // DataManager.bSendWolPower to decide whether PCs are included.
        if (isOn)
        {
            isPcModeOn = true;
            DataManager.Instance.bSendWolPower = true;
        }
        else
        {
            isPcModeOn = false;
            DataManager.Instance.bSendWolPower = false;
        }
    }

    public void SetProjectorModeSwitch(bool isOn)
    {
        ProjectorModeSwitch.IsOn = isOn;
    }

    /// <summary>스위치 값이 변경됐을 때 바꿔주는 함수</summary>
    protected virtual void OnRunProjectorModeSwitchChanged(bool isOn)
    {

        // DataManager.bSendProjectorPower decides whether projectors are counted in the estimates
        // and sent power commands in every sequence.
        if (isOn)
        {
            isProjectorModeOn = true;
            DataManager.Instance.bSendProjectorPower = true;
        }
        else
        {
            isProjectorModeOn = false;
            DataManager.Instance.bSendProjectorPower = false;
        }
    }

    /// <summary>
    /// Per-PC seconds for the start estimate: WolManger's projectorWolWait_SendDelay when the
    /// manager exists and that value is positive, otherwise 1 second.
    /// </summary>
    float GetPcOnPerUnitDelay()
    {
        if (WolManger.Instance != null && WolManger.Instance.projectorWolWait_SendDelay > 0)
            return WolManger.Instance.projectorWolWait_SendDelay;
        return 1f;
    }

    void Update()
    {
        Tick();
    }

    /// <summary>
    /// Called from Update each frame and does nothing until loaded. It advances the progress
    /// display, then refreshes the clock and checks for a new day, and runs the schedule checks
    /// only when schedule mode is on.
    /// </summary>
    public void Tick()
    {
        if (!isLoaded)
            return;
        if (isServiceWaiting)
        {
            fCurWaitingTime += Time.deltaTime;

            float maxTime = fServiceWaitTime;
            // Guards the division below so an estimate of 0 or less cannot divide by zero.
            if (maxTime <= 0) maxTime = 1;
            if (ServiceProgressText != null)
            {
                // Example: with fServiceWaitTime 54 and 27 seconds elapsed this shows 50%; the
                // clamp holds it at 100% if the re-enable Invoke arrives later than the estimate.
                var percent = Mathf.Clamp((int)((fCurWaitingTime / maxTime) * 100), 0, 100);
                ServiceProgressText.text = percent.ToString() + "%";
            }
        }

        fCheckTemp += Time.deltaTime;
        UpdateTimeCheck();
        UpdateTimeUI();

        if (!isScheduleModeOn)
            return;

        // Today's weekday flag is checked again on every frame, so turning a weekday switch off
        // takes effect immediately.
        if(IsTodayScheduleActive())
        {
            isTodayScheduled = true;
            CheckScheduleTime();
        }
        else
        {
            isTodayScheduled = false;
        }
    }  

    public void OnPanelOpened()
    {
    }
    public void OnPanelClosed()
    {
    }

    /// <summary>
    /// Copies the current time into the fields read by UpdateTimeUI, CheckScheduleTime and
    /// CheckResetTime.
    /// </summary>
    void UpdateTimeCheck()
    {
        TimeSpan currentTime = DateTime.Now.TimeOfDay;
        currentHour = currentTime.Hours;
        currentMinute = currentTime.Minutes;
        currentSecond = currentTime.Seconds;

        DateTime now = DateTime.Now;
        // Comparing day-of-month detects the change to a new day, because consecutive dates always
        // have different day numbers, including at the end of a month.
        if (now.Day != scheduleBaseDay)
        {
            UnityEngine.Debug.Log("<color=yellow> daya changed today :" + now.ToString() + " oldday:" + scheduleBaseDay.ToString() + " </color>");
            isLoaded = false;
            // InitData recomputes scheduleDayIndex and clears the start, stop and reset latches,
            // so the new day's schedule can fire.
            InitData();
            OnDayChanged();
            isLoaded = true;
        }

    }

    /// <summary>
    /// Each Text field is optional and is skipped when unassigned. The start and end texts show
    /// startHour and endHour, which hold the day being edited, not necessarily today's schedule.
    /// </summary>
    void UpdateTimeUI()
    {  
        if (TimeText)
        { 
           TimeText.text = currentHour.ToString("D2") + ":" + currentMinute.ToString("D2")+":"+ currentSecond.ToString("D2"); 
        }

        if (DateText)
        {
            DateText.text = currentYear.ToString() + "년 " + currentMonth.ToString() + "월 " + currentDay + "일 " + "\n" + dayOfWeekText + "요일 ";
        }

        // Operation

         if (StartTimeText)
         {
             StartTimeText.text = startHour.ToString("D2") + ":" + startMinute.ToString("D2");
         }

         if (EndTimeText)
         {
             EndTimeText.text = endHour.ToString("D2") + ":" + endMinute.ToString("D2");
         }
    }

    public void OnDayChanged()
    {
        UnityEngine.Debug.Log("<color=yellow> OnChangeDayEventProcess </color>");
    }

    public int startHour = 0;
    public int startMinute = 0;
    
    public int endHour = 0;
    public int endMinute = 0;
   

    public Text StartTimeText; // 선택된 날의 운영시간 시작시간
    public Text EndTimeText; // 선택된 날의 운영시간 종료시간

    /// <summary>
    /// Stores the time and pushes it into the picker, keeping the picker's date and seconds; it
    /// does not write DataManager, unlike OnChangeStartTime. The DateTime constructor throws
    /// ArgumentOutOfRangeException for an hour outside 0–23 or a minute outside 0–59.
    /// </summary>
    public void SetStartTime(int hour, int min)
    {
        UnityEngine.Debug.Log(">OnSetStartTime hour:" + hour.ToString() + "  min :" + min.ToString());
        startHour = hour;
        startMinute = min;

        if (StartTimePicker)
        {
            StartTimePicker.m_curTime = new DateTime(StartTimePicker.m_curTime.Year, StartTimePicker.m_curTime.Month, StartTimePicker.m_curTime.Day, hour, min, StartTimePicker.m_curTime.Second);
            StartTimePicker.ProcessTimeInput();
        }
    }

    /// <summary>
    /// Same as SetStartTime for the end picker, without the log line.
    /// </summary>
    public void SetEndTime(int hour, int min)
    {       
        endHour = hour;
        endMinute = min;

        if (EndTimePicker)
        {
            EndTimePicker.m_curTime = new DateTime(EndTimePicker.m_curTime.Year, EndTimePicker.m_curTime.Month, EndTimePicker.m_curTime.Day, hour, min, EndTimePicker.m_curTime.Second);
            EndTimePicker.ProcessTimeInput();
        }
    }
    /// <summary>
    /// Reads the picker's hour and minute text; Convert.ToInt32 throws FormatException on
    /// non-numeric text. In per-day mode the value goes into the entry for selectedDayIndex after
    /// ChangeDayScheduleData; otherwise it goes into DataManager's shared start time.
    /// </summary>
    public void OnChangeStartTime()
    {
        if (StartTimePicker)
        {
            UnityEngine.Debug.Log(">startPicker.inputFieldTime.hour :" + StartTimePicker.inputFieldtime.hour);
           
            startHour = Convert.ToInt32(StartTimePicker.inputFieldtime.hour.text);
            startMinute = Convert.ToInt32(StartTimePicker.inputFieldtime.minute.text);

            if (DataManager.Instance.IsUsingByDay)
            {
                DataManager.Instance.ChangeDayScheduleData();
                DayScheduleData schedule = DataManager.Instance.m_dayScheduleDatas[selectedDayIndex];
                schedule.startHour = startHour;
                schedule.startMin = startMinute;
            }
            else
            {
                DataManager.Instance.startHour = startHour;
                DataManager.Instance.startMin = startMinute;
            }

            // The order check compares hours only: a 09:00 start with a 08:30 end shows the
            // message, but a 09:30 start with a 09:10 end does not.
            if (endHour < startHour)
            {
                CMSManager.Instance.UpdateSiteProcessTxt("", true);
            }
        }
    }
    /// <summary>
    /// Mirror of OnChangeStartTime for the end time, writing endHour and endMin into the same
    /// destination that the per-day mode selects.
    /// </summary>
    public void OnChangeEndTime()
    {
        if (EndTimePicker)
        {
            endHour = Convert.ToInt32(EndTimePicker.inputFieldtime.hour.text);
            endMinute = Convert.ToInt32(EndTimePicker.inputFieldtime.minute.text);
            if (DataManager.Instance.IsUsingByDay)
            { 
                DataManager.Instance.ChangeDayScheduleData();
                DayScheduleData schedule = DataManager.Instance.m_dayScheduleDatas[selectedDayIndex];
                schedule.endHour = endHour;
                schedule.endMin = endMinute;
            }
            else
            {
                DataManager.Instance.endHour = endHour;
                DataManager.Instance.endMin = endMinute;
            }

            if (endHour < startHour)
            {
                CMSManager.Instance.UpdateSiteProcessTxt("", true);
            }
        }
    }

    /// <summary>
    /// Switches DataManager between per-day and shared times, then reloads the pickers for the
    /// selected day from the new source.
    /// </summary>
    public void SetPerDayEditMode(bool isOn)
    {
        DataManager.Instance.IsUsingByDay = isOn;
        DataManager.Instance.ChangeDayScheduleData();
        RefreshDayTimes();
    }

    public void SelectDay(int _day)
    {
        // Indices outside 0..6 are ignored, which leaves the selection and the pickers unchanged.
        if(_day < 0 || _day > 6)
            return;
        selectedDayIndex = _day;
        RefreshDayTimes();
    }

    /// <summary>
    /// Goes through SetStartTime and SetEndTime, so the fields and pickers change but DataManager
    /// is not written back.
    /// </summary>
    public void RefreshDayTimes()
    {
        int hour_start, min_start, hour_end, min_end;
        DataManager.Instance.GetDaySchedule(selectedDayIndex, out hour_start, out min_start, out hour_end, out min_end);
        SetStartTime(hour_start, min_start);
        SetEndTime(hour_end, min_end);
    }

    #endregion

    #region OnOff Mode Toggle change
    /// <summary>
    /// Each weekday works the same way: the Set…Switch method drives the switch, and its handler
    /// copies isOn into that weekday's DataManager flag, which IsTodayScheduleActive and
    /// isSelectDay read.
    /// </summary>
    public void SetMondaySwitch(bool isOn)
    {
        MondaySwitch.IsOn = isOn;
    }

    protected virtual void OnMondaySwitchChanged(bool isOn)
    {
        if (isOn)
            DataManager.Instance.bMon = true;
        else
            DataManager.Instance.bMon = false;
    }

    public void SetTuesdaySwitch(bool isOn)
    {
        TuesdaySwitch.IsOn = isOn;
    }

    protected virtual void OnTuesdaySwitchChanged(bool isOn)
    {
        if (isOn)
            DataManager.Instance.bTue = true;

        else
            DataManager.Instance.bTue = false;
    }

    public void SetWednesdaySwitch(bool isOn)
    {
        WednesdaySwitch.IsOn = isOn;
    }

    protected virtual void OnWednesdaySwitchChanged(bool isOn)
    {
        if (isOn)
            DataManager.Instance.bWen = true;
        else
            DataManager.Instance.bWen = false;
    }

    public void SetThursdaySwitch(bool isOn)
    {
        ThursdaySwitch.IsOn = isOn;
    }

    protected virtual void OnThursdaySwitchChanged(bool isOn)
    {
        if (isOn)
            DataManager.Instance.bThr = true;
        else
            DataManager.Instance.bThr = false;
    }

    public void SetFridaySwitch(bool isOn)
    {
        FridaySwitch.IsOn = isOn;
    }

    protected virtual void OnFridaySwitchChanged(bool isOn)
    {
        if (isOn)
            DataManager.Instance.bFri = true;
        else
            DataManager.Instance.bFri = false;
    }

    public void SetSaturdaySwitch(bool isOn)
    {
        SaturdaySwitch.IsOn = isOn;
    }

    protected virtual void OnSaturdaySwitchChanged(bool isOn)
    {
        if (isOn)
            DataManager.Instance.bSat = true;
        else
            DataManager.Instance.bSat = false;
    }

    public void SetSundaySwitch(bool isOn)
    {
        SundaySwitch.IsOn = isOn;
    }

    protected virtual void OnSundaySwitchChanged(bool isOn)
    {
        if (isOn)
            DataManager.Instance.bSun = true;
        else
            DataManager.Instance.bSun = false;
    }
   
    // 요일중 하나라도 선택됐는지 
    bool isSelectDay()
    {
        // True when at least one weekday flag is set; schedule mode will not turn on without one.
        if(DataManager.Instance.bMon || DataManager.Instance.bTue || DataManager.Instance.bWen || DataManager.Instance.bThr ||
            DataManager.Instance.bFri || DataManager.Instance.bSat || DataManager.Instance.bSun)
        {
            return true;
        }

        return false;
    }

    #endregion

    #region OnOff Mode Schedule
    public void SetScheduleModeSwitch(bool isOn)
    {
        ScheduleModeSwitch.IsOn = isOn;
    }

    /// <summary>스위치 값이 변경됐을 때 바꿔주는 함수</summary>
    protected virtual void OnRunScheduleModeSwitchChanged(bool isOn)
    {
        // The guard checks the stored mode, not isOn: while schedule mode is off and no weekday is
        // enabled, any change is refused, the message is shown and the switch is pushed back off.
        if (!isScheduleModeOn && !isSelectDay())
        {
            CMSManager.Instance.UpdateSiteProcessTxt("", true);
            SetScheduleModeSwitch(false);
            return;
        }

        if (isOn)
        {
            isScheduleModeOn = true;
            DataManager.Instance.bSendScheduleMode = true;
            StartScheduleMode();
        }
        else
        {
            isScheduleModeOn = false;
            DataManager.Instance.bSendScheduleMode = false;
            EndScheduleMode();
        }
    }

    /// <summary>
    /// Tells ORTCPMultiServer today's window as zero-padded "HH:MM" strings, so 9 and 5 become
    /// "09:05"; it uses scheduleDayIndex, not the weekday selected for editing.
    /// </summary>
    public void StartScheduleMode()
    {
        UnityEngine.Debug.Log("<color=yellow> OnStart_ScheduleMode </color>");

        int hour_start, min_start, hour_end, min_end;
        DataManager.Instance.GetDaySchedule(scheduleDayIndex, out hour_start, out min_start, out hour_end, out min_end);
        ORTCPMultiServer.Instance.StartMultiURLPageProcess("true", hour_start.ToString("D2") + ":" + min_start.ToString("D2"), hour_end.ToString("D2") + ":" + min_end.ToString("D2"));

    }
    public void EndScheduleMode()
    {
        UnityEngine.Debug.Log("<color=yellow> OnEnd_ScheduleMode </color>");
        // Clearing the latches here means that if schedule mode is turned back on later the same
        // day, the start and stop times can fire again.
        InitData();

        ORTCPMultiServer.Instance.StartMultiURLPageProcess("false", "", "");
    }
    #endregion

    #region 스캐쥴 작동

    /// <summary>
    /// Totals projector and PC entries over units whose isUse is set. A null unit list gives 0 and
    /// 0, and null units or null sublists are skipped. Example: two used units with 3 and 2
    /// projectors give 5.
    /// </summary>
    void GetUnitCounts(out int _projUnit, out int _pcUnit)
    {
        _projUnit = 0;
        _pcUnit = 0;

        var units = DataManager.Instance.m_unitLists;
        if (units == null) return;

        for (int i = 0; i < units.Count; i++)
        {
            var u = units[i];
            if (u == null) continue;
            if (!u.isUse) continue;

            if (u.itemProjectorDatas != null) _projUnit += u.itemProjectorDatas.Count;
            if (u.itemPCDatas != null) _pcUnit += u.itemPCDatas.Count;
        }
    }

    /// <summary>
    /// Locks both buttons, estimates how long the start sequence takes, and opens the wait panel;
    /// the group argument is only logged.
    /// </summary>
    public void OnBtnStartService(bool group=false)
    {
        UnityEngine.Debug.Log(">OnBtnStartService group:"+ group.ToString());
        StartButton.interactable = false;
        StopButton.interactable = false;
      
        float fStart = DataManager.Instance.projectorWait_StartDelay; // 예: 30
        int projUnit, pcUnit;
        GetUnitCounts(out projUnit, out pcUnit);
        float totalProjectorTime = (DataManager.Instance.bSendProjectorPower) ? (projUnit * ProjectorPerUnitDelay) : 0f;
        float totalPcTime = (DataManager.Instance.bSendWolPower) ? (pcUnit * (GetPcOnPerUnitDelay())) : 0f;

        // Example: start delay 30, 5 projectors at 0.6 s and 4 PCs at 1 s with both powers on
        // gives 30 + 3 + 4 = 37 seconds.
        float oneSend = fStart + totalProjectorTime + totalPcTime;

        if (DataManager.Instance.isSendTwice)
        {
            // Sending twice adds the gap between the two sends plus a second projector pass: with
            // a gap of 5 the example becomes 37 + 5 + 3 = 45.
            oneSend += DataManager.Instance.fSendDealyTime + totalProjectorTime;
        }

        // 20% margin over the estimate, so the example locks the buttons for 54 seconds.
        fServiceWaitTime = oneSend * 1.2f;

        // The buttons re-enable on this timer alone, whatever point the coroutine has reached.
        Invoke("onDelayServiceBtnClickEnable", fServiceWaitTime);

  
        ServiceWaitPanel.SetActive(true);
        isServiceWaiting = true;
        fCurWaitingTime = 0;
        StartCoroutine("OnEventStartSchedule");

    }

    /// <summary>
    /// Like the start estimate but without a PC term: end delay 20 and 5 projectors give 23, and
    /// sending twice with a gap of 5 gives 31, so 37.2 seconds after the margin.
    /// </summary>
    public void OnBtnStopService(bool group=false)
    {
        UnityEngine.Debug.Log(">OnBtnStopService group:"+ group.ToString());
        StartButton.interactable = false;
        StopButton.interactable = false;

       
        float fEnd = DataManager.Instance.projectorWait_EndDelay;
        int projUnit, pcUnit;
        GetUnitCounts(out projUnit, out pcUnit);

        float totalProjectorTime = (DataManager.Instance.bSendProjectorPower) ? (projUnit * ProjectorPerUnitDelay) : 0f;

        float oneSend = fEnd + totalProjectorTime;

        
        if (DataManager.Instance.isSendTwice)
        {
           oneSend += DataManager.Instance.fSendDealyTime + totalProjectorTime;
        }
        fServiceWaitTime = oneSend * 1.2f;

        Invoke("onDelayServiceBtnClickEnable", fServiceWaitTime);
        ServiceWaitPanel.SetActive(true);
        isServiceWaiting = true;
        fCurWaitingTime = 0;
        StartCoroutine("OnEventEndSchedule");
    }

    /// <summary>
    /// Runs when the estimated wait ends: it closes the panel, unlocks both buttons and optionally
    /// starts a projector status check.
    /// </summary>
    void onDelayServiceBtnClickEnable()
    {
        CMSManager.Instance.UpdateSiteProcessTxt("", false);
        ServiceWaitPanel.SetActive(false);
        isServiceWaiting = false;

        StartButton.interactable = true;
        StopButton.interactable = true;
        OnDelayPreojectCheck();
    }

    void OnDelayPreojectCheck()
    {
        // Only when the projector status check is enabled in DataManager; pending PJLink queries
        // are cancelled before a fresh power query of all projectors.
        if (DataManager.Instance.isChekcProjStaus)
        {
            CMSManager.Instance.UpdateSiteProcessTxt("", false);
            PJLinkManager.Instance.CancelPendingQueries();
            PJLinkManager.Instance.OnAllQuery_PowerCheck(false, "");
        }
    }
    #endregion

    #region [스캐쥴 확인]

    /// <summary>
    /// Maps scheduleDayIndex 0..6 (Monday to Sunday) to DataManager's weekday flags; any other
    /// value counts as not scheduled.
    /// </summary>
    public bool IsTodayScheduleActive()
    {
        if (scheduleDayIndex == 0)
            return DataManager.Instance.bMon;
        else if (scheduleDayIndex == 1)
            return DataManager.Instance.bTue;
        else if (scheduleDayIndex == 2)
            return DataManager.Instance.bWen;
        else if (scheduleDayIndex == 3)
            return DataManager.Instance.bThr;
        else if (scheduleDayIndex == 4)
            return DataManager.Instance.bFri;
        else if (scheduleDayIndex == 5)
            return DataManager.Instance.bSat;
        else if (scheduleDayIndex == 6)
            return DataManager.Instance.bSun;

        return false;
    }


    /// <summary>
    /// Runs every frame while today is scheduled, and the times are matched only to the minute. If
    /// no frame runs during the start minute, for example when loading finishes at 09:01 for a
    /// 09:00 start, the start sequence does not fire that day.
    /// </summary>
    public void CheckScheduleTime()
    {
        int cur_Hour = Instance.currentHour;
        int cur_Min = Instance.currentMinute;

        int start_Hour, start_Min, end_Hour, end_Min;
        DataManager.Instance.GetDaySchedule(scheduleDayIndex, out start_Hour, out start_Min, out end_Hour, out end_Min);

        if (!isStartTriggered)
        {
            if (start_Hour == cur_Hour && start_Min == cur_Min)
            {
                UnityEngine.Debug.Log("###[start 2_1] curHour : " + cur_Hour.ToString() + " startHour :" + start_Hour.ToString() + " startMin :" + start_Min.ToString() + " curMin:" + cur_Min.ToString());

                isStartTriggered = true;
                OnBtnStartService();
            }
        }

        if (!isStopTriggered)
        {
            if (end_Hour == cur_Hour && cur_Min == end_Min)
            {
                isStopTriggered = true;
                OnBtnStopService();
            }
        }
        // The reset window is checked by hour only and includes both ends: with 09:30 to 18:15,
        // any time from 09:00 through 18:59 qualifies.
        if (cur_Hour <= end_Hour && cur_Hour >= start_Hour)
        {
            CheckResetTime();
        }
    }

    /// <summary>
    /// Each enabled reset time whose hour and minute equal the current time fires once. It stops
    /// the serial devices, powers projectors on when enabled, and schedules OnDelaySerialOFF after
    /// that entry's fDelay seconds.
    /// </summary>
    public void CheckResetTime()
    {
        for (int i = 0; i < DataManager.Instance.resetTimeDatas.Count; i++)
        {
            if (!DataManager.Instance.resetTimeDatas[i].isUse)
                continue;

            int reset_Hour = DataManager.Instance.resetTimeDatas[i].hour;
            int reset_Min = DataManager.Instance.resetTimeDatas[i].min;

            // Skips the reset that already fired, so later frames of the same minute do not repeat
            // it; a second entry with the same time is skipped for the same reason.
            if (currentResetHour == reset_Hour && currentResetMinute == reset_Min)
                continue;

            int cur_Hour = Instance.currentHour;
            int cur_Min = Instance.currentMinute;
            if (reset_Hour == cur_Hour && reset_Min == cur_Min)
            {
                UnityEngine.Debug.Log("====>3");

                currentResetHour = reset_Hour;
                currentResetMinute = reset_Min;
                UnityEngine.Debug.Log("###[start SerialReset=> curResetHour : " + currentResetHour.ToString() + " curResetMin :" + currentResetMinute.ToString());

                StartCoroutine("OnEventStartSerialSchedule");
                if (DataManager.Instance.bSendProjectorPower)
                {
                    CMSManager.Instance.UpdateSiteProcessTxt("", false);
                    PJLinkManager.Instance.OnAllQuery_PowerOn(false, "");
                }

                Invoke("OnDelaySerialOFF", DataManager.Instance.resetTimeDatas[i].fDelay);
            }
        }


    }

    /// <summary>
    /// Stops the serial devices only when DataManager's IsContol_CloseOperation check passes; the
    /// coroutine ends on the next frame.
    /// </summary>
    IEnumerator OnEventStartSerialSchedule()
    {
        UnityEngine.Debug.Log("###[stop SerialReset");
        if (DataManager.Instance.IsContol_CloseOperation())
        {
            CMSManager.Instance.UpdateSiteProcessTxt("", false);
            SerialGroup.Instance.OnSTOP_SerialDevices(false, "");
        }


        yield return null;
    }

    /// <summary>
    /// Counterpart of the reset start: brings the serial devices back and powers projectors off
    /// when projector power is enabled.
    /// </summary>
    void OnDelaySerialOFF()
    {
        StartCoroutine("OnEventEndSerialSchedule");
        if (DataManager.Instance.bSendProjectorPower)
        {
            CMSManager.Instance.UpdateSiteProcessTxt("", false);
            PJLinkManager.Instance.OnAllQuery_PowerOff(false, "");
        }
    }

    IEnumerator OnEventEndSerialSchedule()
    {
        if (DataManager.Instance.IsContol_CloseOperation())
        {
            CMSManager.Instance.UpdateSiteProcessTxt("", false);
            SerialGroup.Instance.OnLead_SerialDevices(false, "");
        }

        yield return null;
    }
    #endregion

    #region 운영 프로세스 진행


    #region PC ON

    /// <summary> PC 전원 ON/OFF </summary>
    IEnumerator OnEventStartSchedule()
    {

        // Start order: stop the serial devices, switch the projectors on (a second time after
        // fSendDealyTime when sending twice), wait, then wake the PCs through WolManger.
        UnityEngine.Debug.Log("<color=yellow> #### OnEventStartSchedule .....</color>");
        CMSManager.Instance.UpdateSiteProcessTxt("", false);

        // 1단계 : COM PORT 제어 정류장 QR, FlipClock 활성
        if (DataManager.Instance.IsContol_CloseOperation())
        {
            CMSManager.Instance.UpdateSiteProcessTxt("", false);
            SerialGroup.Instance.OnSTOP_SerialDevices(false, "");
        }
        yield return new WaitForSeconds(0.2f);

        // 2단계 : 프로젝터 ON : 유닛단위로 명령 전달
        if (DataManager.Instance.bSendProjectorPower)
        {
            int delayCnt = 0;
            CMSManager.Instance.UpdateSiteProcessTxt("", false);
            if (DataManager.Instance.bSendWolPower)
            {
                // The projector warm-up wait applies only when PCs are also powered: with a start
                // delay of 30 the PCs wake about 30 seconds after the projector command, and with
                // PCs off delayCnt stays 0.
                delayCnt = DataManager.Instance.projectorWait_StartDelay;
                CMSManager.Instance.UpdateSiteProcessTxt(delayCnt.ToString() + "초 후에 PC 전원을 가동 합니다. ", false);
            }
                
            
            // Pending PJLink queries are cancelled, then there is a 0.1 s pause before each
            // power-on broadcast.
            PJLinkManager.Instance.CancelPendingQueries();
            yield return new WaitForSeconds(0.1f);
            PJLinkManager.Instance.OnAllQuery_PowerOn(false, "");

            // 송신 2번 할 때는 딜레이만큼 대기
            if (DataManager.Instance.isSendTwice)
            {
                yield return new WaitForSeconds(DataManager.Instance.fSendDealyTime);
                PJLinkManager.Instance.CancelPendingQueries();
                yield return new WaitForSeconds(0.1f);
                PJLinkManager.Instance.OnAllQuery_PowerOn(false, "");
            }

            yield return new WaitForSeconds(delayCnt);
        }
        yield return new WaitForSeconds(0.2f);
        

        // 3단계 : PC ON
        if (DataManager.Instance.bSendWolPower)
        {           
            // This step runs even when projector power is off, then only after the fixed 0.2 s
            // pause.
            CMSManager.Instance.UpdateSiteProcessTxt("", false);
            WolManger.Instance.OnAllQuery_PowerON(false, "");
        }
        yield return new WaitForSeconds(0.1f);
        yield return null;
    }

    #endregion

    #region PC OFF
    /// <summary> PC 전원 ON/OFF </summary>
    IEnumerator OnEventEndSchedule()
    {
        // Stop order, the reverse of start: serial devices, PCs off, an optional wait, projectors
        // off, then an optional shutdown of this machine.
        CMSManager.Instance.UpdateSiteProcessTxt("", false);
        yield return new WaitForSeconds(0.2f);

        UnityEngine.Debug.Log("<color=yellow> ##### OnEventEndSchedule ..... </color>");

        // 1단계 : COM PORT 제어 (관리 PC ON -> 제어장치)
        if (DataManager.Instance.IsContol_CloseOperation())
        {
            CMSManager.Instance.UpdateSiteProcessTxt("", false);
            SerialGroup.Instance.OnLead_SerialDevices(false, "");
        }
            
        // 2단계 : 기본 PC 종료
        float fdelay = 0;
        if (DataManager.Instance.bSendWolPower)
        {
            CMSManager.Instance.UpdateSiteProcessTxt("", false);
            WolManger.Instance.OnAllQuery_PowerOFF(false, "");
            

            // 모두 종료인경우 딜레이 없이 다음단계로
            if (DataManager.Instance.bSendProjectorPower)
            {
                // The wait before projector power-off happens only when both PCs and projectors
                // are controlled; with PCs only, or projectors only, no end delay is applied.
                fdelay = DataManager.Instance.projectorWait_EndDelay;
                CMSManager.Instance.UpdateSiteProcessTxt(fdelay.ToString() + "초 후에 프로젝터 전원을 종료 합니다. ", false);

                yield return new WaitForSeconds(fdelay);
            }
        }
        yield return new WaitForSeconds(0.1f);

        // 3단계 : 프로젝터 OFF 유닛단위로 명령 전달
        if (DataManager.Instance.bSendProjectorPower)
        {
            CMSManager.Instance.UpdateSiteProcessTxt("", false);
            // As in the start sequence, pending queries are cancelled and there is a short pause
            // before each power-off broadcast.
            PJLinkManager.Instance.CancelPendingQueries();
            yield return new WaitForSeconds(0.1f);
            PJLinkManager.Instance.OnAllQuery_PowerOff(false, "");

            if (DataManager.Instance.isSendTwice)
            {
                yield return new WaitForSeconds(DataManager.Instance.fSendDealyTime);
                PJLinkManager.Instance.CancelPendingQueries();
                yield return new WaitForSeconds(0.1f);
                PJLinkManager.Instance.OnAllQuery_PowerOff(false, "");
            }
               
        }
        
        // 4단계 : 중앙 PC 종료      
        yield return new WaitForSeconds(0.1f);

        // IsAfterCloseTime is a hold in seconds before shutdown; only a positive value schedules
        // it, and 0 or a negative value leaves the machine running.
        float fHoldTime = DataManager.Instance.IsAfterCloseTime;
        if (fHoldTime !=0 && fHoldTime > 0)
        {
            CMSManager.Instance.UpdateSiteProcessTxt(fHoldTime.ToString() + "초 후 메인 시스템을 종료 합니다!", false);
            // The shutdown runs on an Invoke timer, so this coroutine finishes at once and does
            // not wait for it.
            Invoke("OnQuitMainPC", fHoldTime);
        }
        yield return null;
    }
    #endregion

    /// <summary>
    /// Reached only through the Invoke scheduled at the end of OnEventEndSchedule.
    /// </summary>
    public void OnQuitMainPC()
    {
        UnityEngine.Debug.Log("<color=yellow> ##### OnQuitMainPC ..... </color>");

        shutdownSystem(Environment.MachineName, 1);
    }

    void shutdownSystem(string machineName, int mode)
    {
        // Targets the local machine through the loopback address with no message, a 0-second
        // timeout, no forced closing of applications and no reboot.
        InitiateSystemShutdown("\\\\127.0.0.1", null, 0, false, false);
    }
    #endregion

    #region layout
    /// <summary>
    /// On success, shows the image, resizes the drawing canvas to the image's pixel size and
    /// records the path in DataManager; a missing file changes nothing.
    /// </summary>
    public void OnLoadDraft(string _path)
    {
        UnityEngine.Debug.Log(">OnLoadDraft path : " + _path);
        var loadedTexture = LoadTexture(_path);
        if (loadedTexture != null)
        {
            UnityEngine.Debug.Log(">load tex  width: " + loadedTexture.width.ToString() + " height :" + loadedTexture.height.ToString());
            DrawingImage.texture = loadedTexture;
            DrawingCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(loadedTexture.width, loadedTexture.height);

            // 현재 도면 경로 갱신
            DataManager.Instance.m_draftFilePath = _path;
        }
    }

    /// <summary>
    /// Returns null when the file does not exist. Otherwise it creates a 2×2 placeholder without
    /// mipmaps, marked linear, which LoadImage resizes to the decoded image.
    /// </summary>
    public static Texture2D LoadTexture(String _path)
    {
        Texture2D texture = null;
        if (File.Exists(_path))
        {
            var bytes = File.ReadAllBytes(_path);
            texture = new Texture2D(2, 2, TextureFormat.RGBA32, false, true);
            texture.LoadImage(bytes);
        }
        return texture;
    }


    #region edit mode 

    /// <summary>
    /// Creates an actor from the prefab for its type, positioned from ActorArrangeList.
    /// itemDatum.datas[0] is the unit uid used for lookup and refUnitUid, and datas[1] goes to
    /// SetData. Other types create nothing, but the arrangement is still refreshed.
    /// </summary>
    public void AddActor(ActorType _type, string _arrangeUid, ItemDatum itemDatum, bool bSort = false)
    {
        UnityEngine.Debug.Log(">OnAddActor type: " + _type.ToString() + " data uid:" + _arrangeUid);

        if (_type == ActorType.PC)
        {
            GameObject objUnit = Instantiate(PcActorPrefab) as GameObject;
            if (objUnit)
            {
                objUnit.SetActive(true);
                // The parent is set before localPosition, so the stored position is applied
                // relative to ActorRoot.
                objUnit.transform.parent = ActorRoot.transform;
                objUnit.transform.localPosition = GetActorPosition(_type, itemDatum.datas[0]);
                objUnit.transform.localScale = Vector3.one;
                ItemOperation itemOp = objUnit.GetComponent<ItemOperation>();

                itemOp.uid = _arrangeUid;
                itemOp.refUnitUid = itemDatum.datas[0];
                itemOp.innerDatum = itemDatum;
                itemOp.SetData(itemDatum.datas[1]);
                itemOp.SetSortDepth(true);
                ActorItems.Add(itemOp);
            }
        }

        else if (_type == ActorType.Projector)
        {
            GameObject objUnit = Instantiate(ProjectorActorPrefab) as GameObject;
            if (objUnit)
            {
                objUnit.SetActive(true);
                objUnit.transform.parent = ActorRoot.transform;
                objUnit.transform.localPosition = GetActorPosition(_type, itemDatum.datas[0]);
                objUnit.transform.localScale = Vector3.one;
                ItemOperation itemOp = objUnit.GetComponent<ItemOperation>();

                itemOp.uid = _arrangeUid;
                itemOp.refUnitUid = itemDatum.datas[0];
                itemOp.innerDatum = itemDatum;
                itemOp.SetData(itemDatum.datas[1]);
                itemOp.SetSortDepth(true);
                ActorItems.Add(itemOp);
                UnityEngine.Debug.Log(">>>listcount : " + ActorItems.Count.ToString());
            }
        }

        else if (_type == ActorType.Player)
        {
            GameObject objUnit = Instantiate(PlayerActorPrefab) as GameObject;
            if (objUnit)
            {
                objUnit.SetActive(true);
                objUnit.transform.parent = ActorRoot.transform;
                objUnit.transform.localPosition = GetActorPosition(_type, itemDatum.datas[0]);
                objUnit.transform.localScale = Vector3.one;
                ItemOperation itemOp = objUnit.GetComponent<ItemOperation>();

                itemOp.uid = _arrangeUid;
                itemOp.refUnitUid = itemDatum.datas[0];
                itemOp.innerDatum = itemDatum;
                itemOp.SetData(itemDatum.datas[1]);
                itemOp.SetSortDepth(true);
                ActorItems.Add(itemOp);
            }
        }

        // RefreshActorArrangement rebuilds the list from existing actors only, so during a bulk
        // restore with bSort set, refreshing after each add would drop the saved positions of
        // actors not yet created and they would appear at zero.
        if (!bSort)
        {
            RefreshActorArrangement();
        }
    }

    /// <summary>
    /// Removes only the first actor whose type and unit uid match itemDatum.datas[0], then
    /// renumbers the rest of that type and rebuilds the arrangement; no match changes nothing.
    /// </summary>
    public void RemoveActor(ActorType _type, string _uid, ItemDatum itemDatum)
    {
        UnityEngine.Debug.Log(">OnDelActor type: " + _type.ToString() + " data uid:" + _uid);
        for (int i = 0; i < ActorItems.Count; i++)
        {
            if (ActorItems[i].type == _type && ActorItems[i].refUnitUid == itemDatum.datas[0])
            {
                Destroy(ActorItems[i].gameObject);
                ActorItems.RemoveAt(i);
                // the rows below it move up one number
                int removed = int.Parse(itemDatum.datas[0]);
                foreach (ItemOperation item in ActorItems)
                    if (item.type == _type && int.Parse(item.refUnitUid) > removed) item.refUnitUid = (int.Parse(item.refUnitUid) - 1).ToString();

                RefreshActorArrangement();
                break;
            }
        }

    }



    public void SetActorModeSwitch(bool isOn)
    {
        ActorModeSwitch.IsOn = isOn;
    }

    /// <summary>스위치 값이 변경됐을 때 바꿔주는 함수</summary>
    protected virtual void OnRunActorModeSwitchChanged(bool isOn)
    {
        // The flag and the drag state of every actor follow the switch.
        if (isOn)
        {
            isActorEditMode = true;
            StartActorEditMode();
        }
        else
        {
            isActorEditMode = false;
            EndActorEditMode();
        }
    }

    public void StartActorEditMode()
    {
        UnityEngine.Debug.Log("<color=yellow> OnStart_ActorEditMode </color>");

        // Affects only actors that exist now; actors added afterwards are not passed through
        // SetOnDrag here.
        for (int i = 0; i < ActorItems.Count; i++)
        {
            ActorItems[i].SetOnDrag(true);
        }
    }
    public void EndActorEditMode()
    {
        UnityEngine.Debug.Log("<color=yellow> OnEnd_ActorEditMode </color>");

        for (int i = 0; i < ActorItems.Count; i++)
        {
            ActorItems[i].SetOnDrag(false);
        }
    }

    // 배치정보 확인
    public Vector3 GetActorPosition(ActorType _type, string _uid)
    {
        // Returns the first saved position matching both uid and type, or Vector3.zero when none
        // does.
        Vector3 curPos = Vector3.zero;
        for (int i = 0; i < ActorArrangeList.Count; i++)
        {
            if (ActorArrangeList[i].uid == _uid && ActorArrangeList[i].type == _type)
            {
                return ActorArrangeList[i].curPos;
            }
        }
        return curPos;
    }

    /// <summary>
    /// Takes a fresh snapshot in ActorItems order, copying each actor's current local position, so
    /// any dragging done so far is captured.
    /// </summary>
    public void RefreshActorArrangement()
    {
        UnityEngine.Debug.Log(">OnRefreshArrangeDarta");
        ActorArrangeList.Clear();
        for (int i = 0; i < ActorItems.Count; i++)
        {
            ActorArrangeData data = new ActorArrangeData();

            ItemOperation curDatum = ActorItems[i];
            data.uid = curDatum.refUnitUid;
            data.type = curDatum.type;
            data.curPos = curDatum.gameObject.transform.localPosition;

            ActorArrangeList.Add(data);
        }
    }
    #endregion

    #endregion

    public string dayOfWeekText = "월";
    /// <summary>
    /// Sets both the weekday label and scheduleDayIndex: Sunday gives "일" and 6. DayOfWeek has only
    /// these seven values, so the default branch is never taken.
    /// </summary>
    public string SetDayOfWeek(DateTime date)
    {
        dayOfWeekText = "월";

        switch (date.DayOfWeek)
        {
            case DayOfWeek.Monday:
                dayOfWeekText = "월";
                scheduleDayIndex = 0;
                break;
            case DayOfWeek.Tuesday:
                dayOfWeekText = "화";
                scheduleDayIndex = 1;
                break;
            case DayOfWeek.Wednesday:
                dayOfWeekText = "수";
                scheduleDayIndex = 2;
                break;
            case DayOfWeek.Thursday:
                dayOfWeekText = "목";
                scheduleDayIndex = 3;
                break;
            case DayOfWeek.Friday:
                dayOfWeekText = "금";
                scheduleDayIndex = 4;
                break;
            case DayOfWeek.Saturday:
                dayOfWeekText = "토";
                scheduleDayIndex = 5;
                break;
            case DayOfWeek.Sunday:
                dayOfWeekText = "일";
                scheduleDayIndex = 6;
                break;
            default:
                break;
        }

        return dayOfWeekText;
    }

    /// <summary>
    /// Formats a number of seconds as HH:MM:SS through TimeSpan, dropping whole days: 90061 seconds
    /// gives "01:01:01".
    /// </summary>
    string ConvertTime(int time_to_convert)
    {
        TimeSpan timeSpan = TimeSpan.FromSeconds(time_to_convert);
        int hours = timeSpan.Hours;
        int minutes = timeSpan.Minutes;
        int seconds = timeSpan.Seconds;
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
    }

    #region 그룹 명령어

    public void RequestScheduleStatus(int _groupIndex)
    {
        SendScheduleStatus(_groupIndex);
    }

    /// <summary>
    /// Sends nothing before loading is finished. Otherwise it sends "true" with today's "HH:MM"
    /// start and end to the given group, or "false" with empty times when today is not scheduled.
    /// </summary>
    public void SendScheduleStatus(int groupIndex)
    {
        if (isLoaded)
        {
            if (isTodayScheduled)
            {
                int hour_start, min_start, hour_end, min_end;
                DataManager.Instance.GetDaySchedule(scheduleDayIndex, out hour_start, out min_start, out hour_end, out min_end);
                ORTCPMultiServer.Instance.SendGroupPage(groupIndex, "true", hour_start.ToString("D2") + ":" + min_start.ToString("D2"), hour_end.ToString("D2") + ":" + min_end.ToString("D2"));
            }
            else
            {
                ORTCPMultiServer.Instance.SendGroupPage(groupIndex, "false", "", "");
            }
        }
    }

    #endregion
}
