/*
 * Keeps a UI table of PCs in step with SavedContent.itemPCDatas and turns clicks on its icon cells
 * into power commands. Start waits for DataManager to finish loading, then builds the columns:
 * number, name, MAC, IP, three icon columns and status. Every edit, move, add or delete first
 * copies the rows into itemPCDatas with SaveTableToContent, then rebuilds the rows from that list
 * with MakeDatum("load", i), so row uids and numbers always follow list position. Connection
 * status comes from matching each row's name and IP against DataManager.Instance.listPlayerInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SLS.Widgets.Table;
using TMPro;
using UIWidgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PCManager : MonoBehaviour
{
    [Header(">select row/col")]
    public int SelectedRowIndex = -1;

    /// <summary>
    /// Column idx of the last click; values 4, 5 and 6 are the power on, restart and off icon
    /// columns.
    /// </summary>
    public int SelectedColumn = -1;
    public string SelectedUid = "";
    public string SelectedName = "";
    public string SelectedAddress = "";
    public string SelectedMac = "";

    [Header(">테이블")]
    public Table DeviceTable;

    /// <summary>
    /// Last clicked row; clearing the selection resets only the index and column, so this keeps the
    /// old row.
    /// </summary>
    public Datum SelectedRow;

    [Header(">저장 및 복원용 데이타")]
    public GroupContentData SavedContent;

    public List<ItemSendFile> PendingSendFiles;

    [Header(">선택 아이콘")]
    public Sprite SelectIcon1;

    public Sprite SelectIcon2;
    public Sprite SelectIcon3;
    public Sprite SelectIcon4;
    public Sprite SelectIcon5;
    public Sprite SelectIcon6;

    [Header(">접속 on/off")]
    public Sprite ConnectionToggleIcon;

    public Sprite SelectIcon8;

    /// <summary>
    /// Maps keys "1" to "8" to the icon sprites; the table gets it as its header icon dictionary,
    /// and icon cells store a key rather than a sprite.
    /// </summary>
    private Dictionary<string, Sprite> spritesDict;
    /// <summary>
    /// Filled only in Start, after data loading, so MakeDatum cannot run before that point because
    /// it reads the first three entries.
    /// </summary>
    private List<string> keysList;

    [Header(">status msg")]
    public string[] StatusMessages;

    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one other classes reach.
    /// </summary>
    public static PCManager Instance;

    [Header(">대상 다이얼로그")]
    public GameObject TargetDialog;

    public GameObject SecondaryDialog;

    /// <summary>
    /// Only swaps the reference; the rows change only after a call to RebuildTable or RefreshTable.
    /// </summary>
    public void SetContentData(GroupContentData cdata)
    {
        SavedContent = cdata;
    }

    private void Awake()
    {
        //초기화...
        RegisterInstance();
    }

    /// <summary>
    /// Also resets PendingSendFiles to an empty list, so calling it again drops any queued files.
    /// </summary>
    public void RegisterInstance()
    {
        //지정 함... 
        Instance = this;

        PendingSendFiles = new List<ItemSendFile>();
    }

    void Update()
    {
        //타이밍 문제로 이쪽으로 뺌... 삭제하지 말 것.
        PerFrameUpdate();
    }

    public void PerFrameUpdate()
    {
    }

    //생성자 대신 Start() 사용
    IEnumerator Start()
    {
        // Checks every 0.01 seconds until DataManager reports loading complete; Bootstrap init and
        // all table setup wait for it.
        while (DataManager.Instance.isDataLoadingComplete == false)
        {
            yield return new WaitForSeconds(0.01f);
        }

        Bootstrap._Init();

        //sprites
        spritesDict = new Dictionary<string, Sprite>();
        spritesDict.Add("1", SelectIcon1);
        spritesDict.Add("2", SelectIcon2);
        spritesDict.Add("3", SelectIcon3);
        spritesDict.Add("4", SelectIcon4);
        spritesDict.Add("5", SelectIcon5);
        spritesDict.Add("6", SelectIcon6);
        spritesDict.Add("7", ConnectionToggleIcon);
        spritesDict.Add("8", SelectIcon8);
        // Snapshot taken after all eight keys are added; MakeDatum uses its first three entries
        // for the icon cells.
        keysList = new List<string>(spritesDict.Keys);

        //컬럼 구성 정하기
        DeviceTable.SetColumns();

        //헤더 추가
        DeviceTable.AddHeaderValue("번호", "no", -1, -1);
        // The name, MAC and IP columns are editable; their callbacks write into elements 1, 2 and
        // 3, which match this column order.
        DeviceTable.AddHeaderValue("등록명", "name", 120, -1, OnNameChange);
        DeviceTable.AddHeaderValue("Mac 어드레스", "mac address", 120, -1, OnMacChange);
        DeviceTable.AddHeaderValue("IP 주소", "ip address", 110, -1, OnAddressChange);
        
        //idx 4
        DeviceTable.AddHeaderIcon("전원 ON", "power on", 32,32);
        //idx 5
        DeviceTable.AddHeaderIcon("시스템 재시동", "power restart", 32,32);
        //idx 6
        DeviceTable.AddHeaderIcon("시스템 종료", "power off",32,32);

        //idx 7
        DeviceTable.AddHeaderValue("상태 정보", "status", -1, -1);

        //테이블 초기화
        DeviceTable.SetTable(_clickRow:OnTableSelected, _HeaderIconDict: spritesDict, _canChangeToggle:false);

        yield return null;
    }

    #region load
    public void RefreshTable()
    {
        RebuildTable();
    }

    /// <summary>
    /// Both branches clear the rows, so empty content leaves an empty table. With three saved
    /// entries the rows get uids "0", "1", "2" and numbers "1", "2", "3", because MakeDatum numbers
    /// each row from the row count at insert time.
    /// </summary>
    public void RebuildTable()
    {
        if (SavedContent.itemPCDatas.Count > 0)
        {
            DeviceTable.data.Clear(true);
            for (int i = 0; i <SavedContent.itemPCDatas.Count ; ++i)
            {
                DeviceTable.data.Insert(DeviceTable.data.Count, MakeDatum("load", i));
            }
            Debug.Log("<color=yellow> [_LoadTable] count :" + DeviceTable.data.Count.ToString() + "  </color>");
        }
        else
        {
            DeviceTable.data.Clear(true);
        }

        DeviceTable.UpdateContents();
        
    }
    #endregion

    #region update func
    public void RedrawDisplay()
    {
        DeviceTable.UpdateContents();
    }

    #endregion
    
    #region func
    
    /// <summary>
    /// After writing the cell, the whole table is copied back to SavedContent and the group is
    /// marked as needing a save; the address and MAC handlers follow the same order.
    /// </summary>
    private void OnNameChange(Datum item, Column column, string oldValue, string newValue)
    {
        print("Change from " + oldValue + " to " + newValue);
        item.elements[1].value = newValue;

        SaveTableToContent();

        UIGroupControl.Instance.OnDirtySave();
    }
    private void OnAddressChange(Datum item, Column column, string oldValue, string newValue)
    {
        print("Change from " + oldValue + " to " + newValue);
        // Element 3 is the IP column.
        item.elements[3].value = newValue;
        
        SaveTableToContent();

        UIGroupControl.Instance.OnDirtySave();
    }

    private void OnMacChange(Datum item, Column column, string oldValue, string newValue)
    {
        print("Change from " + oldValue + " to " + newValue);
        item.elements[2].value = newValue;
        
        SaveTableToContent();

        UIGroupControl.Instance.OnDirtySave();
    }

    public void OnAddSendFile()
    {
        // A row must be selected before the target dialog gets its message.
        if (SelectedRowIndex == -1)
        {
            //list row 를 선택해주세요...
            CMSManager.Instance.DialogShow("", false);
            return;
        }

        //실행
        if (TargetDialog)
        {
            TargetDialog.SendMessage("Test");
        }
    }
    #endregion

    #region row/col table select/click events

    /// <summary>
    /// Row click callback given to SetTable; a null item means the selection was cleared.
    /// </summary>
    private void OnTableSelected(Datum item, Column column)
    {
        var columnText = "N/A";
        if (column != null)
        {
            columnText = column.idx.ToString();
        }
       
        if (item != null)
        {
            SelectedRow = item;
            SelectedUid = item.uid;
            // The index is looked up by uid. After any rebuild, uids equal list positions, so this
            // gives the row's position; an unknown uid gives -1, and the GetRow helpers then
            // return "".
            SelectedRowIndex = FindRowByUid(item.uid);
            // The column idx goes through its string form; with no column the result is -1.
            SelectedColumn = column != null ? System.Convert.ToInt32(columnText) : -1;
            SelectedName = GetRowName(SelectedRowIndex);
            SelectedAddress = GetRowAddress(SelectedRowIndex);
            SelectedMac = GetRowMac(SelectedRowIndex);
            print("==> You Clicked selrow :" + SelectedRowIndex.ToString() + " col: " + columnText + " addr: "+ SelectedAddress +" selmac:"+ SelectedMac);

            // Header order puts the power on, restart and off icons at indexes 4, 5 and 6. Each
            // shows a message, then passes the row index, name, MAC and address to UIPcControl.
            if (SelectedColumn == 4)
            {
                CMSManager.Instance.DialogShow(SelectedName + " 의 PC 전원을 켭니다.", false);
                UIPcControl.Instance.DoPcOn(SelectedRowIndex, SelectedName, SelectedMac, SelectedAddress);
            }
            else if (SelectedColumn == 5)
            {
                CMSManager.Instance.DialogShow(SelectedName + " 의 PC를 재부팅 합니다.", false);
                UIPcControl.Instance.DoPcReboot(SelectedRowIndex, SelectedName, SelectedMac, SelectedAddress);
            }
            else if (SelectedColumn == 6)
            {
                CMSManager.Instance.DialogShow(SelectedName + " 의 PC 전원을 끕니다.", false);
                UIPcControl.Instance.DoPcOff(SelectedRowIndex, SelectedName, SelectedMac, SelectedAddress);
            }
            else if (SelectedColumn == 7)
            {
                
            }
            else if (SelectedColumn == 8)
            {
                CMSManager.Instance.DialogShow("", true);
            }
            else if (SelectedColumn == 9)
            {
                CMSManager.Instance.DialogShow("", true);
            }
        }
        else
        {
            print("Selection Cleared!");
            SelectedRowIndex = -1;
            SelectedColumn = -1;
        }
    }

    private void OnRowSelected(Datum item)
    {
        print("[OnRowSelected] You Clicked: " + item.uid + "\n");

        // Treats the uid as the row position; Convert.ToInt32 throws FormatException on a
        // non-numeric uid.
        SelectedRowIndex = Convert.ToInt32(item.uid);
        for (int i = 0; i < item.elements.Count; ++i)
        {
            print(item.elements[i].value);
        }
    }


    void OnHeaderSelected(Column column)
    {
        print("[OnHeaderSelected] You Clicked Column: " + column.idx + " " + column.headerValue);
        // Stores the header's column idx as the selected column.
        SelectedColumn = column.idx;
    }

    #endregion

    #region ... row controller

    public void MoveSelectedRow(bool isup)
    {
        if (SelectedRowIndex != -1)
        {
            if (isup)
            {
                MoveRowUp(SelectedRowIndex);
            }
            else
            {
                MoveRowDown(SelectedRowIndex);
            }
        }
        else
        {
            CMSManager.Instance.DialogShow("", true);
        }
    }

    /// <summary>
    /// Row 0 cannot move up. The table is saved first so the swap works on current edits. For
    /// example, index 2 swaps entries 1 and 2, and the selection moves to 1 with the row. The
    /// rebuild then renumbers every row.
    /// </summary>
    public void MoveRowUp(int index)
    {
        int idx = index;
        if (idx == 0) return;
        SaveTableToContent();
        for (int i = 0; i < SavedContent.itemPCDatas.Count; ++i)
        {
            if (idx == i)
            {
                ItemDatum temp = new ItemDatum();
                ItemDatum temp2 = new ItemDatum();
                temp = SavedContent.itemPCDatas[i];
                temp2 = SavedContent.itemPCDatas[i - 1];
                SavedContent.itemPCDatas[i - 1] = temp;
                SavedContent.itemPCDatas[i] = temp2;
                SelectedRowIndex = i - 1;
                break;
            }
        }

        DeviceTable.data.Clear(true);
        for (int i = 0; i < SavedContent.itemPCDatas.Count; ++i)
        {
            DeviceTable.data.Insert(DeviceTable.data.Count, MakeDatum("load", i));
        }
    }

    /// <summary>
    /// Does nothing for the last row; the bound comes from the table's row count, and the swap with
    /// i + 1 follows the same steps as MoveRowUp.
    /// </summary>
    public void MoveRowDown(int index)
    {
        int total = GetRowCount();
        int idx = index;
        if (idx == (total - 1)) return;
        SaveTableToContent();
        for (int i = 0; i < SavedContent.itemPCDatas.Count; ++i)
        {
            if (idx == i)
            {
                ItemDatum temp = new ItemDatum();
                ItemDatum temp2 = new ItemDatum();
                temp = SavedContent.itemPCDatas[i];
                temp2 = SavedContent.itemPCDatas[i + 1]; //next
                SavedContent.itemPCDatas[i + 1] = temp;
                SavedContent.itemPCDatas[i] = temp2;
                SelectedRowIndex = i + 1;
                break;
            }
        }

        DeviceTable.data.Clear(true);
        for (int i = 0; i < SavedContent.itemPCDatas.Count; ++i)
        {
            DeviceTable.data.Insert(DeviceTable.data.Count, MakeDatum("load", i));
        }
    }

    //현재 pc 연결 상태... 
    public void UpdateConnectionStatus()
    {
        // Returns at once when no group is selected, shown as "-1" or an empty id.
        if (UIGroupControl.Instance.SelectedGroupId == "-1" || UIGroupControl.Instance.SelectedGroupId == "")
        {
            return;
        }

        if (DeviceTable.data.Count > 0)
        {
            // First pass marks every row with the disconnected text. The second pass overwrites
            // the rows whose trimmed name and IP match a player entry, stopping at the first match
            // per row.
            for (int j = 0; j < DeviceTable.data.Count; j++)
            {
                Datum td = DeviceTable.data[j];
                StatusMessages[0] = "[연결 해제]";
                td.elements[7].value = getAllResultMsg();
            }

            Debug.Log("<color=yellow> [pc Table datum] count :" + DeviceTable.data.Count.ToString() + "  </color>");
            for (int i = 0; i < DeviceTable.data.Count; i++)
            {
                Datum td = DeviceTable.data[i];
                var listPCInfo = DataManager.Instance.listPlayerInfo;
                if (listPCInfo.Count > 0)
                {
                    for (int j = 0; j < listPCInfo.Count; j++)
                    {
                        string playername = listPCInfo[j].playerName;
                        string ip = listPCInfo[j].playerIP;

                        if (td.elements[1].value.Trim() == playername.Trim() && td.elements[3].value.Trim() == ip.Trim())
                        {
                            Debug.Log("<color=green> [pc Table] ==> find index:" + j + " </color>");
                            StatusMessages[0] = "[연결 됨]";
                            td.elements[7].value = getAllResultMsg();
                            break;
                        }
                    }
                }
            }
        }
    }

    //상태 메시지    
    private string getAllResultMsg()
    {
        // Returns whatever text UpdateConnectionStatus last put into element 0.
        return StatusMessages[0];
    }

    /// <summary>
    /// The table holds at most 12 rows; past that a dialog is shown instead.
    /// </summary>
    public void PushRowBottom()
    {
        if (DeviceTable.data.Count >= 12)
        {
            CMSManager.Instance.DialogShow("", false);
            return;
        }

        // The new default row is saved and then rebuilt, so its temporary uid of count+1 is
        // replaced by its list position.
        DeviceTable.data.Insert(DeviceTable.data.Count, MakeDatum("empty", 0));
        SaveTableToContent();

        DeviceTable.data.Clear(true);
        for (int i = 0; i < SavedContent.itemPCDatas.Count; ++i)
        {
            DeviceTable.data.Insert(DeviceTable.data.Count, MakeDatum("load", i));
        }

        DeviceTable.UpdateContents();
        SelectedRowIndex = -1;

        // The new last row and the last itemPCDatas entry are registered together as a PC actor,
        // after the rebuild has set the final uid.
        UIOperationControl.Instance.AddActor(ActorType.PC, DeviceTable.data[DeviceTable.data.Count - 1].uid, SavedContent.itemPCDatas[SavedContent.itemPCDatas.Count - 1], false);
        DeviceTable.UpdateContents();

        UIGroupControl.Instance.OnDirtySave();
    }

    public void DeleteRow()
    {
        if (DeviceTable.data.Count == 0)
        {
            return;
        }

        if (SelectedRowIndex != -1)
        {
            int idx = SelectedRowIndex;
            // The actor is removed first, while the uid and saved entry at idx still belong to the
            // selected row.
            UIOperationControl.Instance.RemoveActor(ActorType.PC, DeviceTable.data[idx].uid, SavedContent.itemPCDatas[SelectedRowIndex]);
            DeviceTable.data.RemoveAt(idx);
            SaveTableToContent();

            // The rebuild renumbers the remaining rows. Deleting index 1 of three leaves uids "0",
            // "1" and numbers "1", "2".
            DeviceTable.data.Clear(true);
            for (int i = 0; i < SavedContent.itemPCDatas.Count; ++i)
            {
                DeviceTable.data.Insert(DeviceTable.data.Count, MakeDatum("load", i));
            }

            DeviceTable.UpdateContents();
            SaveTableToContent();
            SelectedRowIndex = -1;

            UIGroupControl.Instance.OnDirtySave();
            return;
        }

        CMSManager.Instance.DialogShow("", true);
    }

    #endregion

    #region save

    /// <summary>
    /// Copies every cell value of each row in column order, so datas[1], datas[2] and datas[3] hold
    /// name, MAC and IP. isOn is computed from the current player list, and an empty table gives an
    /// empty list.
    /// </summary>
    public void SaveTableToContent()
    {
        int rcount = DeviceTable.data.Count;
        SavedContent.itemPCDatas = new List<ItemDatum>();
        if (rcount > 0)
        {
            for (int i = 0; i < DeviceTable.data.Count; ++i)
            {
                Datum td = DeviceTable.data[i];
                ItemDatum item = new ItemDatum();
                item.datas = new List<string>();
                item.isOn = IsDesktopPlayerOnline(td._elements[1].value, td._elements[3].value); 
                
                for (int j = 0; j < td._elements.Count; ++j)
                {
                    Element ele = td._elements[j];
                    item.datas.Add(ele.value);
                }

                SavedContent.itemPCDatas.Add(item);
            }
        }

        Debug.Log("[pc] >OnMakeTableData count :" + SavedContent.itemPCDatas.Count);
    }

    /// <summary>
    /// Rebuilds the rows the same way RebuildTable does, but without UpdateContents, so the display
    /// refreshes only on a later update call.
    /// </summary>
    public void ReloadFromContent()
    {
        Debug.Log(">OnApplyLoadData count :" + SavedContent.itemPCDatas.Count);
        DeviceTable.data.Clear(true);
        for (int i = 0; i < SavedContent.itemPCDatas.Count; ++i)
        {
            DeviceTable.data.Insert(DeviceTable.data.Count, MakeDatum("load",i));
        }
    }

    #endregion

    #region others

    /// <summary>
    /// "empty" builds a new default row; any other prefix loads itemPCDatas[index]. The body id is
    /// then replaced by the uid. Loaded rows take only the name, MAC and IP from the saved data;
    /// the number is recomputed, icons use the first three keys, and status starts disconnected.
    /// </summary>
    private Datum MakeDatum(string pfx, int index = 0)
    {
        if (pfx == "empty")
        {
            Debug.Log("[pc empty] pfx :" + pfx +" index:"+ index);
            var item = Datum.Body(Time.realtimeSinceStartup.ToString());
            item.uid = (DeviceTable.data.Count + 1).ToString();
            item.elements.Add((DeviceTable.data.Count+1).ToString());
            item.elements.Add("이름 없음");
            item.elements.Add("");
            item.elements.Add("127.0.0.1");
            item.elements.Add(keysList[0]);
            item.elements.Add(keysList[1]);
            item.elements.Add(keysList[2]);
            item.elements.Add("[연결 해제]");
            return item;
        }
        
        Debug.Log("[pc list] pfx :" + pfx +" index:"+ index);
        var td = Datum.Body(Time.realtimeSinceStartup.ToString());
        td.uid = index.ToString();
        td.elements.Add((DeviceTable.data.Count+1).ToString());
        td.elements.Add(SavedContent.itemPCDatas[index].datas[1]);
        td.elements.Add(SavedContent.itemPCDatas[index].datas[2]);
        td.elements.Add(SavedContent.itemPCDatas[index].datas[3]);
        td.elements.Add(keysList[0]);
        td.elements.Add(keysList[1]);
        td.elements.Add(keysList[2]);
        td.elements.Add("[연결 해제]");
        return td;
    }

    private string RandomSprite()
    {
        // Range with int arguments excludes the maximum, so the index stays between 0 and Count -
        // 1.
        int index = UnityEngine.Random.Range(0, keysList.Count);
        return keysList[index];
    }

    /// <summary>
    /// Uses exact comparisons without trimming, unlike UpdateConnectionStatus, and counts only
    /// entries whose isMobile string is "False".
    /// </summary>
    public bool IsDesktopPlayerOnline(string _name, string _ip)
    {
        var players = DataManager.Instance.listPlayerInfo;
        if (players.Count > 0)
        {
            for (int i = 0; i < players.Count; ++i)
            {
                string playername = players[i].playerName;
                string ip = players[i].playerIP;
                string ismobile = players[i].isMobile;

                if (ismobile == "False" && _name == playername && _ip == ip)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool HasRows()
    {
        if (DeviceTable.data.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A negative index passes the bound check but never equals i, so it also returns "".
    /// GetRowName and GetRowAddress do the same for columns 1 and 3.
    /// </summary>
    public string GetRowMac(int index)
    {
        if (index < DeviceTable.data.Count)
        {
            for (int i = 0; i < DeviceTable.data.Count; ++i)
            {
                if (index == i)
                {
                    return DeviceTable.data[i].elements[2].value;
                }
            }
        }

        return "";
    }

    public string GetRowName(int index)
    {
        if (index < DeviceTable.data.Count)
        {
            for (int i = 0; i < DeviceTable.data.Count; ++i)
            {
                if (index == i)
                {
                    return DeviceTable.data[i].elements[1].value;
                }
            }
        }

        return "";
    }

    public string GetRowAddress(int index)
    {
        if (index < DeviceTable.data.Count)
        {
            for (int i = 0; i < DeviceTable.data.Count; ++i)
            {
                if (index == i)
                {
                    return DeviceTable.data[i].elements[3].value;
                }
            }
        }
        
        return "";
    }

    /// <summary>
    /// Returns the first row whose IP cell equals the string exactly, or -1.
    /// </summary>
    public int FindRowByAddress(string strIp)
    {
        int idx = -1;
        for (int i = 0; i < DeviceTable.data.Count; ++i)
        {
            if (DeviceTable.data[i].elements[3].value == strIp)
            {
                idx = i;
                break;
            }
        }

        return idx;
    }

    /// <summary>
    /// Returns the first row with this uid, or -1 when none matches.
    /// </summary>
    public int FindRowByUid(string uid)
    {
        int idx = -1;
        for (int i = 0; i < DeviceTable.data.Count; ++i)
        {
            if (DeviceTable.data[i].uid == uid)
            {
                idx = i;
                break;
            }
        }

        return idx;
    }

    public int GetRowCount()
    {
        return DeviceTable.data.Count;
    }

    /// <summary>
    /// May return a row from an earlier selection, because clearing does not reset SelectedRow.
    /// </summary>
    public Datum GetSelectedDatum()
    {
        return SelectedRow;
    }

    #endregion
}

[Serializable]
public class ItemProjector
{
    public bool canSelect;
    public int no;
    public string name;
    public string ipaddress;
    public string password;
    public string source;
    public string status;
    
    public void ON()
    {
        Debug.Log("on called on " + name);
    }

    public void OFF()
    {
        Debug.Log("off called on " + name);
    }

    public void TriggerActionA()
    {
        Debug.Log("Method called on " + name + "");
    }
    
    public void TriggerActionB()
    {
        Debug.Log("Method called on " + name + "");
    }
}
