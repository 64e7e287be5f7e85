using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The start: the control screen as the host builds it.
public class HostTests : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory("host").FullName;

    public HostTests()
    {
        FrameDriver.Reset();
        Application.dataPath = Path.Combine(dir, "Data");
        HostScreen.Build();
        Assert.True(FrameDriver.RunUntil(() => UIOperationControl.Instance.isLoaded, 5f));
        FrameDriver.Step(0.02f);
    }

    public void Dispose()
    {
        FrameDriver.Reset();
        Directory.Delete(dir, true);
    }

    [Fact]
    public void ScreenFinishesLoadingAndShowsTodaysClock()
    {
        var op = UIOperationControl.Instance;
        var now = DateTime.Now;
        Assert.False(op.LoadingPanel.activeSelf);
        Assert.StartsWith(now.Year + "년 " + now.Month + "월 " + now.Day + "일", op.DateText.text);
        Assert.Matches(@"^\d\d:\d\d:\d\d$", op.TimeText.text);
        Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("[Exception]"));
    }

    [Fact]
    public void NewRowsGetAnActorOfTheirPrefabsType()
    {
        PCManager.Instance.PushRowBottom();
        ProjectorManager.Instance.PushRowBottom();
        var op = UIOperationControl.Instance;
        Assert.Equal(new[] { ActorType.PC, ActorType.Projector }, op.ActorItems.Select(a => a.type));
        Assert.Equal(new[] { "이름 없음", "이름 없음" }, op.ActorItems.Select(a => a.nameText.text));
        Assert.Equal(2, op.ActorRoot.transform.childCount);
    }
}
