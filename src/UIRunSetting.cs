/*
 * Copies five run-sequence values between DataManager and the settings fields. RefreshUI fills the
 * fields, OnApply parses them back and saves, and PrevSettingSave discards edits by refilling the
 * fields.
 */
using System.Globalization;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings, run tab: the waits of the start/stop sequence (seconds). OnApply keeps the fields;
/// leaving the page puts the saved values back.
/// </summary>
public class UIRunSetting : MonoBehaviour
{
    public static UIRunSetting Instance;
    public InputField StartDelayField;
    public InputField EndDelayField;
    public Switch SendTwiceSwitch;
    public InputField SendDelayField;
    public InputField AfterCloseTimeField;

    void Awake()
    {
        Instance = this;
    }

    public void RefreshUI()
    {
        var d = DataManager.Instance;
        StartDelayField.text = d.projectorWait_StartDelay.ToString();
        // Floats use the invariant culture, so "0.5" reads the same on a system whose decimal mark
        // is a comma; the integer start delay uses the current culture.
        EndDelayField.text = d.projectorWait_EndDelay.ToString(CultureInfo.InvariantCulture);
        SendTwiceSwitch.IsOn = d.isSendTwice;
        SendDelayField.text = d.fSendDealyTime.ToString(CultureInfo.InvariantCulture);
        AfterCloseTimeField.text = d.IsAfterCloseTime.ToString(CultureInfo.InvariantCulture);
    }

    public void OnApply()
    {
        var d = DataManager.Instance;
        // A non-numeric field throws before Save, leaving the fields above it already assigned in
        // DataManager but unsaved.
        d.projectorWait_StartDelay = int.Parse(StartDelayField.text);
        d.projectorWait_EndDelay = float.Parse(EndDelayField.text, CultureInfo.InvariantCulture);
        d.isSendTwice = SendTwiceSwitch.IsOn;
        d.fSendDealyTime = float.Parse(SendDelayField.text, CultureInfo.InvariantCulture);
        d.IsAfterCloseTime = float.Parse(AfterCloseTimeField.text, CultureInfo.InvariantCulture);
        d.Save();
    }

    public void PrevSettingSave()
    {
        RefreshUI();
    }
}
