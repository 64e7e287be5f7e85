/*
 * Three serializable settings holders with no behaviour: run-mode flags with optional start and
 * end times, a reset time with a use flag and delay, and a daily window that defaults to 8:40 to
 * 17:00.
 */
using UnityEngine;

[System.Serializable]
public class RunSettingData {

    public bool bStartRunMode;
    public bool bAutoHide;

    public bool bStartStartTiemr;
    public int shour;
    public int smin;
    public int ssec;
    public int DelayStart = 3;

    public bool bStartEndTiemr;
    public int hour;
    public int min;
    public int sec;
}
[System.Serializable]
public class ResetTiemData
{
    public int hour;
    public int min;
    public bool isUse;
    public float fDelay = 20f;
}


[System.Serializable]
public class DayScheduleData {
    /// <summary>
    /// Left at 0, so the default end time is exactly 17:00.
    /// </summary>
    public int endMin;
    public int startHour = 8;
    public int startMin = 40;
    public int endHour = 17;
}
