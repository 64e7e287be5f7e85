using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SmallTests
{
    [Fact]
    public void LicenseStorage_SavesBesideDataFolderAndGivesDefaultWhenAbsent()
    {
        string tmp = Directory.CreateTempSubdirectory().FullName;
        Application.dataPath = Path.Combine(tmp, "Data");
        Assert.Equal("none", LicenseStorage.Load("key", "..\\data\\license.dat", "none"));
        LicenseStorage.Save("key", "AB-12", "..\\data\\license.dat");
        Assert.True(File.Exists(Path.Combine(tmp, "data", "license.dat")));
        Assert.True(LicenseStorage.Exist("..\\data\\license.dat"));
        Assert.Equal("AB-12", LicenseStorage.Load("key", "..\\data\\license.dat", "none"));
        Assert.Equal("none", LicenseStorage.Load("other", "..\\data\\license.dat", "none"));
    }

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
        label.text = "29";
        item.OnDateItemClick();
        Assert.Equal(new DateTime(2024, 2, 29), calendar.selectedDate);
        Assert.Equal("2024-02-29", calendar.selectedDateText.text);
    }

    [Fact]
    public void DatePickerControl_ShowsCurrentTimeInTheFields()
    {
        FrameDriver.Reset();
        var picker = new GameObject("Picker").AddComponent<DatePickerControl>();
        picker.inputFieldtime.hour = new GameObject("Hour").AddComponent<InputField>();
        picker.inputFieldtime.minute = new GameObject("Minute").AddComponent<InputField>();
        picker.inputFieldtime.minute.textComponent = new GameObject("MinuteText").AddComponent<Text>();
        picker.inputFieldtime.fontSizeCustom = true;
        picker.inputFieldtime.fontSizeMinute = 20;
        picker.m_curTime = new DateTime(2024, 5, 6, 8, 5, 0);
        picker.ProcessTimeInput();
        Assert.Equal("08", picker.inputFieldtime.hour.text);
        Assert.Equal("05", picker.inputFieldtime.minute.text);
        Assert.Equal(20, picker.inputFieldtime.minute.textComponent.fontSize);
    }
}
