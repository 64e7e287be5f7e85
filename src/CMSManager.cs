using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The operator's four outputs: dialog, status line, subtitle and log. Each shows the text as passed
/// (also "") and logs it; isAlert marks what needs the operator's attention (warning, red text).
/// </summary>
public class CMSManager : MonoBehaviour
{
    public static CMSManager Instance;
    public GameObject dialogPanel;
    public Text dialogText;
    public Text statusText;
    public Text subtitleText;
    public Text logText;

    void Awake()
    {
        Instance = this;
    }

    public void DialogShow(string msg, bool isAlert)
    {
        if (dialogPanel) dialogPanel.SetActive(true);
        Show(dialogText, "dialog", msg, isAlert);
    }

    public void UpdateSiteProcessTxt(string msg, bool isAlert)
    {
        Show(statusText, "status", msg, isAlert);
    }

    public void SubTitle(string msg, bool isAlert)
    {
        Show(subtitleText, "subtitle", msg, isAlert);
    }

    public void OnPrintlog(string msg, bool isAlert)
    {
        Show(logText, "log", msg, isAlert);
    }

    void Show(Text target, string kind, string msg, bool isAlert)
    {
        if (target)
        {
            target.text = msg;
            target.color = isAlert ? Color.red : Color.white;
        }
        if (isAlert) Debug.LogWarning(">" + kind + ": " + msg);
        else Debug.Log(">" + kind + ": " + msg);
    }
}
