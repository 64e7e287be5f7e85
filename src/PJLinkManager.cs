/*
 * Sends PJLink class-1 power and lamp commands to projectors. One unitPJLink component per IP is
 * kept on this GameObject and reused for every later command to that IP. Single commands go out at
 * once. The bulk queries queue one action per projector of every used group, and a single
 * coroutine runs them SendDelay seconds apart until the queue is empty or cancelled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PJLinkTEST4common;

// 프로젝터 명령: 프로젝터(ip)마다 unitPJLink 하나
public class PJLinkManager : MonoBehaviour
{
    public static PJLinkManager Instance;
    const float SendDelay = 0.6f;   // UIOperationControl.ProjectorPerUnitDelay
    /// <summary>
    /// Keyed by IP; a unit is added the first time an IP is used and never removed.
    /// </summary>
    Dictionary<string, unitPJLink> units = new Dictionary<string, unitPJLink>();
    Queue<System.Action> pending = new Queue<System.Action>();
    bool isSending;

    void Awake()
    {
        Instance = this;
    }

    public void PowerOnProjector(int row, string ip, string password, string group)
    {
        Send(row, ip, password, group, ProjectorCommandType.PowerON, ProjectorMessageType.Power, Cls_Constant.C_com_Power + " 1");
    }

    public void PowerOffProjector(int row, string ip, string password, string group)
    {
        Send(row, ip, password, group, ProjectorCommandType.PowerOFF, ProjectorMessageType.Power, Cls_Constant.C_com_Power + " 0");
    }

    public void CheckPowerProjector(int row, string ip, string password, string group)
    {
        Send(row, ip, password, group, ProjectorCommandType.PowerCHECK, ProjectorMessageType.PowerCheck, Cls_Constant.C_com_Power + " ?");
    }

    public void QueryLampProjector(int row, string ip, string password, string group)
    {
        Send(row, ip, password, group, ProjectorCommandType.Lamp, ProjectorMessageType.Lamp, Cls_Constant.C_com_Lamp + " ?");
    }

    void Send(int row, string ip, string password, string group, ProjectorCommandType type, ProjectorMessageType msgType, string command)
    {
        unitPJLink unit;
        if (!units.TryGetValue(ip, out unit))
        {
            unit = units[ip] = gameObject.AddComponent<unitPJLink>();
            // Set after adding, so the first unit gets index 1.
            unit.index = units.Count;
        }
        // "-1" = 선택된 그룹
        unit.selGroup = group == "-1" ? UIGroupControl.Instance.SelectedGroupId : group;
        unit.selProjectorRow = row;
        unit.selProjectorIPAddress = unit.ProjectorIPAddress = ip;
        unit.Password = password;
        // 4352 is the PJLink TCP port.
        unit.PortNo = 4352;
        unit.commandType = type;
        unit.selMsgType = msgType;
        // The "%1" prefix marks a class-1 command.
        unit.sendmessage = "%1" + command;
        unit.ConnectAndSend();
    }

    // 사용 그룹의 모든 프로젝터에 0.6초 간격으로 전송
    public void OnAllQuery_PowerOn(bool oneGroup, string groupId)
    {
        QueueAll(PowerOnProjector);
    }

    public void OnAllQuery_PowerOff(bool oneGroup, string groupId)
    {
        QueueAll(PowerOffProjector);
    }

    public void OnAllQuery_PowerCheck(bool oneGroup, string groupId)
    {
        QueueAll(CheckPowerProjector);
    }

    // 아직 보내지 않은 명령 취소
    public void CancelPendingQueries()
    {
        // The running coroutine finishes its current wait, finds the queue empty and resets
        // isSending.
        pending.Clear();
    }

    void QueueAll(System.Action<int, string, string, string> command)
    {
        List<GroupContentData> groups = DataManager.Instance.m_unitLists;
        for (int g = 0; g < groups.Count; g++)
        {
            if (!groups[g].isUse)
                continue;
            for (int r = 0; r < groups[g].itemProjectorDatas.Count; r++)
            {
                // Copied into locals so each queued lambda keeps its own row, group, ip and
                // password. Group is the list index as text, datas[2] the ip and datas[3] the
                // password.
                int row = r;
                string group = g.ToString(), ip = groups[g].itemProjectorDatas[r].datas[2], password = groups[g].itemProjectorDatas[r].datas[3];
                pending.Enqueue(() => command(row, ip, password, group));
            }
        }
        // Only one coroutine runs; commands queued while it runs are picked up by its loop.
        if (!isSending)
            StartCoroutine(SendPending());
    }

    IEnumerator SendPending()
    {
        isSending = true;
        while (pending.Count > 0)
        {
            // Sends before waiting: three projectors go out at 0, 0.6 and 1.2 s, and the loop ends
            // at 1.8 s.
            pending.Dequeue()();
            yield return new WaitForSeconds(SendDelay);
        }
        isSending = false;
    }
}
