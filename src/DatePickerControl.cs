/*
 * Holds a time and writes its hour, minute and second into the picker's fields as two-digit text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A time picker: m_curTime shown in the hour/minute(/second) fields of inputFieldtime.
/// </summary>
public class DatePickerControl : MonoBehaviour
{
    public DateTime m_curTime = DateTime.Now;
    public time inputFieldtime = new time();

    public void ProcessTimeInput()
    {
        Put(inputFieldtime.hour, m_curTime.Hour, inputFieldtime.fontSizeHour);
        Put(inputFieldtime.minute, m_curTime.Minute, inputFieldtime.fontSizeMinute);
        Put(inputFieldtime.second, m_curTime.Second, inputFieldtime.fontSizeSecond);
    }

    void Put(InputField field, int value, int fontSize)
    {
        // A missing field is skipped, so a picker without a seconds field works; for example, 7 is
        // written as "07".
        if (!field) return;
        field.text = value.ToString("D2");
        if (inputFieldtime.fontSizeCustom && field.textComponent) field.textComponent.fontSize = fontSize;
    }
}
