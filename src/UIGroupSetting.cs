using Michsky.UI.ModernUIPack;
using UnityEngine;

/// <summary>
/// The group tab of the Settings window.
/// </summary>
public class UIGroupSetting : MonoBehaviour
{
    public static UIGroupSetting m_instance;
    public ModalWindowTabs SettingTabs;
    public int GroupTabIndex;

    void Awake()
    {
        m_instance = this;
    }

    public void OnGroupPage()
    {
        SettingTabs.PanelAnim(GroupTabIndex);
    }
}
