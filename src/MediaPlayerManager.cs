/*
 * Fills the media page's player table and keeps onFileList in the same order as
 * DataManager.listPlayerInfo. Start defines the columns once. OnProcessFileListByDirectory then
 * rebuilds every row and file list from the player list, carrying each row's status over by uid.
 * Clicks on icon columns are routed to UIMediaPlayerControl, and moving a row swaps two players in
 * listPlayerInfo and rebuilds the table.
 */
using System.Collections.Generic;
using System.IO;
using SLS.Widgets.Table;
using UnityEngine;

// The media page's player list: one row per registered player (DataManager.listPlayerInfo) with its content
// files, read from the folder named after the player under contentRoot; the row's icon cells are its buttons.
public class MediaPlayerManager : MonoBehaviour
{
    public static MediaPlayerManager Instance;

    [Header(">테이블")]
    public Table PlayerTable;
    /// <summary>
    /// -1 means no row is selected.
    /// </summary>
    public int SelectedRowIndex = -1;

    [Header(">컨텐츠 폴더")]
    public string contentRoot = "..\\contents"; // under Application.dataPath unless rooted

    /// <summary>
    /// Each entry pairs a player name with its sorted file names, in listPlayerInfo order.
    /// </summary>
    public List<ItemSendFile> onFileList = new List<ItemSendFile>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Column order fixes the element indexes used below: 0 is the name, 1 the mac, 2 the ip, 3
        // to 7 the icons and 8 the status.
        PlayerTable.SetColumns();
        PlayerTable.AddHeaderValue("등록명", "name", 120, -1);
        PlayerTable.AddHeaderValue("Mac 어드레스", "mac address", 120, -1);
        PlayerTable.AddHeaderValue("IP 주소", "ip address", 110, -1);
        //idx 3..7
        PlayerTable.AddHeaderIcon("재생", "play", 32, 32);
        PlayerTable.AddHeaderIcon("정지", "stop", 32, 32);
        PlayerTable.AddHeaderIcon("파일 전송", "file send", 32, 32);
        PlayerTable.AddHeaderIcon("전원 확인", "power check", 32, 32);
        PlayerTable.AddHeaderIcon("원격 접속", "remote connect", 32, 32);
        //idx 8
        PlayerTable.AddHeaderValue("상태 정보", "status", -1, -1);
        PlayerTable.SetTable(_clickRow: OnTableSelected);
    }

    public string ContentFolder(string playerName)
    {
        // For example, player "P1" with the default root gives dataPath/../contents/P1; a rooted
        // contentRoot makes Path.Combine ignore dataPath.
        return Path.Combine(Application.dataPath, (contentRoot + "\\" + playerName).Replace('\\', Path.DirectorySeparatorChar));
    }

    public void OnProcessFileListByDirectory()
    {
        onFileList.Clear();
        var lastStatus = new Dictionary<string, string>();   // each player's status (row uid = netID) stays
        // Statuses are saved by row uid (the netID) before the rows are cleared, so a rebuild does
        // not wipe them.
        foreach (Datum old in PlayerTable.data) lastStatus[old.uid] = old.elements[8].value;
        PlayerTable.data.Clear(true);
        foreach (PlayerInfo p in DataManager.Instance.listPlayerInfo)
        {
            var item = new ItemSendFile { name = p.playerName };
            string dir = ContentFolder(p.playerName);
            if (Directory.Exists(dir))
            {
                // Only file names are kept, sorted; FileStreamingServer joins them to the folder
                // again.
                foreach (string f in Directory.GetFiles(dir)) item.sendfiles.Add(Path.GetFileName(f));
                item.sendfiles.Sort();
            }
            onFileList.Add(item);

            var d = Datum.Body(p.netID.ToString());
            d.elements.Add(p.playerName);
            d.elements.Add(p.macAddr);
            d.elements.Add(p.playerIP);
            // One placeholder cell for each of the five icon columns, 3 to 7.
            foreach (string key in new[] { "play", "stop", "send", "check", "remote" }) d.elements.Add(key);
            // A new player gets an empty status.
            d.elements.Add(lastStatus.TryGetValue(d.uid, out string status) ? status : "");
            PlayerTable.data.Insert(PlayerTable.data.Count, d);
        }
        PlayerTable.UpdateContents();
    }

    void OnTableSelected(Datum item, Column column)
    {
        if (item == null)
        {
            SelectedRowIndex = -1;
            return;
        }
        SelectedRowIndex = PlayerTable.data.IndexOf(item);
        string csName = item.elements[0].value, hardwareId = item.elements[1].value;
        var ui = UIMediaPlayerControl.Instance;
        // A null column maps to -1, and columns 0 to 2 or 8 fall through, so those clicks only
        // change the selection.
        switch (column == null ? -1 : column.idx)
        {
            case 3: ui.OnQueryPlay(0, csName, hardwareId); break;
            case 4: ui.OnQueryStop(0, csName, hardwareId); break;
            case 5: ui.OnQueryFileSend(0, csName, hardwareId); break;
            // Power check and remote connect take the hardware id before the name, unlike play,
            // stop and send.
            case 6: ui.OnQueryPowerCheck(0, hardwareId, csName); break;
            case 7: ui.OnQueryRemoteConnect(0, hardwareId, csName); break;
        }
    }

    // moves the selected player one place up or down (the rows follow listPlayerInfo)
    public void OnRowFupDown(bool up)
    {
        var list = DataManager.Instance.listPlayerInfo;
        int to = SelectedRowIndex + (up ? -1 : 1);
        // For example, pressing up on row 0 gives -1 and nothing moves, as it does when no row is
        // selected.
        if (SelectedRowIndex < 0 || to < 0 || to >= list.Count) return;
        PlayerInfo p = list[to];
        list[to] = list[SelectedRowIndex];
        list[SelectedRowIndex] = p;
        // The selection follows the moved player.
        SelectedRowIndex = to;
        OnProcessFileListByDirectory();
    }

    public int OnGetPlayerListCnt()
    {
        return DataManager.Instance.listPlayerInfo.Count;
    }

    public string OnQueryHardwareID(int i)
    {
        return DataManager.Instance.listPlayerInfo[i].macAddr;
    }

    public string OnQueryCS_name(int i)
    {
        return DataManager.Instance.listPlayerInfo[i].playerName;
    }

    // a connect result (isConnect) comes when a player registers, so the rows are rebuilt first
    public void OnMediaPlayerConnectResultStatus(string ip, bool isConnect, string result)
    {
        if (isConnect) OnProcessFileListByDirectory();
        foreach (Datum d in PlayerTable.data)
            if (d.elements[2].value == ip) d.elements[8].value = result;
        PlayerTable.UpdateContents();
    }
}
