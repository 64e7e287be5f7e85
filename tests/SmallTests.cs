/*
 * Checks that clicking a calendar day item reads the day number from its child label and selects
 * that day in the controller's shown month, updating both selectedDate and the yyyy-MM-dd text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmallTests
{
    [Fact]
    public void CalendarDateItem_ClickSelectsThatDayOfTheShownMonth()
    {
        FrameDriver.Reset();
        var calendar = new GameObject("Calendar").AddComponent<CalendarController>();
        calendar.selectedDateText = new GameObject("Selected").AddComponent<Text>();
        calendar.shownMonth = new DateTime(2024, 2, 1);
        var item = new GameObject("Day").AddComponent<CalendarDateItem>();
        var label = new GameObject("Label").AddComponent<Text>();
        label.transform.SetParent(item.transform);
        // 2024 is a leap year, so day 29 of February is a valid date.
        label.text = "29";
        item.OnDateItemClick();
        Assert.Equal(new DateTime(2024, 2, 29), calendar.selectedDate);
        Assert.Equal("2024-02-29", calendar.selectedDateText.text);
    }
}
