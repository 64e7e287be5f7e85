/*
 * Shows an immediate-mode license dialog on a hidden shared GameObject. ShowDialog adds a new
 * component, verifies the current key, and opens the window unless the key verifies and the caller
 * asked for that check. Each frame, Update refreshes LicenseValidator's time and handles Escape,
 * and OnGUI draws the hardware ID, an email request button and a serial text area that verifies
 * again whenever its text changes. The static IsLocked flag, set for an invalid or expired key,
 * blocks Close and DismissDialog. OnDestroy quits the application when the dialog ends unverified
 * with quitOnClose set.
 */
using System;
using UnityEngine;

public class SerialNumber_Dialog : MonoBehaviour
{
	/// <summary>
	/// Reference time for the 12-hour quit check in CheckTimeAndInput, taken in UTC when the
	/// component is created.
	/// </summary>
	private DateTime m_Timer = DateTime.UtcNow;
    // skip c key for start
    public static bool IsLocked = false;

    public delegate void ResultHandler(bool verified);
    public delegate void RequestHandler(string hardwareID,string mail);
    /// <summary>
    /// Added to the host object so that quitting the application destroys it, which in turn
    /// destroys the dialog components and runs their OnDestroy.
    /// </summary>
    public class SerialNumber_Dialog_Cleanup : MonoBehaviour
    {
        private void OnApplicationQuit()
        {
            Destroy(gameObject);
        }
        private void OnLevelLoaded()
        {
            Destroy(gameObject);
        }

    }
    /// <summary>
    /// One hidden host shared by all dialogs. Each ShowDialog call adds another dialog component to
    /// it rather than replacing the earlier one.
    /// </summary>
    private static GameObject instance;
    private bool m_isOpened;

    /// <summary>
    /// When true, destroying the dialog while unverified quits the application.
    /// </summary>
    private bool quitOnClose = true;

    private string sendMailAddr;
    private string subject;
    public ResultHandler ResultCallback;
    public RequestHandler RequestCallback;
    /// <summary>
    /// ShowDialog always sets this to false, so Close and DismissDialog only hide the window.
    /// </summary>
    private bool destroyOnHide = false;
    private bool verified = false;
    /// <summary>
    /// Shared by all instances and loaded from Resources only the first time Initialize finds it
    /// null.
    /// </summary>
    public static GUISkin DialogSkin;
    private bool center = true;
    public Rect WindowRect = new Rect(0f, 0f, 550f, 470f);
    /// <summary>
    /// Same meaning as the day count in LicenseActivation: null means no expiry and below 1 means
    /// expired.
    /// </summary>
    private int? expireDay;
    private GUIStyle fadeSty;
    private GUIStyle dialogSty;
    private GUIStyle errorSty;
    private GUIStyle goodSty;
    private string email = "";

    /// <summary>
    /// Verifies once on open. A valid key with checkLicense true leaves the window closed and calls
    /// onVerify(true) at once. With checkLicense false the window opens even when the key is valid.
    /// </summary>
    public static void ShowDialog(string subject,string mailAddress, bool quit = true, bool checkLicense = true, ResultHandler onVerify = null, RequestHandler onSendMail = null)
    {


        if (instance == null)
        {
            instance = new GameObject("Message dialog");
            instance.AddComponent<SerialNumber_Dialog_Cleanup>();
            instance.hideFlags = HideFlags.HideInHierarchy;
        }
        var dlg = instance.AddComponent<SerialNumber_Dialog>();
        int? days;
        var verfy = LicenseValidator.Verify(out days);
        dlg.verified = verfy;
        dlg.expireDay = days;
        dlg.ResultCallback = onVerify;
        dlg.RequestCallback = onSendMail;
        dlg.destroyOnHide = false;
        dlg.IsOpened = true;
        dlg.quitOnClose = quit;
        dlg.subject = subject;
        dlg.sendMailAddr = mailAddress;
        if ((verfy) && (checkLicense == true))
        {
            dlg.IsOpened = false;
            if (onVerify != null)
                onVerify(verfy);
        }
    }

