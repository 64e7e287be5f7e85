using System.Collections;
using UnityEngine;

/// <summary>
/// The group page: the selected group (its index in DataManager.m_unitLists) is shown in the projector
/// and PC tables; edits are committed and saved through DataManager.
/// </summary>
public class UIGroupControl : MonoBehaviour
{
    public static UIGroupControl Instance;
    public string SelectedGroupId = "0";

    void Awake()
    {
        Instance = this;
    }

    IEnumerator Start()
    {
        while (!DataManager.Instance.isDataLoadingComplete)
            yield return null;
        yield return null;   // the managers build their tables in their Start
        SelectGroup(SelectedGroupId);
    }

    public void SelectGroup(string groupId)
    {
        SelectedGroupId = groupId;
        GroupContentData group = DataManager.Instance.m_unitLists[int.Parse(groupId)];
        ProjectorManager.Instance.SetGroupData(group);
        ProjectorManager.Instance.ReloadTable();
        PCManager.Instance.SetContentData(group);
        PCManager.Instance.RefreshTable();
    }

    public void OnDirtySave()
    {
        DataManager.Instance.Save();
    }

    public void SelectProjector()
    {
        if (SelectedGroupId == "-1" || SelectedGroupId == "") return;
        ProjectorManager.Instance.RefreshAllCommStatus();
    }

    public void UpdateUIGroupControl()
    {
        SelectGroup(SelectedGroupId);
    }

    public void OnExitGroupCotrol()
    {
        ProjectorManager.Instance.SyncItemsFromTable();
        PCManager.Instance.SaveTableToContent();
        DataManager.Instance.Save();
    }
}
