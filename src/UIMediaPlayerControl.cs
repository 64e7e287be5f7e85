/*
 * Unity UI controller for a media-player tab that turns button and query calls into network
 * commands for remote players. It registers itself as a static instance in Awake and shows or
 * hides the file-select and file-info panels from a switch. Most commands resolve a player name
 * and hardware id to a net id through DataManager, then send play, stop or file-transfer messages
 * through ORTCPMultiServer. When no target is found, they call CMSManager.OnPrintlog instead. File
 * sends share state: IsFileSending, CurrentNetId and CurrentPlayer are set when a transfer starts,
 * read every frame to drive the progress bar, and cleared by OnEventEndFileSend. The send-to-all
 * coroutine waits on that callback before moving to the next player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UIWidgets;

public class UIMediaPlayerControl : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Initialize. The public setter below discards any value written to it.
    /// </summary>
    static UIMediaPlayerControl _instance;
    public static UIMediaPlayerControl Instance
    {
        get { return _instance; }
        private set { }
    }

    [Header(">파일 선택")]
    public Switch FileSelectSwitch;
    public CanvasGroup FileSelectPanel;
    public CanvasGroup FileInfoPanel;

    [Header(">파일전달")]
    public bool IsFileSending = false;    //내용데이타 파일 전송 상태
    public int CurrentNetId = 0;
    /// <summary>
    /// Transfer-progress source for the player currently receiving files. UpdateProgress reads
    /// uplodProgress, curfile and filecount from it.
    /// </summary>
    public PlayerInfo CurrentPlayer = null;

    [Header(">파일정보표시")]
    public Progressbar FileProgressBar;
    public Text ProgressText;

    /// <summary>
    /// Awake registers the instance and the switch listener before any Start runs, so InitData's
    /// switch change happens with the listener already attached.
    /// </summary>
    public void Awake()
    {
        Initialize();
    }

    public void Start()
    {
        OnStartup();
    }

    // Use this for initialization
    public void Initialize()
    {
        _instance = this;
        if (FileSelectSwitch != null)
        {
            FileSelectSwitch.OnValueChanged.AddListener(OnFileSelectModeSwitchChanged);
        }
    }
    public void OnStartup()
    {
        InitData();
    }
    private void InitData()
    {
        FileSelectSwitch.IsOn = true;

        ResetProgress();
    }

    public void OnEnterMenu()
    {
        Debug.Log("<color=green> [UIMediaPlayerControl] OnEnterMenu </color>");
        MediaPlayerManager.Instance.OnProcessFileListByDirectory();//미디어탭 > pc의폴더를 읽어와 제어포맷생성
    }
    public void OnExit()
    {
        Debug.Log("<color=green> [UIMediaPlayerControl] OnExit </color>");
    }

    /// <summary>
    /// Only the panels' alpha changes. Their interactable and raycast-blocking settings are left as
    /// they are.
    /// </summary>
    protected virtual void OnFileSelectModeSwitchChanged(bool isOn)
    {
        Debug.Log("<color=green> [UIMediaPlayerControl] OnFileSelectModeSwitchChanged status :" + isOn.ToString() + "  </color>");
        if(isOn)
        {
            FileSelectPanel.alpha = 1f;
            FileInfoPanel.alpha = 1f;
        }
        else
        {
            FileSelectPanel.alpha = 0f;
            FileInfoPanel.alpha = 0f;
        }
    }
  
    #region 파일 전송

    void Update()
    {
        UpdateProgress();
    }

    /// <summary>
    /// Runs every frame from Update, but does nothing unless a transfer is flagged and a player is
    /// known.
    /// </summary>
    public void UpdateProgress()
    {
        if (IsFileSending == false) return;
        if (CurrentPlayer == null) return;

        if (FileProgressBar && CurrentPlayer != null)
        {
            // The progress value is scaled by 100 and truncated toward zero, e.g. 0.457 becomes
            // 45.
            FileProgressBar.Value = (int)(CurrentPlayer.uplodProgress * 100);

            if (ProgressText)
            {
                // Shows the file counter as current over total, e.g. "2/5".
                ProgressText.text = CurrentPlayer.curfile.ToString() + "/" + CurrentPlayer.filecount.ToString();
            }
        }
    }
    public void ResetProgress()
    {
        if (FileProgressBar) FileProgressBar.Value = 0;
        if (ProgressText) ProgressText.text = "";
    }
   
   
    #endregion


    #region 컨텐츠관리에서 전달호출
    //리스트데이타가 변경이 있을시
    public void OnRefreshData()
    {
        Debug.Log("<color=green> [mediaplayer] OnRefreshData data count:" + DataManager.Instance._ComPlayerData.Count.ToString() + " </color>");
        MediaPlayerManager.Instance.OnProcessFileListByDirectory();//미디어탭 > pc의폴더를 읽어와 제어포맷생성
    }

    #endregion


    public void OnUpRow()
    {
        MediaPlayerManager.Instance.OnRowFupDown(true);
    }
    public void OnDownRow()
    {
        MediaPlayerManager.Instance.OnRowFupDown(false);
    }

    public void OnQueryPlay(int _state, string cs_name, string hardwareid)
    {
        // A return value of -1 means no connected player matched the name and hardware id.
        int select_netid = DataManager.Instance.OnSelectPlayer(cs_name, hardwareid);
        if (select_netid != -1)
        {
            Debug.Log("[media congrol] OnQuery_Play netid :" + select_netid);
            ORTCPMultiServer.Instance.OnSend_MediaPlayerControl_Play(select_netid);
        }
        else
        {
            CMSManager.Instance.OnPrintlog("", true);
        }
    }
    public void OnQueryStop(int _state, string cs_name, string hardwareid)
    {
        int select_netid = DataManager.Instance.OnSelectPlayer(cs_name, hardwareid);
        if (select_netid != -1)
        {
            Debug.Log("[media congrol] OnQuery_Stop netid :" + select_netid);
            ORTCPMultiServer.Instance.OnSend_MediaPlayerControl_Stop(select_netid);
        }
        else
        {
            CMSManager.Instance.OnPrintlog("", true);
        }
    }

    /// <summary>
    /// Parameter order here is hardwareid then cs_name, the reverse of OnQueryPlay. It only
    /// rebuilds the file list when at least one player is listed.
    /// </summary>
    public void OnQueryPowerCheck(int _state, string hardwareid, string cs_name)
    {
        if (MediaPlayerManager.Instance.OnGetPlayerListCnt() > 0)
        {
            Debug.Log("[media congrol] OnQuery_PowerCheck");
            MediaPlayerManager.Instance.OnProcessFileListByDirectory();//미디어탭 > pc의폴더를 읽어와 제어포맷생성
        }
    }

    public void OnQueryFileSend(int _state, string cs_name, string hardwareid)
    {
        int select_netid = DataManager.Instance.OnSelectPlayer(cs_name, hardwareid);
        if (select_netid != -1)
        {
            // Checks the streaming server's own transfer state, not IsFileSending, before starting
            // a single-player send.
            if (FileStreamingServer.Instance.seedstatus == TransferState.Sending)
            {
                CMSManager.Instance.OnPrintlog("", true);
            }
            else
            {
                CurrentNetId = select_netid;
                CurrentPlayer = DataManager.Instance.OnGetMediaPlayerSendInfo(CurrentNetId);

                // The flag is raised before the transfer command is sent, so Update begins
                // refreshing the progress bar for CurrentPlayer right away.
                IsFileSending = true;
                FileStreamingServer.Instance.OnPlayerFile_EvnetReset();
                int sendcnt = GetSendFileCount(cs_name);
                string searchfilelist = GetSendFilesJoined(cs_name);
                ORTCPMultiServer.Instance.OnSend_MediaPlayerControl_FileTransfer(select_netid, sendcnt, searchfilelist);
            }
        }
        else
        {
            CMSManager.Instance.OnPrintlog("", true);
        }
    }


    //화면표시리스트의 파일목록에 대한 인덱스
    public int GetSendFileCount(string cs_name)
    {
        int fileCount = MediaPlayerManager.Instance.onFileList.Count;
        if (fileCount > 0)
        {
            int index = -1;
            for (int i = 0; i < fileCount; i++)//(접속Id search)
            {
                if (cs_name == MediaPlayerManager.Instance.onFileList[i].name)//접속해 있는 플레이이어 인지 확인...(리스트에기록되어있는것만을 대상으로 취함.)
                {
                    index = i;
                    break;
                }
            }
            if (index != -1)
            {
                return MediaPlayerManager.Instance.onFileList[index].sendfiles.Count;
            }
        }
        return 0;
    }
    //화면표시리스트의 파일목록에 대한 인덱스
    public string GetSendFilesJoined(string cs_name)
    {
        string sendfiles = "";
        int fileCount = MediaPlayerManager.Instance.onFileList.Count;
        if (fileCount > 0)
        {
            int index = -1;
            for (int i = 0; i < fileCount; i++)//(접속Id search)
            {
                if (cs_name == MediaPlayerManager.Instance.onFileList[i].name)//접속해 있는 플레이이어 인지 확인...(리스트에기록되어있는것만을 대상으로 취함.)
                {
                    index = i;
                    break;
                }
            }
            if (index != -1)
            {
                List<string> sendfilelist = MediaPlayerManager.Instance.onFileList[index].sendfiles;
           
                for (int i = 0; i < sendfilelist.Count; i++)//(접속Id search)
                {
                    // The separator goes between names only, e.g. ["a.mp4","b.mp4"] becomes
                    // "a.mp4#b.mp4". No match or an empty list gives "".
                    if (i == (sendfilelist.Count - 1))
                    {
                        sendfiles = sendfiles + sendfilelist[i];
                    }
                    else
                    {
                        sendfiles = sendfiles + sendfilelist[i] + "#";
                    }
                }
            }
        }
        return sendfiles;
    }

    /// <summary>
    /// Takes hardwareid before cs_name. With players listed it only logs; otherwise it calls the
    /// print-log fallback.
    /// </summary>
    public void OnQueryRemoteConnect(int _state, string hardwareid, string cs_name)
    {
        if (MediaPlayerManager.Instance.OnGetPlayerListCnt() > 0)
        {
            Debug.Log("[media congrol] OnQuery_RemoteConnect");
            return;
        }
        else
        {
            CMSManager.Instance.OnPrintlog("", true);
        }
    }

    /// <summary>
    /// Clearing the flag stops progress updates and lets _FileSendProcess move on to the next
    /// player.
    /// </summary>
    public void OnEventEndFileSend()
    {
        Debug.Log("[uimediaplayer] OnEvent_EndFileSend");
        IsFileSending = false;
        ResetProgress();
    }


    public void OnAllQuery_ConnectCheck()
    {
        Debug.Log("[uimediaplayer] OnAllQuery_ConnectCheck");
		if (MediaPlayerManager.Instance.OnGetPlayerListCnt() > 0)
		{
			MediaPlayerManager.Instance.OnProcessFileListByDirectory();//미디어탭 > pc의폴더를 읽어와 제어포맷생성
            return;
		}
        else
        {
            CMSManager.Instance.OnPrintlog("", true);
        }
    }


    public void OnAllQuery_Play()
    {
        Debug.Log("[uimediaplayer] OnAllQuery_Play");

        // Player indices 0 to cnt-1 supply the hardware id and name. Players that cannot be
        // resolved to a net id are skipped without a message.
        int cnt = MediaPlayerManager.Instance.OnGetPlayerListCnt();
        if (cnt > 0)
        {
            for (int i = 0; i < cnt; i++)
            {
                string hardwareid = MediaPlayerManager.Instance.OnQueryHardwareID(i);
                string cs_name = MediaPlayerManager.Instance.OnQueryCS_name(i);

                int select_netid = DataManager.Instance.OnSelectPlayer(cs_name, hardwareid);
                if (select_netid != -1)
                {
                    Debug.Log("[media congrol] OnQuery_Play netid :" + select_netid);
                    ORTCPMultiServer.Instance.OnSend_MediaPlayerControl_Play(select_netid);
                }
            }
        }
        else
        {
            CMSManager.Instance.OnPrintlog("", true);
        }
    }
    public void OnAllQuery_STop()
    {
        Debug.Log("[uimediaplayer] OnAllQuery_STop");
        int cnt = MediaPlayerManager.Instance.OnGetPlayerListCnt();
        if (cnt > 0)
        {
            for (int i = 0; i < cnt; i++)
            {
                string hardwareid = MediaPlayerManager.Instance.OnQueryHardwareID(i);
                string cs_name = MediaPlayerManager.Instance.OnQueryCS_name(i);
                int select_netid = DataManager.Instance.OnSelectPlayer(cs_name, hardwareid);
                if (select_netid != -1)
                {
                    Debug.Log("[media congrol] OnQuery_Stop netid :" + select_netid);
                    ORTCPMultiServer.Instance.OnSend_MediaPlayerControl_Stop(select_netid);
                }
            }
        }
        else
        {
            CMSManager.Instance.OnPrintlog("", true);
        }
    }

    public void OnAllQuery_FileSend()
    {
        Debug.Log("[uimediaplayer] OnAllQuery_FileSend");

        // A batch cannot start while any transfer is flagged, single or batch.
        if (IsFileSending)
        {
            CMSManager.Instance.OnPrintlog("", true);
        }
        else if (MediaPlayerManager.Instance.OnGetPlayerListCnt() > 0)
        {
            StartCoroutine("_FileSendProcess");
        }
        else
        {
            CMSManager.Instance.OnPrintlog("", true);
        }
    }

    /// <summary>
    /// Sends files to each listed player in turn, one transfer at a time.
    /// </summary>
    IEnumerator _FileSendProcess()
    {
        // The player count is read once, so players added or removed during the waits are not
        // reflected in the loop bounds.
        int cnt = MediaPlayerManager.Instance.OnGetPlayerListCnt();
        if (cnt > 0)
        {
            for (int i = 0; i < cnt; i++)
            {
                
                string hardwareid = MediaPlayerManager.Instance.OnQueryHardwareID(i);
                string cs_name = MediaPlayerManager.Instance.OnQueryCS_name(i);

                int select_netid = DataManager.Instance.OnSelectPlayer(cs_name, hardwareid);
                if (select_netid != -1)
                {

                    CurrentNetId = select_netid;
                    CurrentPlayer = DataManager.Instance.OnGetMediaPlayerSendInfo(CurrentNetId);

                    IsFileSending = true;

                    int sendcnt = GetSendFileCount(cs_name);
                    string searchfilelist = GetSendFilesJoined(cs_name);

                    // The event reset happens after the file list is built and before the transfer
                    // command. The single-player path resets right after raising the flag.
                    FileStreamingServer.Instance.OnPlayerFile_EvnetReset();
                    ORTCPMultiServer.Instance.OnSend_MediaPlayerControl_FileTransfer(select_netid, sendcnt, searchfilelist);

                    // Polls every frame until OnEventEndFileSend clears IsFileSending. If that
                    // event never arrives, the batch stays on this player.
                    yield return new WaitUntil(OnCheckSending);
                    Debug.Log("<color=yellow> [mediacontrol] File All send name :" + cs_name + " end....");
                }
            }
        }
        yield return null;
    }

    bool OnCheckSending()
    {
        return !IsFileSending;
    }


    #region NetEvent Handler


    //접속시 컨펌 결과 처리부분.
    public void OnMediaPlayerConnectResult(string _ip, string _result)
    {
        Debug.Log("[OnNetEvent_MediaPlayerConnectResultStatus] ip:" + _ip + " result:" + _result);
        MediaPlayerManager.Instance.OnMediaPlayerConnectResultStatus(_ip, true, _result);
    }

    //확인처리
    public void OnMediaPlayerResult(string _ip, string _result)
    {
        Debug.Log("[OnNetEvent_MediaPlayerResultStatus] ip:" + _ip + " result:" + _result);
        MediaPlayerManager.Instance.OnMediaPlayerConnectResultStatus(_ip,false, _result);
    }

    #endregion




}
