using System;
using System.Diagnostics;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// Serializable, so Unity saves the public fields. uid starts as an empty string rather than null.
/// </summary>
[Serializable]
public class ActorArrangeData
{
	public ActorType type;
	public string uid = "";
	public Vector3 curPos;
}

public class UIMenu : MonoBehaviour
{
	/// <summary>
	/// Used as a Y offset: panels parked at -2000 sit off screen until they are selected.
	/// </summary>
	private float m_hiddenPanelYOffset = 2000;
	[InspectorLabel("메뉴 단계표시")] [Header(">현재메뉴")]
	public MenuState CurrentMenu;
	public MenuState PreviousMenu;
	[InspectorLabel(">메뉴 판넬")]
	public GameObject[] MenuPanels;

	public static UIMenu Instance;

	/// <summary>
	/// Instance is set in Awake, before Start, so button handlers that route through Instance can
	/// rely on it. Init applies recycling, safe mode and verbose logging, and reserves room for
	/// 200 tweeners and 10 sequences; DOTween takes the settings of its first Init only.
	/// </summary>
	public void InitDOTween()
	{
		Instance = this;
		DOTween.Init(true, true, LogBehaviour.Verbose).SetCapacity(200, 10);
	}
	    
	private void Awake()
	{
		InitDOTween();
	}
	void Start()
	{
		InitStartMenu();
	}

	/// <summary>
	/// Hides every panel instantly, so the start page slides in alone.
	/// </summary>
	void InitUI()
	{
		for (int cnt = 0; cnt < MenuPanels.Length; cnt++)
		{
			MenuPanels[cnt].GetComponent<RectTransform>().DOAnchorPosY(-m_hiddenPanelYOffset, 0);
        }
	}
	
	public void InitStartMenu()
    {
	    ShowStartMenu();
    }

	public void RestoreStartMenu()
	{
		OnSetStartMenu();
	}

	public void ShowStartMenu()
	{
		OnSetStartMenu();
	}
	
	/// <summary>
	/// This does not go through OnClickLeftMenu. No exit handler runs for the page that was
	/// showing, and PreviousMenu is left unchanged. The Operation panel rests at Y 33.5 here but at
	/// 53.5 when chosen from the menu.
	/// </summary>
	void OnSetStartMenu()
	{
		InitUI();
		MenuPanels[(int)MenuState.Operatioin]
			.GetComponent<RectTransform>().DOAnchorPosY(33.5f, 0.2f);

		CurrentMenu = MenuState.Operatioin;
		OnEnterOperation();
	}

	public void OnCLickSetting()
	{
		// The group page is opened after the switch, so it runs after OnEnterSetting has refreshed
		// both setting panels.
		Instance.OnClickLeftMenu((int)MenuState.Setting);

		UIGroupSetting.m_instance.OnGroupPage();
	}

	public void OnCLickCustomSchedule()
    {
		Instance.OnClickLeftMenu((int)MenuState.ScheduleSetting);
    }
	
	public void OnClickExitSchedule()
    {
	    // PreviousMenu holds just one step back. Each switch overwrites it, so exiting twice in a
	    // row bounces between the same two pages.
	    Instance.OnClickLeftMenu((int)PreviousMenu, 0);
    }

	public void OnCLickProjectors()
    {
		Instance.OnClickLeftMenu((int)MenuState.ProjectorControl, 0);
    }

	public void OnCLickPCs()
	{
		Instance.OnClickLeftMenu((int)MenuState.PcControl, 0);
	}
	public void OnClickExitProjectors()
    {
		Instance.OnClickLeftMenu((int)PreviousMenu, 0);
	}
	
	public void OnClickExitPCs()
	{

		Instance.OnClickLeftMenu((int)PreviousMenu, 0);
    }

	/// <summary>
	/// Records the page being left before overwriting CurrentMenu, so ExitPreviousMenu runs the old
	/// page's exit handling and then EnterCurrentMenu the new one's. Exit always runs before enter.
	/// The index is used both as a MenuState and as a MenuPanels slot, so the panel array must
	/// follow the enum order.
	/// </summary>
	public void OnClickLeftMenu( int index = 0, float per = 0.2f )
	{
        PreviousMenu  = CurrentMenu;
		CurrentMenu = (MenuState)index;

        ExitPreviousMenu();
		EnterCurrentMenu();

        // Only the selected panel slides up, to Y 53.5 over per seconds. Every other panel jumps
        // to -2000 at once, with zero duration, so only one page is ever visible.
        for (int cnt = 0; cnt < MenuPanels.Length; cnt++)
		{
			if (((int)CurrentMenu) == cnt)
			{
                MenuPanels[cnt].GetComponent<RectTransform>().DOAnchorPosY(53.5f, per);
            }
			else
			{
                MenuPanels[cnt].GetComponent<RectTransform>().DOAnchorPosY(-m_hiddenPanelYOffset, 0);
            }
		}
    }
	/// <summary>
	/// 메뉴 나갈때 자기 페이지에 대한 처리
	/// </summary>
	public void ExitPreviousMenu()
	{
		switch (PreviousMenu)
		{
			case MenuState.Operatioin:
				OnExitOperation();
				break;
			case MenuState.ScheduleSetting:
				OnExitScheduleSetting();
				break;
			case MenuState.GroupControl:
				OnExitGroupControl();
				break;
			case MenuState.ProjectorControl:
				OnExitProjectorControl();
                break;
            case MenuState.PcControl:
                OnExitPCControl();
                break;
            case MenuState.Setting:
				OnExitSetting();
				break;
		}
	}

