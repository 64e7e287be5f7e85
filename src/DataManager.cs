/*
 * Keeps the site settings in memory and persists them as XML. SiteData is the stored shape, and
 * DataManager mirrors each of its public fields under the same name, so Load and Save copy
 * everything by reflection. Awake loads, Start pushes the values to SerialGroup and the operation
 * screen, and quitting saves. The remaining methods answer lookups about day times, projector rows
 * and connected players.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DoorClose;
using UnityEngine;

/// <summary>
/// The site data as stored in ..\data\sitedata.xml; field names are the stored names, keep them.
/// </summary>
[Serializable]
public class SiteData
{
    public List<GroupContentData> m_unitLists = new List<GroupContentData>();
    public bool bSendWolPower, bSendProjectorPower, bSendScheduleMode;
    public bool bMon, bTue, bWen, bThr, bFri, bSat, bSun;
    public bool IsUsingByDay;
    static readonly DayScheduleData common = new DayScheduleData();   // first run: 08:40-17:00
    /// <summary>
    /// XmlSerializer runs these initializers before reading, so an element missing from the file
    /// keeps the common default times.
    /// </summary>
    public int startHour = common.startHour, startMin = common.startMin, endHour = common.endHour, endMin = common.endMin;
    public List<DayScheduleData> m_dayScheduleDatas = new List<DayScheduleData>();
    public List<ResetTiemData> resetTimeDatas = new List<ResetTiemData>();
    public int projectorWait_StartDelay;
    public float projectorWait_EndDelay;
    public bool isSendTwice;
    public float fSendDealyTime;
    public bool isChekcProjStaus;
    public float IsAfterCloseTime;
    public bool bCloseOperation;
    public string m_draftFilePath = "";
    public List<ActorArrangeData> ActorArrangeList = new List<ActorArrangeData>();
    public List<SerialGroup.SerialDevice> serialDevices = new List<SerialGroup.SerialDevice>();
}

/// <summary>
/// The model: loads the site data in Awake, hands the serial devices to SerialGroup, puts the saved switches,
/// times, floor plan and actors back on the operation screen one frame later (after every Start), saves on request.
/// </summary>
public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is valid only once this object has woken.
    /// </summary>
    public static DataManager Instance;
    public bool isDataLoadingComplete;

    /// <summary>
    /// Every public field of SiteData needs a public field of the same name here, because Load and
    /// Save look each one up by name; a missing name makes GetField return null and the copy throw.
    /// </summary>
    public List<GroupContentData> m_unitLists;
    public bool bSendWolPower, bSendProjectorPower, bSendScheduleMode;
    public bool bMon, bTue, bWen, bThr, bFri, bSat, bSun;
    public bool IsUsingByDay;
    public int startHour, startMin, endHour, endMin;
    public List<DayScheduleData> m_dayScheduleDatas;
    public List<ResetTiemData> resetTimeDatas;
    public int projectorWait_StartDelay;
    public float projectorWait_EndDelay;
    public bool isSendTwice;
    public float fSendDealyTime;
    public bool isChekcProjStaus;
    public float IsAfterCloseTime;
    public bool bCloseOperation;
    public string m_draftFilePath;
    public List<ActorArrangeData> ActorArrangeList;
    public List<SerialGroup.SerialDevice> serialDevices;

    /// <summary>
    /// Not part of SiteData, so the player list is never saved and starts empty on each run.
    /// </summary>
    public List<PlayerInfo> listPlayerInfo = new List<PlayerInfo>();
    public List<PlayerInfo> _ComPlayerData => listPlayerInfo;

    /// <summary>
    /// Built with backslashes, then converted; for example, a dataPath of "/app/X_Data" gives
    /// "/app/X_Data/../data/sitedata.xml".
    /// </summary>
    static string FilePath => (Application.dataPath + "\\..\\data\\sitedata.xml").Replace('\\', Path.DirectorySeparatorChar);

    void Awake()
    {
        Instance = this;
        Load();
        isDataLoadingComplete = true;
    }

    IEnumerator Start()
    {
        // The devices are handed over in the first frame, before the wait.
        SerialGroup.Instance.devices = serialDevices;
        // Waiting one frame lets every other Start run before the operation screen is filled.
        yield return null;
        var op = UIOperationControl.Instance;
        op.SetPcModeSwitch(bSendWolPower);
        op.SetProjectorModeSwitch(bSendProjectorPower);
        op.SetMondaySwitch(bMon); op.SetTuesdaySwitch(bTue); op.SetWednesdaySwitch(bWen); op.SetThursdaySwitch(bThr);
        op.SetFridaySwitch(bFri); op.SetSaturdaySwitch(bSat); op.SetSundaySwitch(bSun);
        op.SetScheduleModeSwitch(bSendScheduleMode);
        op.RefreshDayTimes();
        if (!string.IsNullOrEmpty(m_draftFilePath)) op.OnLoadDraft(m_draftFilePath);

        op.ActorArrangeList = ActorArrangeList;
        foreach (var g in m_unitLists)
        {
            // Each actor is named by its index within its own group, so two groups both produce
            // actors named "0".
            for (int i = 0; i < g.itemProjectorDatas.Count; i++) op.AddActor(ActorType.Projector, i.ToString(), g.itemProjectorDatas[i], bSort: true);
            for (int i = 0; i < g.itemPCDatas.Count; i++) op.AddActor(ActorType.PC, i.ToString(), g.itemPCDatas[i], bSort: true);
        }
        op.RefreshActorArrangement();
    }

    void OnApplicationQuit()
    {
        Save();
    }

    public void Load()
    {
        // Without a file, the SiteData initializer defaults are used.
        SiteData s = new SiteData();
        if (File.Exists(FilePath))
            using (var r = File.OpenRead(FilePath)) s = (SiteData)new XmlSerializer(typeof(SiteData)).Deserialize(r);
        // Lists are assigned by reference, so DataManager ends up holding the lists the
        // deserializer created.
        foreach (var f in typeof(SiteData).GetFields()) typeof(DataManager).GetField(f.Name).SetValue(this, f.GetValue(s));
        // There is always at least one group, marked in use.
        if (m_unitLists.Count == 0) m_unitLists.Add(new GroupContentData { isUse = true });
        ChangeDayScheduleData();
    }

    public void Save()
    {
        SiteData s = new SiteData();
        // The copy runs the other way: every DataManager value is placed into a fresh SiteData.
        foreach (var f in typeof(SiteData).GetFields()) f.SetValue(s, typeof(DataManager).GetField(f.Name).GetValue(this));
        Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
        // File.Create truncates an existing file, so each save replaces the whole document.
        using (var w = File.Create(FilePath)) new XmlSerializer(typeof(SiteData)).Serialize(w, s);
    }

    /// <summary>Makes sure the seven day entries (0 = Monday) exist; new ones start from the common times.</summary>
    public void ChangeDayScheduleData()
    {
        // A file with 3 day entries gets 4 more, seeded from the common times; one with 9 is cut
        // to 7.
        while (m_dayScheduleDatas.Count < 7)
            m_dayScheduleDatas.Add(new DayScheduleData { startHour = startHour, startMin = startMin, endHour = endHour, endMin = endMin });
        if (m_dayScheduleDatas.Count > 7) m_dayScheduleDatas.RemoveRange(7, m_dayScheduleDatas.Count - 7);
    }

    /// <summary>
    /// Returns the common times unless IsUsingByDay is set. When it is, day must be 0 to 6, with 0
    /// being Monday; for example, day 6 reads Sunday's entry.
    /// </summary>
    public void GetDaySchedule(int day, out int sh, out int sm, out int eh, out int em)
    {
        sh = startHour; sm = startMin; eh = endHour; em = endMin;
        if (!IsUsingByDay) return;
        ChangeDayScheduleData();
        var d = m_dayScheduleDatas[day];
        sh = d.startHour; sm = d.startMin; eh = d.endHour; em = d.endMin;
    }

    public bool IsContol_CloseOperation()
    {
        return bCloseOperation;
    }

    /// <summary>The live projector row with that ip (datas[2]) in any group, else null.</summary>
    public ItemDatum GetItemDatum(string ip)
    {
        foreach (var g in m_unitLists)
            foreach (var row in g.itemProjectorDatas)
                if (row.datas.Count > 2 && row.datas[2] == ip) return row;
        return null;
    }

    /// <summary>netID of the connected player with that name (and mac, when a hardware id is given), else -1.</summary>
    public int OnSelectPlayer(string name, string hardwareId)
    {
        foreach (var p in listPlayerInfo)
            if (p.playerName == name && (string.IsNullOrEmpty(hardwareId) || p.macAddr == hardwareId)) return p.netID;
        return -1;
    }

    public PlayerInfo OnGetMediaPlayerSendInfo(int netId)
    {
        // Find returns null when no player has that netID.
        return listPlayerInfo.Find(p => p.netID == netId);
    }
}
