using UnityEngine;

/// <summary>
/// The projector page hooks: entering shows the selected group's projector rows, leaving commits and saves them.
/// </summary>
public class UIProjectorControl : MonoBehaviour
{
    public static UIProjectorControl Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Setpanel()
    {
        ProjectorManager.Instance.ReloadTable();
    }

    public void FilterApplyDataProcess()
    {
        ProjectorManager.Instance.SyncItemsFromTable();
        DataManager.Instance.Save();
    }
}
