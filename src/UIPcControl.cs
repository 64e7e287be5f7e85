/*
 * Power-on sends a wake packet to the row's MAC address. Reboot and power-off go to the player by
 * name and IP through the TCP server, and a failed send opens an empty alert dialog.
 */
using UnityEngine;

// PC control page: the PC table's power on / reboot / off columns and the page's enter and leave hooks.
public class UIPcControl : MonoBehaviour
{
    public static UIPcControl Instance;

    void Awake()
    {
        Instance = this;
    }

    public void DoPcOn(int row, string name, string mac, string ip)
    {
        WolManger.Instance.SendMagicPacket(mac);
    }

    public void DoPcReboot(int row, string name, string mac, string ip)
    {
        SendPower(name, ip, PowerAction.Reboot);
    }

    public void DoPcOff(int row, string name, string mac, string ip)
    {
        SendPower(name, ip, PowerAction.Poweroff);
    }

    void SendPower(string name, string ip, PowerAction action)
    {
        if (!ORTCPMultiServer.Instance.SendPlayerFunc(name, ip, action))
        {
            //연결된 pc 없음
            CMSManager.Instance.DialogShow("", true);
        }
    }

    public void UpdateUIPCControl()
    {
        PCManager.Instance.RefreshTable();
        PCManager.Instance.UpdateConnectionStatus();
    }

    public void OnExitPCControl()
    {
        // The table's edits are copied into the content before Save runs, so the save writes what
        // the operator changed.
        PCManager.Instance.SaveTableToContent();
        DataManager.Instance.Save();
    }
}
