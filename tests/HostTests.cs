/*
 * Boots the host's control screen in a temporary folder and steps one 20 ms frame, then checks the
 * first visible state. Dispose resets the frame loop and deletes the folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The start: the control screen as the host builds it.
public class HostTests : IDisposable
{
    readonly string dir = Directory.CreateTempSubdirectory("host").FullName;

    public HostTests()
    {
        TestScreen.Boot(dir);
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
        // The date text starts with year, month and day, each followed by its Korean unit;
        // anything after that is not checked.
        Assert.StartsWith(now.Year + "년 " + now.Month + "월 " + now.Day + "일", op.DateText.text);
        Assert.Matches(@"^\d\d:\d\d:\d\d$", op.TimeText.text);
        Assert.Equal("08:40", op.StartTimeText.text);   // first run: the default times
        Assert.Equal("17:00", op.EndTimeText.text);
        Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("[Exception]"));
    }
}
