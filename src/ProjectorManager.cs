/*
 * Keeps a projector list shown in a table widget mirrored in GroupData.itemProjectorDatas, and
 * sends power and lamp commands for its rows. Start waits for DataManager to finish loading, then
 * registers icon sprites and defines nine columns. Edits, moves, adds and deletes first copy the
 * table rows into item data with SyncItemsFromTable, then rebuild every row from that data with
 * MakeDatum, so row order, numbering and uids follow list positions. Clicking an icon cell sends a
 * PJLink command. Results return through SetCommandResult or OnCommandResultStatus and are written
 * into the status column, with per-IP dictionaries keeping the latest power-check and lamp text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SLS.Widgets.Table;
using UnityEngine.UI;

public class ProjectorManager : MonoBehaviour
{
    [Header(">테이블")]
    public Table ProjectorTable;
    [Header(">저장 및 복원용 데이타")]
    public GroupContentData GroupData;

    [Header(">선택 아이콘")]
    public Sprite SelectionIcon1, SelectionIcon2, SelectionIcon3, SelectionIcon4, SelectionIcon5;
    [Header(">접속 on/off")]
    public Sprite ConnectionIcon, SelectionIcon7;

    /// <summary>
    /// Maps the string keys "1" to "7" to sprites. The table receives it as its header icon
    /// dictionary, and icon cells hold one of these keys as their value.
    /// </summary>
    private Dictionary<string, Sprite> iconSprites;
    /// <summary>
    /// Snapshot of the iconSprites keys. MakeDatum fills the four icon cells from entries 0 to 3,
    /// and RandomSprite picks any entry. It stays null until Start has run, so building rows
    /// earlier would throw.
    /// </summary>
    private List<string> iconKeys;

    [Header(">select row/col")]

    public int SelectedRow = -1;
    public int SelectedColumn = -1;
    public string SelectedName = "";
    public string SelectedUid = "";
    public string SelectedAddress = "";
    public string SelectedPassword = "";

    [Header(">status msg(0:연결 1:파워 2: 램프 ")]
    public string[] StatusMessages;               
    /// <summary>
    /// Last clicked row. It is not reset when a click clears the selection, unlike SelectedRow and
    /// SelectedColumn.
    /// </summary>
    public Datum SelectedDatum;
    public void SetGroupData(GroupContentData groupData)
    {
        GroupData = groupData;
    }
    /// <summary>
    /// Awake runs before any Start, so other components can reach Instance before the table is
    /// built.
    /// </summary>
    private void Awake()
    {
        RegisterInstance();
    }
    private void Update()
    {
        OnFrameUpdate();
    }
    public void RegisterInstance()
    {
        Instance = this;
    }
    /// <summary>
    /// Single static reference. The most recently awakened instance overwrites it.
    /// </summary>
    public static ProjectorManager Instance;

    /// <summary>
    /// Coroutine that polls every 0.01 seconds until DataManager reports loading complete. Icon
    /// registration and column setup happen only after that.
    /// </summary>
    IEnumerator Start()
    {
        while (!DataManager.Instance.isDataLoadingComplete) {
            yield return new WaitForSeconds(0.01f);
        }

        Bootstrap._Init();

        //구분 등록 및 삭제
        iconSprites = new Dictionary<string, Sprite>();
        iconSprites.Add("1", SelectionIcon1);
        iconSprites.Add("2", SelectionIcon2);
        iconSprites.Add("3", SelectionIcon3);
        iconSprites.Add("4", SelectionIcon4);
        iconSprites.Add("5", SelectionIcon5);

        iconSprites.Add("6", ConnectionIcon);
        iconSprites.Add("7", SelectionIcon7);
        iconKeys = new List<string>(iconSprites.Keys);

        // Header order fixes the element indices used throughout: 0 number, 1 name, 2 IP, 3
        // password, 4 to 7 icon cells (power on, power off, power check, lamp), 8 status text.
        ProjectorTable.SetColumns();
        ProjectorTable.AddHeaderValue("번호", "no", -1, -1);
        // Only the name, address and password columns are given change callbacks.
        ProjectorTable.AddHeaderValue("등록명", "name", 150, -1, OnNameChange);
        ProjectorTable.AddHeaderValue("ip주소", "ip address", 100, -1, OnAddressChange);
        ProjectorTable.AddHeaderValue("접속암호", "password", 70, -1, OnPasswordChange);
        ProjectorTable.AddHeaderIcon("전원 ON", "power on", 32, 32);
        ProjectorTable.AddHeaderIcon("전원 OFF", "power off", 32, 32);
        ProjectorTable.AddHeaderIcon("전원 확인", "power check", 32, 32);
        ProjectorTable.AddHeaderIcon("램프 시간", "lamp time", 32, 32);
        ProjectorTable.AddHeaderValue("통신 상태", "comm status", 150, -1);

        // Clicks on cells route to OnTableSelected, and the icon dictionary lets icon cells show
        // sprites by key.
        ProjectorTable.SetTable(_clickRow: OnTableSelected, _HeaderIconDict: iconSprites, _canChangeToggle: false);
    }
    public void ReloadTable()
    {
        RebuildTable();
    }
    /// <summary>
    /// Rebuilds the table from saved data, or leaves it empty when the list has no items. The
    /// status column is recomputed before the redraw, so it shows composed status instead of the
    /// default off text from MakeDatum.
    /// </summary>
    public void RebuildTable()
    {
        //저장 데이타 적용
        if (GroupData.itemProjectorDatas.Count > 0)
        {
            ProjectorTable.data.Clear(true);
            for (int i = 0; i < this.GroupData.itemProjectorDatas.Count; i++)
            {
                ProjectorTable.data.Insert(ProjectorTable.data.Count, MakeDatum("load", i));
            }
        }
        else
        {
            ProjectorTable.data.Clear(true);
        }

        RefreshAllCommStatus();

        ProjectorTable.UpdateContents();
    }

    public void OnFrameUpdate()
    {
    }


    public void RefreshTableView()
    {
        ProjectorTable.UpdateContents();
    }

  

    

    /// <summary>
    /// Stores the edited name in element 1, copies the whole table back into GroupData and marks
    /// the group as needing a save. The address and password handlers follow the same pattern for
    /// elements 2 and 3.
    /// </summary>
    private void OnNameChange(Datum datum, Column column, string oldValue, string newValue)
    {
        print("Change from " + oldValue + " to " + newValue);
        datum.elements[1].value = newValue;
       
        SyncItemsFromTable();

        UIGroupControl.Instance.OnDirtySave();
    }

    private void OnAddressChange(Datum datum, Column column, string oldValue, string newValue)
    {
        print("Change from " + oldValue + " to " + newValue);
        datum.elements[2].value = newValue;
       
        SyncItemsFromTable();

        UIGroupControl.Instance.OnDirtySave();
    }

    private void OnPasswordChange(Datum datum, Column column, string oldValue, string newValue)
    {
        // Unlike the name and address handlers, this one logs neither the old nor the new value.
        print("Password changed");
        datum.elements[3].value = newValue;
       
        SyncItemsFromTable();

        UIGroupControl.Instance.OnDirtySave();
    }



    /// <summary>
    /// Moves the selected row one step, passing the current row index. With no selection it only
    /// shows a dialog with empty text.
    /// </summary>
    public void MoveSelectedRow(bool isUp)
    {
        if (SelectedRow != -1)
        {
            //Shift UP
            if (isUp)
            {
                MoveRowUp(SelectedRow);
            }
            //Shift Down
            else
            {
                 MoveRowDown(SelectedRow);
            }
        }
        else
        {
            CMSManager.Instance.DialogShow("", true);
        }
    }
    /// <summary>
    /// Syncs first so pending cell edits reach the list, swaps item i with item i-1, moves the
    /// selection along with the row, then rebuilds all rows. For example, index 2 on [A,B,C] gives
    /// [A,C,B] and SelectedRow 1. Index 0 returns without any change.
    /// </summary>
    public void MoveRowUp(int index)
    {
        if (index == 0)
            return;

        SyncItemsFromTable();

        // Only the position equal to index is swapped. An index at or past the item count leaves
        // the list as it was but still rebuilds the rows.
        for (int i = 0; i < this.GroupData.itemProjectorDatas.Count; i++)
        {
            if (index == i)
            {
                ItemDatum data0 = new ItemDatum();
                ItemDatum data1 = new ItemDatum();

                data0 = this.GroupData.itemProjectorDatas[i];
                data1 = this.GroupData.itemProjectorDatas[i - 1];

                this.GroupData.itemProjectorDatas[i - 1] = data0;
                this.GroupData.itemProjectorDatas[i] = data1;
                SelectedRow = i - 1;

                break;
            }
        }

        this.ProjectorTable.data.Clear(true);
        for (int i = 0; i < this.GroupData.itemProjectorDatas.Count; i++)
        {
            this.ProjectorTable.data.Insert(this.ProjectorTable.data.Count, MakeDatum("load", i));
        }
    }
    /// <summary>
    /// Mirror of MoveRowUp that swaps item i with item i+1. For example, index 0 on [A,B,C] gives
    /// [B,A,C] and SelectedRow 1. The last row returns without any change.
    /// </summary>
    public void MoveRowDown(int index)
    {
        if (index == GetRowCount() - 1)
            return;

        SyncItemsFromTable();

        for (int i = 0; i < this.GroupData.itemProjectorDatas.Count; i++)
        {
            if (index == i)
            {
                ItemDatum data0 = new ItemDatum();
                ItemDatum data2 = new ItemDatum();

                data0 = this.GroupData.itemProjectorDatas[i];
                data2 = this.GroupData.itemProjectorDatas[i + 1];

                this.GroupData.itemProjectorDatas[i + 1] = data0;
                this.GroupData.itemProjectorDatas[i] = data2;
                SelectedRow = i + 1;


                break;
            }
        }

        this.ProjectorTable.data.Clear(true);
        for (int i = 0; i < this.GroupData.itemProjectorDatas.Count; i++)
        {
            this.ProjectorTable.data.Insert(this.ProjectorTable.data.Count, MakeDatum("load", i));
        }
    }
    #region Event handlers

    /// <summary>
    /// Skipped when no group is selected, meaning an id of "-1" or an empty id. Each row is matched
    /// to items by IP string. Every match sets slot 0 and rewrites the status cell through
    /// ComposeCommStatus, which reads power state from DataManager rather than from StatusMessages.
    /// </summary>
    public void RefreshRowStatuses()
    {
        if (UIGroupControl.Instance.SelectedGroupId == "-1" || UIGroupControl.Instance.SelectedGroupId == "")
            return;

        Debug.Log("####### > projector OnRefreshData");
        if (ProjectorTable.data.Count > 0)
        {
            for (int i = 0; i < ProjectorTable.data.Count; ++i)
            {
                var row = ProjectorTable.data[i];              
                for (int j = 0; j < GroupData.itemProjectorDatas.Count; j++)
                {
                    // Matching is by IP text, so rows that share an IP are all updated from each
                    // item with that IP.
                    if (row.elements[2].value == GroupData.itemProjectorDatas[j].datas[2])
                    {
                        if (GroupData.itemProjectorDatas[j].isOn)
                        {
                            StatusMessages[0] = "[전원 켜짐]";
                        }
                        else
                        {
                            StatusMessages[0] = "[전원 꺼짐]";
                        }
                        row.elements[8].value = ComposeCommStatus(row.elements[2].value);
                    }
                }
            }
        }
    }

    //프로젝터 명령결과 업데이트
    public void OnCommandResultStatus(int row, ProjectorMessageType type, string message)
    {
        // Updates only the row at position row; an out-of-range row changes nothing. Power and
        // PowerCheck results both write slot 1, so the latest one wins, Lamp writes slot 2 and
        // other types leave the slots untouched. StatusMessages is one shared array, so slots not
        // written by this call keep whatever the previous call, for any row, left there.
        Debug.Log("[OnCommandResultStatus] row :  " + row.ToString() + " type :" + type.ToString() + " msg:" + message);
        if (UIGroupControl.Instance.SelectedGroupId == "-1" || UIGroupControl.Instance.SelectedGroupId == "")
            return;

        for (int i = 0; i < ProjectorTable.data.Count; ++i)
        {
            if (row == i)
            {
                var therow = ProjectorTable.data[i];
                for (int j = 0; j < GroupData.itemProjectorDatas.Count; j++)
                {
                    if (therow.elements[2].value == GroupData.itemProjectorDatas[j].datas[2])
                    {
                        if (GroupData.itemProjectorDatas[j].isOn)
                        {
                            StatusMessages[0] = "[전원 켜짐]";
                        }
                        else
                        {
                            StatusMessages[0] = "[전원 꺼짐]";
                        }
                    }
                }


                if (type == ProjectorMessageType.Power)
                {
                    // For example, a message "ON" is stored as "[ON]", and a null or empty message
                    // clears the slot.
                    StatusMessages[1] = string.IsNullOrEmpty(message) ? "" : "[" + message + "]";
                }
                else if (type == ProjectorMessageType.PowerCheck)
                {
                    StatusMessages[1] = string.IsNullOrEmpty(message) ? "" : "[" + message + "]";
                }
                else if (type == ProjectorMessageType.Lamp)
                {
                    StatusMessages[2] = string.IsNullOrEmpty(message) ? "" : "[" + message + "]";
                }

                therow.elements[8].value = getAllResultMsg();
            }
        }
    }
  
    /// <summary>
    /// Joins the three slots with single spaces, so empty slots leave extra spaces in the status
    /// text.
    /// </summary>
    private string getAllResultMsg()
    {
        return StatusMessages[0] + " " + StatusMessages[1] + " " + StatusMessages[2];
    }
    /// <summary>
    /// Ignores a null or empty IP. Lamp results go to lampTimeStatus and every other type, Power
    /// included, goes to powerCheckStatus. Afterwards every row with that IP is redrawn.
    /// </summary>
    public void SetCommandResult(string ip, ProjectorMessageType commandType, string message)
    {
        if (string.IsNullOrEmpty(ip))
            return;

        if (commandType == ProjectorMessageType.Lamp)
        {
            lampTimeStatus[ip] = message;
        }
        else
        {
            powerCheckStatus[ip] = message;
        }

        UpdateRowStatusByIp(ip);
    }


    //IP 같은 행 갱신
    private void UpdateRowStatusByIp(string ip)
    {
        // Guards against calls before the table or its data exists.
        if (ProjectorTable == null || ProjectorTable.data == null) return;
        for (int i = 0; i < ProjectorTable.data.Count; ++i)
        {
            if (ProjectorTable.data[i].elements[2].value == ip) // ip 칼럼
            {
                ProjectorTable.data[i].elements[8].value = ComposeCommStatus(ip);
            }
        }
    }


    /// <summary>
    /// Recomputes the status cell of every row from that row's own IP. It reads stored results only
    /// and sends no commands.
    /// </summary>
    public void RefreshAllCommStatus()
    {
        if (ProjectorTable == null || ProjectorTable.data == null) return;
        for (int i = 0; i < ProjectorTable.data.Count; ++i)
        {
            string ip = ProjectorTable.data[i].elements[2].value;
            ProjectorTable.data[i].elements[8].value = ComposeCommStatus(ip);
        }
    }


    /// <summary>
    /// Builds the status text from the power state, then the power-check text, then the lamp text,
    /// skipping missing or empty entries. For example, a powered item with check "ON" and lamp
    /// "1200" gives the power-on text + " [ON]" + " [1200]". With neither entry stored, only the
    /// power text remains.
    /// </summary>
    private string ComposeCommStatus(string ip)
    {
        // 전원(on/off) (DataManager에 있음)
        string powerState = IsOnByIp(ip) ? "[전원 켜짐]" : "[전원 꺼짐]";
        // 전원 확인
        string powerCheck = "";
        if (powerCheckStatus.TryGetValue(ip, out string checkResult) && !string.IsNullOrEmpty(checkResult))
            powerCheck = " [" + checkResult + "]";

        // 램프 시간
        string lamp = "";
        if (lampTimeStatus.TryGetValue(ip, out string lampTime) && !string.IsNullOrEmpty(lampTime))
            lamp = " [" + lampTime + "]";

    
        return powerState + powerCheck + lamp;
    }



    //전원 상태 on/off 찾기
    private bool IsOnByIp(string ip)
    {
        // Reports off when DataManager is missing or has no item for the IP.
        if (DataManager.Instance == null) return false;
        var item = DataManager.Instance.GetItemDatum(ip);
        return item != null && item.isOn;
    }

    /// <summary>
    /// A null datum clears the row and column selection. Otherwise the row's position is found by
    /// searching for its uid, and the address, password and name are read from that row before
    /// dispatching by column.
    /// </summary>
    private void OnTableSelected(Datum datum, Column column)
    {
        string columnText = "N/A";

        if (column != null)
        {
            columnText = column.idx.ToString();
        }

        if (datum != null)
        {
            print("<color=yellow> You Clicked: " + datum.uid  +" selrow:" + FindRowIndexByUid(datum.uid) +  " Column: " + columnText + "</color>");
            this.SelectedDatum = datum;

            SelectedUid = datum.uid;
            SelectedRow = FindRowIndexByUid(datum.uid);
            // columnText was built from column.idx, so the conversion returns that index. Without
            // a column the value is -1.
            SelectedColumn = column != null ? System.Convert.ToInt32(columnText) : -1;

            SelectedAddress = GetAddressAt(SelectedRow);
            print("You Clicked addr: " + SelectedAddress);

            SelectedPassword =  GetPasswordAt(SelectedRow);
            print("You Clicked selPwd: " + (string.IsNullOrEmpty(SelectedPassword) ? "" : "****"));

            SelectedName = GetNameAt(SelectedRow);

            // Index 4, by header order the power-on icon column, sends a power-on command. Indexes
            // 5, 6 and 7 send power off, power check and lamp query. Each command gets the row
            // position, address, password and "-1", after a dialog is shown.
            if (SelectedColumn == 4)
            {
                CMSManager.Instance.DialogShow(SelectedName + " 의 프로젝터 전원을 켭니다.",false);
                PJLinkManager.Instance.PowerOnProjector(SelectedRow, SelectedAddress, SelectedPassword, "-1");
            }

            if (SelectedColumn == 5)
            {
                CMSManager.Instance.DialogShow(SelectedName + " 의 프로젝터 전원을 끕니다.", false);
                PJLinkManager.Instance.PowerOffProjector(SelectedRow, SelectedAddress, SelectedPassword, "-1");
            }

            if (SelectedColumn == 6)
            {   
                CMSManager.Instance.DialogShow(SelectedName + " 의 프로젝터 전원 상태를 체크 합니다.", false);
                PJLinkManager.Instance.CheckPowerProjector(SelectedRow, SelectedAddress, SelectedPassword, "-1");
            }

            if (SelectedColumn == 7)
            {
                CMSManager.Instance.DialogShow(SelectedName + " 의 프로젝터 램프시간을 체크 합니다.", false);
                PJLinkManager.Instance.QueryLampProjector(SelectedRow, SelectedAddress, SelectedPassword, "-1");
            }
        }
        else
        {
            print("Selection Cleared!");

            SelectedRow = -1;
            SelectedColumn = -1;
        }
    }

    /// <summary>
    /// Takes the uid as the row index and logs every element value. Convert.ToInt32 throws
    /// FormatException for a uid that is not numeric.
    /// </summary>
    private void OnRowSelected(Datum datum)
    {
        print("[OnRowSelected] You Clicked: " + datum.uid + "\n");

        this.SelectedRow = System.Convert.ToInt32(datum.uid);

        for (int i =0; i < datum.elements.Count; i++)
        {
            print(datum.elements[i].value);
        }
    }

    /// <summary>
    /// Records the clicked header's column index as the selected column.
    /// </summary>
    private void OnHeaderSelected(Column column)
    {
        print("[OnHeaderSelected] You Clicked Column: " + column.idx.ToString() + " " + column.headerValue);
        SelectedColumn = column.idx;
    }
    #endregion
    /// <summary>
    /// Refuses to add past 30 rows. Otherwise it appends a placeholder row, syncs it into
    /// GroupData, rebuilds so uids and numbers follow positions, redraws, clears the selection,
    /// registers the new item as an actor and marks the group for saving.
    /// </summary>
    public void PushRowBottom()
    {
        //단계 더이상 추가 불가능
        if (ProjectorTable.data.Count >= 30)
        {
            CMSManager.Instance.DialogShow("", false);
            return;
        }

        ProjectorTable.data.Insert(ProjectorTable.data.Count, MakeDatum("empty"));


        SyncItemsFromTable();
        //저장 데이타 적용
        this.ProjectorTable.data.Clear(true);
        for (int i = 0; i < this.GroupData.itemProjectorDatas.Count; i++)
        {
            this.ProjectorTable.data.Insert(this.ProjectorTable.data.Count, MakeDatum("load", i));
        }
        ProjectorTable.UpdateContents();

        // Because the rebuild keeps list order, the last table row and the last item are the new
        // placeholder that is passed to AddActor.
        this.SelectedRow = -1;

        //삽입
        UIOperationControl.Instance.AddActor(ActorType.Projector, this.ProjectorTable.data[this.ProjectorTable.data.Count-1].uid, this.GroupData.itemProjectorDatas[this.GroupData.itemProjectorDatas.Count-1], false);

        UIGroupControl.Instance.OnDirtySave();

    }
    /// <summary>
    /// RemoveActor is called before the removal, so the uid and item still belong to the selected
    /// row. SelectedRow must be inside the table, or the list indexing throws.
    /// </summary>
    public void DeleteRow()
    {
        if (ProjectorTable.data.Count == 0)
        {
            return;
        }

        if (SelectedRow != -1)
        {
            int rowidx = SelectedRow;

            UIOperationControl.Instance.RemoveActor(ActorType.Projector, this.ProjectorTable.data[rowidx].uid, this.GroupData.itemProjectorDatas[SelectedRow]);

            ProjectorTable.data.RemoveAt(rowidx);

            SyncItemsFromTable();

            //저장 데이타 적용
            this.ProjectorTable.data.Clear(true);
            for (int i = 0; i < this.GroupData.itemProjectorDatas.Count; i++)
            {
                this.ProjectorTable.data.Insert(this.ProjectorTable.data.Count, MakeDatum("load", i));
            }

            ProjectorTable.UpdateContents();
            // This second sync copies the rebuilt rows, whose element 0 numbers were renumbered,
            // so the saved datas[0] values match the new positions.
            SyncItemsFromTable();

            this.SelectedRow = -1;

            UIGroupControl.Instance.OnDirtySave();
        }
        else
        {
            CMSManager.Instance.DialogShow("", true);
        }
    }
    /// <summary>
    /// Replaces GroupData.itemProjectorDatas with a new list that copies every element value in
    /// column order, so datas[1] is the name, datas[2] the IP and datas[3] the password. An empty
    /// table produces an empty list.
    /// </summary>
    public void SyncItemsFromTable()
    {
        int size = ProjectorTable.data.Count;

        List<ItemDatum> rows = new List<ItemDatum>();

        if (size > 0)
        {
            for (int i = 0; i < ProjectorTable.data.Count; i++)
            {
                var datum = ProjectorTable.data[i];

                ItemDatum item = new ItemDatum();

                item.datas = new List<string>();

                // IsItemPowerOn still reads the old list at this point, because the assignment
                // comes after the loop. Power state therefore carries over by IP: a new IP gets
                // false, and duplicate IPs take the first match's state.
                item.isOn = IsItemPowerOn(datum._elements[2].value);


                for(int j =0; j < datum._elements.Count;j++)
                {
                    Element celldata = datum._elements[j];

                    item.datas.Add(celldata.value);
                }


                rows.Add(item);
            }
        }
        GroupData.itemProjectorDatas = rows;

        Debug.Log("[projector] >OnMakeTableData count :" + GroupData.itemProjectorDatas.Count);
    }

    /// <summary>
    /// Rebuilds rows from GroupData without recomputing status or calling UpdateContents, so the
    /// status cells keep the default text from MakeDatum until a refresh.
    /// </summary>
    public void ApplyLoadData()
    {
        Debug.Log("<color=yellow> [projector] OnApplyLoadData count :" + GroupData.itemProjectorDatas.Count + "</color>");

        this.ProjectorTable.data.Clear(true);
        for (int i = 0; i < this.GroupData.itemProjectorDatas.Count; i++)
        {
            this.ProjectorTable.data.Insert(this.ProjectorTable.data.Count, MakeDatum("load", i));
        }
    }
    /// <summary>
    /// Returns the isOn flag of the first item whose datas[2] equals the IP, or false when no item
    /// matches.
    /// </summary>
    public bool IsItemPowerOn(string ip)
    {
        for (int i = 0; i < this.GroupData.itemProjectorDatas.Count; i++)
        {
            if (ip == this.GroupData.itemProjectorDatas[i].datas[2])
            {
                if (this.GroupData.itemProjectorDatas[i].isOn) return true;   // on
                return false;  // off
            }
        }
        return false;  // off
    }

    /// <summary>
    /// "empty" builds a placeholder whose number and uid are the current row count plus one. Any
    /// other prefix builds from the item at index, with uid equal to index and number equal to the
    /// row count plus one. Callers therefore clear the table and insert items in order: indexes 0,
    /// 1 and 2 give numbers 1, 2, 3 and uids "0", "1", "2".
    /// </summary>
    private Datum MakeDatum(string pfx, int index = 0)
    {
        if (pfx == "empty")
        {
            Debug.Log("[perojector] pfx :" + pfx + " index:" + index);
            // The uid given to Body is overwritten on the next line.
            Datum datum = Datum.Body(Time.realtimeSinceStartup.ToString());
            datum.uid = (ProjectorTable.data.Count + 1).ToString();
            datum.elements.Add((ProjectorTable.data.Count + 1).ToString());
            datum.elements.Add("이름 없음");
            datum.elements.Add("127.0.0.1");
            datum.elements.Add("");
            datum.elements.Add(iconKeys[0]);
            datum.elements.Add(iconKeys[1]);
            datum.elements.Add(iconKeys[2]);
            datum.elements.Add(iconKeys[3]);
            datum.elements.Add("[전원 꺼짐]");
            return datum;
        }
        else
        {
            Debug.Log("[projector list] pfx :" + pfx + " index:" + index + " name:" + GroupData.itemProjectorDatas[index].datas[1]);
            Datum datum = Datum.Body(Time.realtimeSinceStartup.ToString());
            datum.uid = index.ToString();
            datum.elements.Add((ProjectorTable.data.Count + 1).ToString());
            datum.elements.Add(GroupData.itemProjectorDatas[index].datas[1]);
            datum.elements.Add(GroupData.itemProjectorDatas[index].datas[2]);
            datum.elements.Add(GroupData.itemProjectorDatas[index].datas[3]);
            datum.elements.Add(iconKeys[0]);
            datum.elements.Add(iconKeys[1]);
            datum.elements.Add(iconKeys[2]);
            datum.elements.Add(iconKeys[3]);
            datum.elements.Add("[전원 꺼짐]");
            return datum;
        }
    }

    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so the result is any valid key index.
    /// </summary>
    private string RandomSprite()
    {
        int index = Random.Range(0, iconKeys.Count);

        return iconKeys[index];
    }

    public bool HasRows()
    {
        if (ProjectorTable.data.Count > 0) return true;
        return false;
    }

    /// <summary>
    /// Returns the row's element 3. A negative or out-of-range index yields "", because the loop
    /// never matches it.
    /// </summary>
    public string GetPasswordAt(int index)
    {
        if (index < ProjectorTable.data.Count)
        {
            for (int i = 0; i < ProjectorTable.data.Count; i++)
            {
                if (index == i)
                {
                    return ProjectorTable.data[i].elements[3].value;
                }
            }
        }

        return "";
    }


    /// <summary>
    /// Returns the row's element 2 under the same range rules as GetPasswordAt.
    /// </summary>
    public string GetAddressAt(int index)
    {
        if (index < ProjectorTable.data.Count)
        {
            for (int i = 0; i < ProjectorTable.data.Count; i++)
            {
                if (index == i)
                {
                    return ProjectorTable.data[i].elements[2].value;
                }
            }
        }

        return "";
    }
    /// <summary>
    /// Linear search for the first row with this uid. Returns -1 when none has it, which
    /// OnTableSelected then stores as the selection.
    /// </summary>
    public int FindRowIndexByUid(string uid)
    {
        int index = -1;
        for (int i = 0; i < ProjectorTable.data.Count; i++)
        {
            if(ProjectorTable.data[i].uid == uid)
            {
                index = i;
                break;
            }
        }

        return index;
    }
    /// <summary>
    /// Returns the row's element 1 under the same range rules as GetPasswordAt.
    /// </summary>
    public string GetNameAt(int index)
    {
        if (index < ProjectorTable.data.Count)
        {
            for (int i = 0; i < ProjectorTable.data.Count; i++)
            {
                if (index == i)
                {
                    return ProjectorTable.data[i].elements[1].value;
                }
            }
        }

        return "";
    }

    public int GetRowCount()
    {
        return ProjectorTable.data.Count;
    }

    public Datum GetSelectedDatum()
    {
        return SelectedDatum;
    }
    // ip별로 최근 상태 문자열들
    private Dictionary<string, string> powerCheckStatus = new Dictionary<string, string>(); // 전원확인
    /// <summary>
    /// Both dictionaries are keyed by IP and hold the latest non-lamp and lamp results. Nothing
    /// here removes entries, so they survive rebuilds and row deletes, and a row that reuses an IP
    /// shows the earlier results.
    /// </summary>
    private Dictionary<string, string> lampTimeStatus = new Dictionary<string, string>(); // 램프시간
}
