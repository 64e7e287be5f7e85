/*
 * Turns the PCs of used groups on by sending Wake-on-LAN packets one at a time from a coroutine.
 * It turns them off by asking ORTCPMultiServer to send a power-off action to the connected player
 * matching each row's name and ip.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using PJLinkTEST4common;
using UnityEngine;

// PC power: wake-on-LAN magic packets to the broadcast address of localIP; power off through the players server.
public class WolManger : MonoBehaviour
{
    public static WolManger Instance;

    [Header(">WOL")]
    public string localIP = "127.0.0.1";
    public float projectorWolWait_SendDelay = 1f; // seconds between the PCs' packets

    void Awake()
    {
        Instance = this;
    }

    // magic packet: 6 x 0xFF, then the MAC 16 times, to UDP 9
    public void SendMagicPacket(string mac)
    {
        byte[] macBytes = null;
        // Colons and dashes are stripped, so "AA:BB:CC:DD:EE:FF" gives six bytes; non-hex or
        // odd-length text is caught and leaves macBytes null.
        try { macBytes = Convert.FromHexString(mac.Replace(":", "").Replace("-", "")); } catch (FormatException) { }
        IPAddress to = Cls_LocalIPAddress.getLocalBroadcastAddress(localIP);
        if (macBytes == null || macBytes.Length != 6 || to == null)
        {
            Debug.LogWarning("[WolManger] not sent, mac:" + mac + " local ip:" + localIP);
            return;
        }
        // 6 + 16 × 6 = 102 bytes.
        byte[] packet = Enumerable.Repeat((byte)0xFF, 6).Concat(Enumerable.Repeat(macBytes, 16).SelectMany(b => b)).ToArray();
        using (var udp = new UdpClient())
        {
            udp.EnableBroadcast = true;
            udp.Send(packet, packet.Length, new IPEndPoint(to, 9));
        }
        Debug.Log("[WolManger] WOL " + mac + " -> " + to + ":9");
    }

    static ItemDatum[] UsedPcRows()
    {
        // PC rows of all used groups in list order; datas[2] is used as the MAC, and datas[1] and
        // datas[3] as the name and ip.
        return DataManager.Instance.m_unitLists.Where(g => g.isUse).SelectMany(g => g.itemPCDatas).ToArray();
    }

    public void OnAllQuery_PowerON(bool b, string s)
    {
        StartCoroutine(PowerOnAll());
    }

    IEnumerator PowerOnAll()
    {
        foreach (var row in UsedPcRows())
        {
            SendMagicPacket(row.datas[2]);
            // The wait follows every packet, including the last.
            yield return new WaitForSeconds(projectorWolWait_SendDelay);
        }
    }

    public void OnAllQuery_PowerOFF(bool b, string s)
    {
        // Power-off requests go out at once, with no delay between PCs.
        foreach (var row in UsedPcRows())
        {
            ORTCPMultiServer.Instance.SendPlayerFunc(row.datas[1], row.datas[3], PowerAction.Poweroff);
        }
    }
}