    private bool IsOpened
    {
        get
        {
            return m_isOpened;
        }
        set
        {
            m_isOpened = value;
        }
    }

    private void Start()
    {
        Initialize();
    }

    private void Update()
    {
        CheckTimeAndInput();
    }

    private void OnGUI()
    {
        RenderDialog();
    }

    public void Initialize()
    {
        // Builds fresh style textures each call, while the skin is loaded only once.
        InitStyles();
        if (DialogSkin == null)
            DialogSkin = Resources.Load<GUISkin>("LicenseDialogSkin");
    }


    public void CheckTimeAndInput()
    {
        // Called every frame, before the clock and key checks.
        LicenseValidator.UpdateTime();
        if ((DateTime.UtcNow - m_Timer).TotalHours > 12)
        {
            Application.Quit();
        }
        if ((DateTime.UtcNow - m_Timer).TotalMinutes < 1)
            m_Timer = DateTime.UtcNow;
        // Escape goes through Close, so it does nothing while IsLocked is set.
        if (IsOpened)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Close();
            }
        }
    }

    /// <summary>
    /// Draws nothing while closed. It draws a full-screen tinted backdrop, then the window centered
    /// at 30% of screen height: on 1920x1080 the center is (960, 324), so the top edge is 324 - 235
    /// = 89. The previous skin is restored afterwards.
    /// </summary>
    public void RenderDialog()
    {
        if (!IsOpened)
            return;

        var prevSkin = GUI.skin;
        if (DialogSkin != null)
            GUI.skin = DialogSkin;
        GUILayout.BeginArea(new Rect(0f, 0f, Screen.width, Screen.height), fadeSty);
        if (center)
            WindowRect.center = new Vector2(Screen.width * 0.5f, Screen.height * 0.3f);
        // Keeps the top edge at least 10 pixels from the top of the screen on short screens.
        if (WindowRect.y < 10)
            WindowRect.y = 10;

        GUI.Window(0, WindowRect, DrawDialogUI, subject);
        GUILayout.EndArea();
        GUI.skin = prevSkin;
    }

    /// <summary>
    /// A dialog destroyed while still open reports its result here, since Close was never called.
    /// </summary>
    void OnDestroy()
    {
        if (!verified && quitOnClose)
            Application.Quit();
        if (IsOpened && ResultCallback != null)
            ResultCallback(verified);
    }

    public void Open()
    {
        IsOpened = true;
    }
    /// <summary>
    /// Reports the result only if the window was open, so calling it twice fires the callback once.
    /// </summary>
    public void Close()
	{
        if(IsLocked == true)
        {
            return;
        }
        if (IsOpened && ResultCallback != null)
            ResultCallback(verified);
        IsOpened = false;
        if (destroyOnHide)
            Destroy(this);
    }

    public void DismissDialog()
    {
        if (IsLocked == true)
        {
            return;
        }
        if (IsOpened && ResultCallback != null)
            ResultCallback(verified);
        IsOpened = false;
        if (destroyOnHide)
            Destroy(this);
    }

    /// <summary>
    /// Each 1x1 texture works as a solid, semi-transparent background color for its style.
    /// </summary>
    private void InitStyles()
    {
        dialogSty = new GUIStyle();
        var tex = new Texture2D(1, 1);
        tex.SetPixel(0, 0, new Color(0, 0, 0, 0.3f));
        tex.Apply();
        dialogSty.normal.background = tex;

        fadeSty = new GUIStyle();
        tex = new Texture2D(1, 1);
        tex.SetPixel(0, 0, new Color(0.7f, 0.8f, 0.9f, 0.8f));
        tex.Apply();
        fadeSty.normal.background = tex;

        errorSty = new GUIStyle();
        tex = new Texture2D(1, 1);
        tex.SetPixel(0, 0, new Color(1, 0, 0, 0.3f));
        tex.Apply();
        errorSty.normal.background = tex;

        goodSty = new GUIStyle();
        tex = new Texture2D(1, 1);
        tex.SetPixel(0, 0, new Color(0, 1, 0, 0.3f));
        tex.Apply();
        goodSty.normal.background = tex;
    }



    private void DrawDialogUI(int id)
    {
        GUILayout.BeginVertical();
        string strScreenTime;
        var dtscreen = DateTime.Now;
        strScreenTime = "현재 날짜 (Current date): " + dtscreen.ToString("yyyy.MM.dd");
        GUILayout.Label(strScreenTime);
        GUILayout.Label("장비고유ID (HardwareID)");
        // Shown in a text field so the ID can be selected and copied. Edits are discarded because
        // the returned text is ignored.
        GUILayout.TextField(LicenseValidator.HardwareID);
        GUILayout.Label("라이센스 등록 이메일 (eMail) ");
        email = GUILayout.TextField(email);

        GUILayout.Space(10);
        if (GUILayout.Button("메일로 라이센스 요청하기 (Send license email request)"))
        {
            GUI.FocusControl("");

            // With no callback, builds a mailto link holding the product name, hardware ID, email
            // and local time; %0A encodes line breaks in the body.
            if (RequestCallback == null)
            {
                Application.OpenURL("mailto:" + sendMailAddr +
                    "?subject=Serial number request for " + Application.productName +
                    "&body=ProductName=" + Application.productName +
                    "%0AHardwareID=" + LicenseValidator.HardwareID +
                    "%0AClient eMail=" + email +
                    "%0ADateTime=" + System.DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss (K)") + "%0A");
            }
            else
                RequestCallback(LicenseValidator.HardwareID, email);
        }
        
        {
            GUILayout.Space(50);
            GUILayout.Label("메일로 회신 받은 라이센스키를 복사해 붙여주세요(Enter serial number key):");
            GUILayout.Space(2);
        }
        // Verify runs only when the text changes, not on every GUI pass.
        var serialNumber = GUILayout.TextArea(LicenseValidator.SerialNumberKey);
        if (serialNumber != LicenseValidator.SerialNumberKey)
        {
            LicenseValidator.SerialNumberKey = serialNumber;
            verified = LicenseValidator.Verify(out expireDay);
        }
        GUILayout.Space(10);

        GUILayout.BeginVertical(verified ? goodSty : errorSty, GUILayout.Width(WindowRect.width));
        {
            GUILayout.Space(6);
            var prevColor = GUI.backgroundColor;
            if (expireDay != null)
            {
                Debug.Log("<color=yellow> license expired status  : " + verified + (" expireday :" + expireDay) + "  </color>");
            }
            else
            {
                Debug.Log("<color=yellow> license status : " + verified + "  </color>");
            }


            if (verified)
            {
                GUILayout.Label("License - Valid" + (expireDay != null ? (" (expired after " + expireDay + " days)") : ""));
                if (expireDay == null)
                {
                    // A valid key with no expiry closes the dialog by itself while it is being
                    // drawn.
                    Close();
                }
                else if(expireDay <1  )
                {
                    // A key that verifies but has zero or fewer days left locks the dialog so it
                    // cannot be closed.
                    IsLocked = true;
                }
            }
            else
            {
                IsLocked = true;
                GUILayout.Label("License - NOT VALID!" + (expireDay != null ? " (expired by time)" : ""));
            }

            GUI.backgroundColor = prevColor;

        }
        GUILayout.EndVertical();

        GUILayout.Space(10);
        GUILayout.BeginHorizontal();
        {
            GUILayout.Label("", GUILayout.Width(WindowRect.width  - 250));
            bool prevEnabled = GUI.enabled;
            // OK is clickable only after verification succeeds.
            GUI.enabled = verified;
            if (GUILayout.Button("OK", GUILayout.Width(100)))
            {
                DismissDialog();
            }
            GUI.enabled = prevEnabled;
            // Close is always enabled but still has no effect while IsLocked is set.
            if (GUILayout.Button("Close", GUILayout.Width(100)))
            {
                Close();
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.Space(30);
        GUILayout.Box("메일을 보낼수 없는 경우에는 장비고유ID를 적어  \n ( admin@daltafen.co.kr) 로 보내주세요");
        GUILayout.EndVertical();
    }
}
