using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests
{
    static DataManager NewData(string dir = null)
    {
        FrameDriver.Reset();
        Application.dataPath = Path.Combine(dir ?? Directory.CreateTempSubdirectory().FullName, "Data");
        return new GameObject("data").AddComponent<DataManager>();
    }

    static ItemDatum Row(params string[] cells) => new ItemDatum { datas = new List<string>(cells) };

    [Fact]
    public void GetDaySchedule_GivesCommonTimesUnlessPerDayIsOn()
    {
        var d = NewData();
        d.startHour = 9; d.startMin = 5; d.endHour = 18; d.endMin = 30;
        d.m_dayScheduleDatas[2] = new DayScheduleData { startHour = 10, startMin = 15, endHour = 19, endMin = 45 };
        d.GetDaySchedule(2, out int sh, out int sm, out int eh, out int em);
        Assert.Equal((9, 5, 18, 30), (sh, sm, eh, em));
        d.IsUsingByDay = true;
        d.GetDaySchedule(2, out sh, out sm, out eh, out em);
        Assert.Equal((10, 15, 19, 45), (sh, sm, eh, em));
    }

    [Fact]
    public void ChangeDayScheduleData_AddsMissingDaysFromCommonAndKeepsTheOthers()
    {
        var d = NewData();
        var monday = new DayScheduleData { startHour = 6 };
        d.m_dayScheduleDatas = new List<DayScheduleData> { monday };
        d.startHour = 7; d.endMin = 20;
        d.ChangeDayScheduleData();
        d.ChangeDayScheduleData();
        Assert.Equal(7, d.m_dayScheduleDatas.Count);
        Assert.Same(monday, d.m_dayScheduleDatas[0]);
        Assert.Equal(6, monday.startHour);
        Assert.Equal((7, 40, 17, 20), (d.m_dayScheduleDatas[6].startHour, d.m_dayScheduleDatas[6].startMin, d.m_dayScheduleDatas[6].endHour, d.m_dayScheduleDatas[6].endMin));
    }

    [Fact]
    public void DataFile_FirstRunDefaultsThenRoundTrip()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        var d = NewData(dir);
        Assert.True(d.isDataLoadingComplete);
        Assert.Single(d.m_unitLists);
        Assert.True(d.m_unitLists[0].isUse);
        Assert.Empty(d.m_unitLists[0].itemProjectorDatas);
        Assert.Equal((8, 40, 17, 0), (d.startHour, d.startMin, d.endHour, d.endMin));
        Assert.All(d.m_dayScheduleDatas, x => Assert.Equal((8, 40, 17, 0), (x.startHour, x.startMin, x.endHour, x.endMin)));

        d.m_unitLists[0].itemProjectorDatas.Add(Row("1", "Hall", "127.0.0.9", "pw"));
        d.m_unitLists[0].itemPCDatas.Add(Row("1", "PC1", "00-11-22-33-44-55", "127.0.0.1"));
        d.bWen = true; d.bSendScheduleMode = true; d.projectorWait_StartDelay = 30; d.IsAfterCloseTime = 2.5f;
        d.m_dayScheduleDatas[3].endHour = 21;
        d.resetTimeDatas.Add(new ResetTiemData { hour = 12, isUse = true });
        d.ActorArrangeList.Add(new ActorArrangeData { type = ActorType.PC, uid = "1", curPos = new Vector3(5, 6, 0) });
        d.m_draftFilePath = "plan.png";
        d.Save();

        d = NewData(dir);
        Assert.Equal("127.0.0.9", d.m_unitLists[0].itemProjectorDatas[0].datas[2]);
        Assert.Equal("PC1", d.m_unitLists[0].itemPCDatas[0].datas[1]);
        Assert.True(d.bWen && d.bSendScheduleMode && !d.bMon);
        Assert.Equal(30, d.projectorWait_StartDelay);
        Assert.Equal(2.5f, d.IsAfterCloseTime);
        Assert.Equal(21, d.m_dayScheduleDatas[3].endHour);
        Assert.Equal(12, d.resetTimeDatas[0].hour);
        Assert.Equal(new Vector3(5, 6, 0), d.ActorArrangeList[0].curPos);
        Assert.Equal("plan.png", d.m_draftFilePath);
    }

    [Fact]
    public void GetItemDatum_FindsTheLiveRowAfterTheListIsReplaced()
    {
        var d = NewData();
        d.m_unitLists.Add(new GroupContentData());
        d.m_unitLists[1].itemProjectorDatas.Add(Row("1", "A", "127.0.0.7", ""));
        Assert.Same(d.m_unitLists[1].itemProjectorDatas[0], d.GetItemDatum("127.0.0.7"));
        var fresh = Row("1", "A", "127.0.0.8", "");
        d.m_unitLists[1].itemProjectorDatas = new List<ItemDatum> { fresh };
        Assert.Null(d.GetItemDatum("127.0.0.7"));
        Assert.Same(fresh, d.GetItemDatum("127.0.0.8"));
    }

    [Fact]
    public void OnSelectPlayer_MatchesNameAndMacOnlyWhenGiven()
    {
        var d = NewData();
        d.listPlayerInfo.Add(new PlayerInfo { netID = 4, playerName = "P1", macAddr = "AA" });
        Assert.Equal(4, d.OnSelectPlayer("P1", ""));
        Assert.Equal(4, d.OnSelectPlayer("P1", "AA"));
        Assert.Equal(-1, d.OnSelectPlayer("P1", "BB"));
        Assert.Equal(-1, d.OnSelectPlayer("P2", ""));
        Assert.Same(d.listPlayerInfo[0], d.OnGetMediaPlayerSendInfo(4));
        Assert.Null(d.OnGetMediaPlayerSendInfo(5));
    }
}
