using UnityEngine;

/// <summary>
/// The schedule page hooks: entering shows the schedule times again, leaving saves them.
/// </summary>
public class UIScheduleSetting : MonoBehaviour
{
    public static UIScheduleSetting Instance;

    void Awake()
    {
        Instance = this;
    }

    public void UpdatePanel()
    {
        UIOperationControl.Instance.RefreshDayTimes();
    }

    public void OnExitSchedule()
    {
        DataManager.Instance.Save();
    }
}