	/// <summary>
	/// 메뉴에 들어갈때 자기 페이지에 대한 처리
	/// </summary>
	public void EnterCurrentMenu()
	{
		switch (CurrentMenu)
		{
			case MenuState.Operatioin:
				OnEnterOperation();
                break;
			case MenuState.ScheduleSetting:
				OnEnterScheduleSetting();
				break;
			case MenuState.GroupControl:
				OnEnterGroupControl();
                break;
            case MenuState.ProjectorControl:
				OnEnterProjectorControl();
                break;
            case MenuState.PcControl:
                OnEnterPCControl();
                break;
			case MenuState.Setting:
				OnEnterSetting();
				break;
		}
	}

    void OnEnterOperation()
    {
        UIOperationControl.Instance.OnEnterMenu();
    }

    void OnEnterScheduleSetting()
    {
        UIScheduleSetting.Instance.UpdatePanel();
    }

	void OnEnterGroupControl()
    {
        UIGroupControl.Instance.UpdateUIGroupControl();
    }

    void OnEnterProjectorControl()
    {
        UIProjectorControl.Instance.Setpanel();  //패널 처리
    }
	void OnEnterPCControl()
	{
        UIPcControl.Instance.UpdateUIPCControl();
    }

	void OnEnterSetting()
    {
        UIServerSetting.Instance.RefreshUI();
        UIRunSetting.Instance.RefreshUI();

	}

    void OnExitOperation()
    {
        UIOperationControl.Instance.OnExitMenu();
    }

    void OnExitScheduleSetting()
    {
        UIScheduleSetting.Instance.OnExitSchedule();
    }

    void OnExitGroupControl()
    {
        UIGroupControl.Instance.OnExitGroupCotrol();
    }
    
	void OnExitProjectorControl()
    {
		UIProjectorControl.Instance.FilterApplyDataProcess();  //필터적용
    }

    void OnExitPCControl()
    {
        UIPcControl.Instance.OnExitPCControl();
    }

	/// <summary>
	/// 셋팅 끝난후 처리할 데이터
	/// </summary>
	void OnExitSetting()
    {
        UIServerSetting.Instance.PrevSettingSave();    //기존 데이터로 돌림
        UIRunSetting.Instance.PrevSettingSave();       //기존 데이터로 돌림
    }

    public void OnOpenVideoLesson()
    {
        Application.OpenURL("https://www.youtube.com/watch?v=Cv9b7EsJ1gA&list=PLb7lW1gZ5JPiRyIaLuP40xGdEZiMs1Y8g");    
    }

    public void OnOpenListPJLink()
    {
        Application.OpenURL("https://pjlink.jbmia.or.jp/english/list.html");
    }

    public void OnOpenManual()
    {
        Application.OpenURL("http://www.cms-vendor.example/download/manual/monster_cms_manual_kor.pdf");
        
		Debug.Log($">current lang :{LanguageManager.CurrentLanguage}");
    }
    /// <summary>
    /// HEX Tool을 구동하는 역활
    /// </summary>
    public void OnRunHexTool()
    {
        // The working directory is the folder above the data folder, and the tool is looked up
        // there.
        string strPath = Application.dataPath;
        strPath = strPath + "\\..\\";            
        string strFileTarget = strPath + "HexDecChar";

        StartProcess(strFileTarget, strPath, "" ); 
      
    }

    /// <summary>
    /// Keeps only the latest launched process; each call disposes and replaces the previous one.
    /// </summary>
    public Process ToolProcess;

    public void StartProcess(string filename, string workingDirectory, string arguments)
    {
        // 프로세스 만들기
        if (ToolProcess != null) ToolProcess.Dispose();
        ToolProcess = new Process();

        // 파일 네임에는 실행할 파일의 전체 경로를 넣어줍니다.
        ToolProcess.StartInfo.FileName = filename;

        // 작업 디렉토리를 지정해 줍니다.
        ToolProcess.StartInfo.WorkingDirectory = workingDirectory;

        // 실행 인자를 넣어 줍니다.
        ToolProcess.StartInfo.Arguments = arguments;

        // 외부 프로그램 실행 여부를 설정해 줍니다.
        ToolProcess.StartInfo.UseShellExecute = false;

        // 외부 프로그램의 Standard Input 리다이렉션 여부입니다.
        ToolProcess.StartInfo.RedirectStandardInput = false;

        // 외부 프로그램 Standard Output 리다이렉션 여부
        ToolProcess.StartInfo.RedirectStandardOutput = false;

        // 외부 프로그램 Error Output 리다이렉션 여부
        ToolProcess.StartInfo.RedirectStandardError = true;

        // 외부 프로그램 GUI 창 출력 여부(출력 되는 게 정상)
        ToolProcess.StartInfo.CreateNoWindow = false;

        // 외부 프로그램 출력 이벤트 핸들러
        ToolProcess.OutputDataReceived += DataReceived;

        // 외부 프로그램 오류 출력 이벤트 핸들러
        ToolProcess.ErrorDataReceived += ErrorReceived;

        // 프로세스를 구동해줍니다.
        ToolProcess.Start();
        ToolProcess.BeginErrorReadLine();

        Debug.Log("<color=green> [playmgr] process start fileName:" + filename + " </color>");
    }

    private void DataReceived(object sender, DataReceivedEventArgs e)
    {
        Debug.LogError("process DataReceived:" + e.Data);
    }

    private void ErrorReceived(object sender, DataReceivedEventArgs e)
    {
        Debug.LogError("process error:" + e.Data);
    }
}
