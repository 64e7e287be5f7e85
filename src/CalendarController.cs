using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The calendar: a click on a date cell selects that day of the shown year and month.
/// </summary>
public class CalendarController : MonoBehaviour
{
    public static CalendarController Instance;
    public DateTime shownMonth = DateTime.Today;
    public DateTime selectedDate = DateTime.Today;
    public Text selectedDateText;

    void Awake()
    {
        Instance = this;
    }

    public void OnDateItemClick(string dayText)
    {
        selectedDate = new DateTime(shownMonth.Year, shownMonth.Month, int.Parse(dayText));
        if (selectedDateText) selectedDateText.text = selectedDate.ToString("yyyy-MM-dd");
    }
}
