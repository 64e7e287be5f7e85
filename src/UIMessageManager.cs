using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The closing notice shown an hour after an unlicensed start, before the program quits.
/// </summary>
public class UIMessageManager : MonoBehaviour
{
    public static UIMessageManager Instance;
    public GameObject dialogPanel;
    public Text messageText;
    public bool bShowDialog;

    void Awake()
    {
        Instance = this;
    }

    public void Prepare()
    {
        if (messageText) messageText.text = "License registration required. The program closes in 10 seconds.";
    }

    public void ShowDialog()
    {
        if (dialogPanel) dialogPanel.SetActive(true);
        bShowDialog = true;
    }
}
