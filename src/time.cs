/*
 * Serializable holders grouping the day, month and year input fields and the hour, minute and
 * second fields. Each part has its own font size next to a fontSizeCustom flag, and Unity shows
 * both holders as nested blocks in the Inspector.
 */
using UnityEngine;
using UIWidgets;
using UnityEngine.UI;

[System.Serializable]
public class date
{
    public bool fontSizeCustom;
    public InputField day;
    public InputField month;
    public InputField year;
    public int fontSizeDay = 1;
    public int fontSizeMonth = 1;
    public int fontSizeYear = 1;
}

[System.Serializable]
public class time
{
    public bool fontSizeCustom;
    public InputField hour;
    public InputField minute;
    public InputField second;
    public int fontSizeHour = 1;
    public int fontSizeMinute = 1;
    public int fontSizeSecond = 1;
}
