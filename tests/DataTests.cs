/*
 * Checks three lookups and fill-ins on a freshly made DataManager: completing a week of day
 * schedules from the common times, finding a projector row by its address cell, and matching
 * players by name and optional MAC. Every test calls NewData, which resets the frame loop and
 * points Application.dataPath at a new temporary folder, so each component starts from its
 * defaults and no saved data carries over between tests.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests
{
    static DataManager NewData()
    {
        FrameDriver.Reset();
        Application.dataPath = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Data");
        return new GameObject("data").AddComponent<DataManager>();
    }

    /// <summary>
    /// Builds a row from its cells in the order given; the tests put the address in the third cell
    /// (index 2), which is the cell GetItemDatum is expected to match.
    /// </summary>
    static ItemDatum Row(params string[] cells) => new ItemDatum { datas = new List<string>(cells) };

    [Fact]
    public void ChangeDayScheduleData_AddsMissingDaysFromCommonAndKeepsTheOthers()
    {
        var d = NewData();
        var monday = new DayScheduleData { startHour = 6 };
        d.m_dayScheduleDatas = new List<DayScheduleData> { monday };
        d.startHour = 7; d.endMin = 20;
        // Called twice on purpose: the second call must add nothing, so the count stays at seven,
        // one entry per day.
        d.ChangeDayScheduleData();
        d.ChangeDayScheduleData();
        Assert.Equal(7, d.m_dayScheduleDatas.Count);
        // Monday was already present, so it is kept as the same object with its own start hour 6
        // rather than being overwritten by the common 7.
        Assert.Same(monday, d.m_dayScheduleDatas[0]);
        Assert.Equal(6, monday.startHour);
        // The added Sunday (index 6) copies the common times: start hour 7 and end minute 20 were
        // set above, while start minute 40 and end hour 17 keep their defaults, giving 7:40 to
        // 17:20.
        Assert.Equal((7, 40, 17, 20), (d.m_dayScheduleDatas[6].startHour, d.m_dayScheduleDatas[6].startMin, d.m_dayScheduleDatas[6].endHour, d.m_dayScheduleDatas[6].endMin));
    }

    [Fact]
    public void GetItemDatum_FindsTheLiveRowAfterTheListIsReplaced()
    {
        var d = NewData();
        // The defaults already hold one group, so the added group sits at index 1.
        d.m_unitLists.Add(new GroupContentData());
        d.m_unitLists[1].itemProjectorDatas.Add(Row("1", "A", "127.0.0.7", ""));
        Assert.Same(d.m_unitLists[1].itemProjectorDatas[0], d.GetItemDatum("127.0.0.7"));
        var fresh = Row("1", "A", "127.0.0.8", "");
        // Swapping in a whole new list shows that the lookup reads the current list on every call;
        // the old address no longer resolves and the new row does.
        d.m_unitLists[1].itemProjectorDatas = new List<ItemDatum> { fresh };
        Assert.Null(d.GetItemDatum("127.0.0.7"));
        Assert.Same(fresh, d.GetItemDatum("127.0.0.8"));
    }

    [Fact]
    public void OnSelectPlayer_MatchesNameAndMacOnlyWhenGiven()
    {
        var d = NewData();
        d.listPlayerInfo.Add(new PlayerInfo { netID = 4, playerName = "P1", macAddr = "AA" });
        // An empty MAC matches on the name alone; a MAC that is given must match too, or the
        // result is -1.
        Assert.Equal(4, d.OnSelectPlayer("P1", ""));
        Assert.Equal(4, d.OnSelectPlayer("P1", "AA"));
        Assert.Equal(-1, d.OnSelectPlayer("P1", "BB"));
        Assert.Equal(-1, d.OnSelectPlayer("P2", ""));
        Assert.Same(d.listPlayerInfo[0], d.OnGetMediaPlayerSendInfo(4));
        Assert.Null(d.OnGetMediaPlayerSendInfo(5));
    }
}
