using UIWidgets;
using UnityEngine;

/// <summary>
/// Settings, server tab: whether the serial devices take part in the open/close sequence and whether
/// the projectors are checked after it. OnApply keeps the fields; leaving the page puts the saved values back.
/// </summary>
public class UIServerSetting : MonoBehaviour
{
    public static UIServerSetting Instance;
    public Switch CloseOperationSwitch;
    public Switch CheckProjStatusSwitch;

    void Awake()
    {
        Instance = this;
    }

    public void RefreshUI()
    {
        CloseOperationSwitch.IsOn = DataManager.Instance.IsContol_CloseOperation();
        CheckProjStatusSwitch.IsOn = DataManager.Instance.isChekcProjStaus;
    }

    public void OnApply()
    {
        DataManager.Instance.bCloseOperation = CloseOperationSwitch.IsOn;
        DataManager.Instance.isChekcProjStaus = CheckProjStatusSwitch.IsOn;
        DataManager.Instance.Save();
    }

    public void PrevSettingSave()
    {
        RefreshUI();
    }
}
