/*
 * Handles license activation when the scene starts. Start loads a saved serial key into
 * LicenseValidator, can run an external serial maker program and wait for it to exit, and then
 * reads the HardwareID.txt file left next to it. It then calls LicenseValidator.Verify and uses
 * the result and the day count to hide the license panel, show the remaining days, or schedule
 * CountShutDown, which shows a dialog and quits ten seconds later. OnReistSerial and
 * OnCloseLicenseWindow are UI handlers that run the same verification again. A newly verified
 * serial is saved to the data file and cancels the pending shutdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
using UnityEngine.UI;

/// <summary>
/// Unity component whose UI references are assigned in the Inspector. Awake, then the Start
/// coroutine, set the panel state before any button handler can run.
/// </summary>
public class LicenseActivation : MonoBehaviour
{
    /// <summary>
    /// Set by StartProcess and polled by Start until HasExited is true. It is null until
    /// StartProcess runs, and each call replaces the previous process object.
    /// </summary>
    public Process SerialMakerProcess;

    [InspectorLabel("마더보드키 생성")]
    public bool RunSerialMaker = true;
    /// <summary>
    /// Static, so the value outlives this component. It is filled from HardwareID.txt after the
    /// tool exits, or reset to empty when the tool is not found, and GetHardwareId returns it.
    /// </summary>
    public static string HardwareId = "";
    public GameObject LicensePanel;
    public Text StatusText;
    public GameObject RegistrationPanel;
    [Header(">인증키")]
    public InputField LicenseKeyInput;
    public InputField SerialInputField;
    public Text ResultText;
    /// <summary>
    /// Day count from the last Verify call. Every caller treats null, values below 1 and positive
    /// values as three separate cases.
    /// </summary>
    private int? _days;
    public string keys;


    void Awake()
    {
        // Runs before Start, so the panel reads not valid and registration stays hidden until the
        // coroutine's verification decides otherwise.
        ShowNotValid();
    }

    public static string GetHardwareId()
    {
        return HardwareId;
    }

    public void ShowNotValid()
    {
        StatusText.text = "License - NOT VALID!";
        if (RegistrationPanel)
        {
            RegistrationPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Written as a coroutine so it can wait for the external process across frames without
    /// freezing the game.
    /// </summary>
    IEnumerator Start()
    {
        // 마지막 사용한 키값 메모리 푸시

        if (LicenseStorage.Exist("..\\data\\license.dat"))
        {
            // The current keys value is passed as the default, so it is kept when the file has no
            // "key" entry.
            keys = LicenseStorage.Load<string>("key", "..\\data\\license.dat", keys);
            Debug.Log("<color=yellow> find license data key :" + keys + "</color>");
            // The key must be pushed into the validator before Verify runs below, or the saved
            // serial would not take part in the check.
            LicenseValidator.SerialNumberKey = keys;
        }
        else
        {
            Debug.Log("<color=yellow> no license data </color>");
        }

        if (RunSerialMaker)
        {
            if (LicenseStorage.Exist("..\\serial maker.exe"))
            {
                Debug.Log(">>>>serial maker exist................");

                // The tool is launched from the parent of the data folder, and that folder is also
                // its working directory.
                var cwd = Application.dataPath + @"\..\";
                var fileName = cwd + "serial maker";
                StartProcess(fileName, cwd, "");

                if (SerialMakerProcess != null)
                {

                    // 프로세스 종료까지 기다림
                    while (SerialMakerProcess.HasExited == false)
                    {
                        // Polls every 10 ms of scaled game time. A tool that never exits keeps
                        // this coroutine waiting at this point.
                        yield return new WaitForSeconds(0.01f);
                    }
                    Debug.Log(">>>>serial maker exited................");
                }

                yield return new WaitForSeconds(.5f);

                // 파일을 기다림
                HardwareId = LicenseStorage.ReadAllText("..\\HardwareID.txt");
                Debug.Log(">>>>save hardware id:" + HardwareId);
            }
            else
            {
                Debug.Log(">>>>serial maker no ............");
                // Clears any ID left over from an earlier run in this session, because the static
                // field is not reset with the component.
                HardwareId = "";
            }
        }

        yield return new WaitForSeconds(0.3f);

        // The ID is read from LicenseValidator, not from the HardwareId field set above. An empty
        // string counts as a generation failure, so the input shows an error label instead.
        var hid = LicenseValidator.HardwareID;
        LicenseKeyInput.text = hid;
        if (hid == "")
        {
            CMSManager.Instance.SubTitle("license key error.! ask for company!! ", false);
            LicenseKeyInput.text = "키 생성 에러";
        }
        _days = null;
        bool verified = LicenseValidator.Verify(out _days);
        if (verified)
        {
            CMSManager.Instance.SubTitle("License is cerified!", false);
            // Null means no expiry, so the panel is hidden at once. Below 1 (zero or negative)
            // keeps the not-valid text and the panel. Otherwise, for example, 5 shows "License -
            // Valid(expired after 5 days)" and DelayHide hides the panel 10 seconds later.
            if (_days == null)
            {
                LicensePanel.SetActive(false);
                Debug.Log(">>>> license okay ............");
            }
            else if (_days < 1)
            {               
                StatusText.text = "License - NOT VALID!";
            }
            else
            {
                StatusText.text = "License - Valid" + (_days != null ? "(expired after " + _days + " days)" : "");
                Invoke("DelayHide", 10.0f);
            }
        }
        else
        {
            CMSManager.Instance.SubTitle("License registration required!", true);
            // Cancelling first means a second run of Start leaves only one pending shutdown.
            // OnReistSerial cancels this hour-long timer when a valid serial is entered.
            CancelInvoke("CountShutDown");
            Invoke("CountShutDown", 3600f);
        }
    }

    /// <summary>
    /// Joins the MAC addresses of every Ethernet adapter that reports a non-empty address. They are
    /// sorted first, so enumeration order does not change the result: adapters reporting B then A
    /// give "AB". Returns an empty string when no adapter qualifies.
    /// </summary>
    public static string GetPhysicalAddressSum()
    {
        var info = "";
        List<string> arrMac = new List<string>();
        NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
        string macAddr = "";
        UnityEngine.Debug.Log("lan card count :" + adapters.Length);
        int idx = 0;
        foreach (NetworkInterface adapter in adapters)
        {
            UnityEngine.Debug.Log("[list]lan no:" + idx++ + " desc:" + adapter.Description + " type :" + adapter.NetworkInterfaceType + " operation:" + adapter.OperationalStatus + " type:" + adapter.NetworkInterfaceType + " address:" + macAddr);
            macAddr = "";
            if (adapter.Description == "en0") // for mac address
            {
                macAddr = adapter.GetPhysicalAddress().ToString();
                if (macAddr != "" && adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet) //콘솔에 보면 Ethernet Queue 라는 가상 유선랜이 있기때문에 그걸 빼기 위해서.
                {
                    // 카드가 많을 경우에는 다 넣어놔야 한다.
                    arrMac.Add(macAddr);
                    UnityEngine.Debug.Log(" find physicalAddress:" + macAddr);
                    UnityEngine.Debug.Log("[**] lan no:" + idx++ + " desc:" + adapter.Description + " type :" + adapter.NetworkInterfaceType + " operation:" + adapter.OperationalStatus + " type:" + adapter.NetworkInterfaceType + " address:" + macAddr);
                }
            }
            else
            {
                macAddr = adapter.GetPhysicalAddress().ToString();
                if (macAddr != "" && adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    arrMac.Add(macAddr);
                    UnityEngine.Debug.Log(" find physicalAddress:" + macAddr);
                    UnityEngine.Debug.Log("[**] lan no:" + idx++ + " desc:" + adapter.Description + " type :" + adapter.NetworkInterfaceType + " operation:" + adapter.OperationalStatus + " type:" + adapter.NetworkInterfaceType + " address:" + macAddr);
                }
            }
        }

        // The default string sort makes the joined result stable across runs on the same machine.
        arrMac.Sort();
        for (int i = 0; i < arrMac.Count; i++)
        {
            info += arrMac[i];
        }

        UnityEngine.Debug.Log("===> find sum physicalAddress:" + info);

        return info;
    }

    /// <summary>
    /// Builds a multiline report of device, graphics, screen and input capabilities, with one
    /// indented line per supported resolution. The header uses Unity rich-text color markup.
    /// </summary>
    public static string GetSystemInfo()
    {
        var retVal = "<color=red>SYSTEM INFO</color>";
        retVal += "\n[type]" + SystemInfo.deviceType;
        retVal += "\n[os version]" + SystemInfo.operatingSystem;
        retVal += "\n[system memory size]" + SystemInfo.systemMemorySize;
        retVal += "\n[graphic device name]" + SystemInfo.graphicsDeviceName + " (version " + SystemInfo.graphicsDeviceVersion + ")";
        retVal += "\n[graphic memory size]" + SystemInfo.graphicsMemorySize;
        retVal += "\n[graphic max texSize]" + SystemInfo.maxTextureSize;
        retVal += "\n[graphic shader level]" + SystemInfo.graphicsShaderLevel;
        retVal += "\n[support compute shader]" + SystemInfo.supportsComputeShaders;
        retVal += "\n[support gyro]" + SystemInfo.supportsGyroscope;
        retVal += "\n[support accelero]" + SystemInfo.supportsAccelerometer;
        retVal += "\n[processor count]" + SystemInfo.processorCount;
        retVal += "\n[processor type]" + SystemInfo.processorType;
        retVal += "\n[support 3d texture]" + SystemInfo.supports3DTextures;
        retVal += "\n[support shadow]" + SystemInfo.supportsShadows;
        retVal += "\n[platform] " + Application.platform;
        retVal += "\n[screen size] " + Screen.width + " x " + Screen.height;
        var listRes = Screen.resolutions;
        retVal += "\n[supported resolutions] x" + listRes.Length;
        for (int i = 0; i < listRes.Length; i++)
        {
            retVal += "\n  L " + listRes[i].width + "x" + listRes[i].height + " hz " + listRes[i].refreshRate;
        }
        retVal += "\n[screen pixel density dpi] " + Screen.dpi.ToString();
        retVal += "\n[input:touch support] " + Input.touchSupported.ToString();
        retVal += "\n[input:multi touch enabled] " + Input.multiTouchEnabled.ToString();
        return retVal;
    }

    /// <summary>
    /// Creates and starts the process, then returns at once; the caller polls HasExited.
    /// UseShellExecute must be false for the redirect flags to be accepted.
    /// </summary>
    public void StartProcess(string fileName, string workingdir, string argments)
    {
        SerialMakerProcess = new Process();
        SerialMakerProcess.StartInfo.FileName = fileName;
        SerialMakerProcess.StartInfo.WorkingDirectory = workingdir;
        SerialMakerProcess.StartInfo.Arguments = argments;
        SerialMakerProcess.StartInfo.UseShellExecute = false;

        SerialMakerProcess.StartInfo.RedirectStandardInput = false;
        SerialMakerProcess.StartInfo.RedirectStandardOutput = false;
        SerialMakerProcess.StartInfo.RedirectStandardError = true;
        SerialMakerProcess.StartInfo.CreateNoWindow = false;
        SerialMakerProcess.OutputDataReceived += new DataReceivedEventHandler(DataReceived);
        SerialMakerProcess.ErrorDataReceived += new DataReceivedEventHandler(ErrorReceived);
        SerialMakerProcess.Start();

        Debug.Log("<color=green> [playmgr] process start fileName:" + fileName + " </color>");
    }

    /// <summary>
    /// Process events arrive on a worker thread, not Unity's main thread, so these handlers only
    /// log.
    /// </summary>
    void DataReceived(object sendingProcess, DataReceivedEventArgs outLine)
    {
        Debug.LogError("process DataReceived:" + outLine.Data);
    }

    void ErrorReceived(object sendingProcess, DataReceivedEventArgs outLine)
    {
        Debug.LogError("process error:" + outLine.Data);
    }
    /// <summary>
    /// Runs one hour after a failed check. It shows the dialog only if it is not already visible,
    /// then quits ten seconds later whatever the user does.
    /// </summary>
    private void CountShutDown()
    {
        UIMessageManager.Instance.Prepare();
        if (UIMessageManager.Instance.bShowDialog == false)
        {
            UIMessageManager.Instance.ShowDialog();
        }
        Invoke("OnQuitDealy", 10);
    }
    private void OnQuitDealy()
    {
        Application.Quit();
    }
    /// <summary>
    /// Scheduled 10 seconds after a verification that has remaining days.
    /// </summary>
    private void DelayHide()
    {
        LicensePanel.SetActive(false);
    }
    public void OnRegistLicense()
    {
        if (RegistrationPanel)
        {
            RegistrationPanel.SetActive(true);
        }
    }
    /// <summary>
    /// Verifies again on close. On failure nothing changes, so the panel stays up and any pending
    /// shutdown still runs.
    /// </summary>
    public void OnCloseLicenseWindow()
    {
        if (LicenseValidator.Verify(out _days))
        {
            if (_days == null)
            {
                LicensePanel.SetActive(false);
            }
            else if (_days < 1)
            {
                StatusText.text = "License - NOT VALID!";
            }
            else
            {
                StatusText.text = "License - Valid" + (_days != null ? "(expired after " + _days + " days)" : "");
                Invoke("DelayHide", 10.0f);
            }
        }
    }
    /// <summary>
    /// Only a non-empty serial that differs from the current key is tried. Entering the same key
    /// again does nothing, and ResultText is not updated.
    /// </summary>
    public void OnReistSerial()
    {
        if (SerialInputField.text.Length > 0)
        {
            var txt = SerialInputField.text;
            if (txt != LicenseValidator.SerialNumberKey)
            {
                // The key is set before Verify because Verify reads it, and it stays set even when
                // verification fails.
                LicenseValidator.SerialNumberKey = txt;
                if (LicenseValidator.Verify(out _days))
                {
                    // Saved only after verification succeeds, so a rejected serial is never
                    // written to the file.
                    LicenseStorage.Save<string>("key", txt, "..\\data\\license.dat");
                    CancelInvoke("CountShutDown");// close close timer

                    if (_days == null)
                    {
                        ResultText.text = "License - VALID!";
                    }
                    else if (_days < 1)
                    {
                        ResultText.text = "License - NOT VALID!";
                    }
                    else
                    {
                        ResultText.text = "License - Valid" + (_days != null ? "(expired after " + _days + " days)" : "");
                    }
                }
                else
                {
                    ResultText.text = "License - NOT VALID!";
                }
            }
        }
    }

}
