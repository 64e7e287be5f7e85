/*
 * Builds a schedule card in code under the operation panel, keeps it in step with the DataManager
 * singleton and writes user input back to it. Setup finds the UIOperationControl and hides the
 * named old children. It builds the card only when none exists, wires the click and end-edit
 * listeners, then refreshes one frame later. After that, Update redraws the card every half second
 * from DataManager, while chip, toggle and time handlers write to DataManager and refresh at once.
 * The 7-element arrays are indexed 0 to 6, and index 0 maps to bMon through bSun at index 6.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// [요일] 카드 UI.
///   · Toggle_PerDay : 요일별 개별 시간   → DataManager.IsUsingByDay
///   · Toggle_Sched  : 스케줄 운영        → bSendScheduleMode (on↔off)
///   · 요일 칩        : 그 요일 스케줄 사용 여부
///   · 공통/요일 시간  : 7요일 × 시작·종료 (hh:mm hour/minute 필드)
/// 값 = DataManager 의 x1~x7 / 공통 필드.
/// </summary>
[DisallowMultipleComponent]
public class PerDayScheduleUI : MonoBehaviour
{
    /// <summary>
    /// Optional link; when left empty, Setup fills it from UIOperationControl.Instance or from a
    /// scene search, and every handler still works if both fail.
    /// </summary>
    [Header("연결(비우면 자동)")]
    public UIOperationControl operationControl;
    /// <summary>
    /// Parent for the card and the container whose direct children HideLegacy scans; when null,
    /// this object's own transform is used for both.
    /// </summary>
    public RectTransform parentRect;
    static readonly Color PanelBg = new Color(0.106f, 0.125f, 0.157f, 0.99f);
    static readonly Color PanelBgDim = new Color(0.07f, 0.086f, 0.11f, 1f);
    static readonly Color Accent = new Color(0.184f, 0.816f, 0.541f, 1f);
    static readonly Color AccentHot = new Color(0.27451f, 0.827451f, 0.815686f, 1f);
    static readonly Color AccentDim = new Color(0.388235f, 0.388235f, 0.388235f, 1f);
    static readonly Color Off = new Color(0.227f, 0.255f, 0.314f, 1f);
    static readonly Color Ink = new Color(0.902f, 0.918f, 0.937f, 1f);
    static readonly Color Mute = new Color(0.451f, 0.482f, 0.529f, 1f);
    static readonly Color FieldBg = new Color(0.047f, 0.063f, 0.082f, 1f);
    static readonly Color FieldOn = new Color(0.16f, 0.62f, 0.44f, 1f);
    static readonly Color FieldOff = new Color(0.2f, 0.22f, 0.26f, 1f);
    static readonly Color Border = new Color(0.2f, 0.23f, 0.28f, 1f);
    /// <summary>
    /// Labels for chips and table rows, in the same Monday-first order that GetDayEnabled and
    /// SetDayEnabled use.
    /// </summary>
    static readonly string[] DayName = { "월", "화", "수", "목", "금", "토", "일" };
    [Header("배치(에디터 생성 시 초기값)")]
    public Vector2 cardPosition = new Vector2(-147f, 84.6f);
    public Vector2 cardSize = new Vector2(470f, 330f);
    public float cardScale = 1.2f;

    [Header("런타임에 숨길 기존 UI(operation content 자식명)")]
    public string[] hiddenLegacyNames = { "panel date", "panel_time", "Switch schedule on/off", "ButtonReset" };
    [System.Serializable] public class TimeField { public InputField hour, min; }

    [Header("생성된 오브젝트 참조(자동)")]
    public RectTransform cardRoot;
    /// <summary>
    /// Each toggle is a Button whose track Image and knob Image are restyled by SetToggle; the
    /// Button holds no on/off state of its own.
    /// </summary>
    public Button perDayToggleButton; public Image perDayToggleKnob, perDayToggleBackground;          // Toggle_PerDay
    public Button schedToggleButton; public Image schedToggleKnob, schedToggleBackground;             // Toggle_Sched
    public Outline commonPanelBorder, tablePanelBorder;
    public Text commonHeaderText, tableHeaderText;
    public Button[] chipButtons = new Button[7]; public Image[] chipImages = new Image[7]; public Text[] chipLabels = new Text[7];
    public TimeField commonStartField = new TimeField(), commonEndField = new TimeField(); // 공통 시작/종료 (hour/minute)
    public Button[] useToggleButtons = new Button[7];                                    // 요일 행 체크박스
    public Image[] useToggleBackgrounds = new Image[7], useToggleKnobs = new Image[7];
    public Text[] rowDayLabels = new Text[7];
    public TimeField[] rowStartFields = new TimeField[7];                               // 요일 시작/종료 (hour/minute)
    public TimeField[] rowEndFields = new TimeField[7];
    /// <summary>
    /// font and box are looked up only just before Build, so a card reused from the scene never
    /// loads them; refreshTimer collects unscaled seconds for Tick.
    /// </summary>
    Font font; Sprite box; float refreshTimer;

    void Start()
    {
        // System-Day-Setting-UI 확장: OPERATION 탭의 기존 day 설정 칸/버튼을 가리고, 그 자리에 같은 카드를 연다.
        Setup();
    }

    public void Setup()
    {
        // Falls back from the singleton to a scene search; if both return null, the toggle
        // handlers take their no-control paths.
        if (operationControl == null) operationControl = UIOperationControl.Instance;
        if (operationControl == null) operationControl = Object.FindObjectOfType<UIOperationControl>();
        HideLegacy();
        // An existing cardRoot, for example one made by the editor menu, is reused and only
        // rewired, so its layout values are not reapplied.
        if (cardRoot == null) { font = FindFont(); box = FindSlicedSprite(); Build(); }
        WireListeners();
        // The first Refresh is deferred until the next frame instead of running inside Setup.
        StartCoroutine(SyncNext());
    }

    IEnumerator SyncNext()
    {
        yield return null;
        Refresh();
    }

    void Update()
    {
        Tick();
    }

    public void Tick()
    {
        // Unscaled time keeps the redraw running even when Time.timeScale is 0.
        refreshTimer += Time.unscaledDeltaTime;
        // The timer resets to 0 rather than subtracting 0.5, so leftover time is dropped and
        // redraws land at roughly half-second steps.
        if (refreshTimer >= 0.5f) { refreshTimer = 0; if (cardRoot != null) Refresh(); }   // 표시 갱신
    }

    // ===== 오브젝트 생성(에디터 버튼 / 런타임 1회) =====
    [ContextMenu("Build Card (Editor)")]
    public void BuildCard()
    {
        // Refuses to build a second card over an existing one; Clear Card must run first.
        if (cardRoot != null) { Debug.LogWarning("[PerDayScheduleUI] 이미 카드가 생성됨. 다시 만들려면 Clear 후 실행."); return; }
        font = FindFont(); box = FindSlicedSprite();
        Build();
    }

    [ContextMenu("Clear Card (Editor)")]
    public void ClearCard()
    {
        // DestroyImmediate is used because this runs from an editor context menu, where deferred
        // Destroy is not available outside play mode.
        if (cardRoot != null) DestroyImmediate(cardRoot.gameObject);
        cardRoot = null;
    }

    Font FindFont()
    {
        // 날짜 패널 숫자와 같은 폰트 → 다른 UI와 톤 맞춤.
        var src = GameObject.Find("Canvas cms ui_1080_800/PanelMan/PanelMainMenus/1. operation content/panel date/groupdate/Switch date1 월/Text");
        // Each fallback is used only when the earlier source lacks a font, and the built-in Arial
        // font is the last resort.
        if (src) { var t = src.GetComponent<Text>(); if (t && t.font) return t.font; }
        var any = Object.FindObjectOfType<Text>(); if (any && any.font) return any.font;
        return Resources.GetBuiltinResource<Font>("Arial.ttf");
    }

    Sprite FindSlicedSprite()
    {
        // FindObjectsOfTypeAll also returns inactive and asset-side Images, and the first sliced
        // sprite found wins; with none found, box stays null and every Image is drawn without a
        // sprite.
        foreach (var im in Resources.FindObjectsOfTypeAll<Image>())
            if (im.sprite != null && im.type == Image.Type.Sliced) return im.sprite;     // 장식 패널(둥근 프레임) 조각 스프라이트
        return null;
    }

    void HideLegacy()
    {
        var root = parentRect ? parentRect : transform;
        for (int i = 0; i < root.childCount; i++)
        {
            var t = root.GetChild(i);
            // Old objects are deactivated, not destroyed, so clearing the card and reactivating
            // them brings back the previous layout.
            if (System.Array.IndexOf(hiddenLegacyNames, t.name) >= 0) t.gameObject.SetActive(false);
        }
    }

    // ===== 모델 접근 (DataManager 의 x1~x7 / 공통) =====
    void SetDayEnabled(int day, bool enabled) { var d = DataManager.Instance; switch (day) { case 0: d.bMon = enabled; break; case 1: d.bTue = enabled; break; case 2: d.bWen = enabled; break; case 3: d.bThr = enabled; break; case 4: d.bFri = enabled; break; case 5: d.bSat = enabled; break; case 6: d.bSun = enabled; break; } }
    /// <summary>
    /// Any index outside 0 to 6 reads as disabled; SetDayEnabled simply ignores such an index.
    /// </summary>
    bool GetDayEnabled(int day) { var d = DataManager.Instance; switch (day) { case 0: return d.bMon; case 1: return d.bTue; case 2: return d.bWen; case 3: return d.bThr; case 4: return d.bFri; case 5: return d.bSat; case 6: return d.bSun; } return false; }
    /// <summary>
    /// Used as the guard that blocks turning the schedule on while no weekday is enabled.
    /// </summary>
    bool AnyDayEnabled() { for (int i = 0; i < 7; i++) if (GetDayEnabled(i)) return true; return false; }

    // ===== 입력 =====
    void OnChipClicked(int day)               // 요일 칩 = 그 요일 스케줄 사용 여부
    {
        // Flips only the weekday flag; the chip and the row checkbox are both wired here, so both
        // act on the same flag.
        SetDayEnabled(day, !GetDayEnabled(day));
        // DataManager's per-day data is updated only while per-day mode is on; in common mode,
        // only the flag changes.
        if (DataManager.Instance.IsUsingByDay) DataManager.Instance.ChangeDayScheduleData();
        Refresh();
    }

    void OnTogglePerDay()                     // 요일별 개별 시간 ON/OFF = Toggle_PerDay
    {
        // The new state is the negation of DataManager's flag, not of the toggle visuals, so a
        // stale display cannot invert the result.
        bool perDay = !DataManager.Instance.IsUsingByDay;
        // With a control present, the change goes through SetPerDayEditMode; without one, the flag
        // is written directly and the per-day data updated here.
        if (operationControl != null) operationControl.SetPerDayEditMode(perDay);                                // UIOperationControl 훅이 같이 갱신
        else { DataManager.Instance.IsUsingByDay = perDay; DataManager.Instance.ChangeDayScheduleData(); }
        Refresh();
    }

    void OnToggleSchedRun()                   // 스케줄 운영 ON/OFF = Toggle_Sched (on↔off)
    {
        bool run = !DataManager.Instance.bSendScheduleMode;
        // Turning the schedule on with no weekday enabled is refused: a dialog is shown, and
        // Refresh puts the toggle back in its off position.
        if (run && !AnyDayEnabled()) { if (CMSManager.Instance != null) CMSManager.Instance.DialogShow("", true); Refresh(); return; }   // 켜진 요일 없음
        // Both flags are set before StartScheduleMode or EndScheduleMode runs, so those calls
        // already see the new state.
        if (operationControl != null) operationControl.isScheduleModeOn = run;
        DataManager.Instance.bSendScheduleMode = run;
        if (operationControl != null) { if (run) operationControl.StartScheduleMode(); else operationControl.EndScheduleMode(); }
        Refresh();
    }

    void CommitCommon(bool isStart)           // 공통 시작/종료
    {
        // hour/minute 실시간 마스킹: 필드에는 다듬은 값만 들어있으므로 그대로 읽는다(안전 클램프).
        var tf = isStart ? commonStartField : commonEndField;
        // Both halves are read again on every commit, so editing only the hour keeps the current
        // minute; for example, hour "7" with minute "30" stores 7 and 30, and Refresh then shows
        // "07".
        int h = ClampH(tf.hour), m = ClampM(tf.min);
        var d = DataManager.Instance;
        // The time is written both to DataManager and to the control's own start or end fields,
        // keeping the two copies equal.
        if (isStart) { d.startHour = h; d.startMin = m; if (operationControl) { operationControl.startHour = h; operationControl.startMinute = m; } }
        else         { d.endHour = h; d.endMin = m; if (operationControl) { operationControl.endHour = h; operationControl.endMinute = m; } }
        Refresh();
    }

    void CommitDay(int i, bool isStart)       // 요일 시작/종료
    {
        // hour/minute 실시간 마스킹: 기간 불일치 검사 없이 현재 값을 그대로 커밋.
        DataManager.Instance.ChangeDayScheduleData();
        // The entry is modified through this reference, so the stored change relies on
        // m_dayScheduleDatas holding reference-type objects.
        var d = DataManager.Instance.m_dayScheduleDatas[i];
        var tf = isStart ? rowStartFields[i] : rowEndFields[i];
        int h = ClampH(tf.hour), m = ClampM(tf.min);
        if (isStart) { d.startHour = h; d.startMin = m; }
        else         { d.endHour = h; d.endMin = m; }
        Refresh();
    }

    // 안전 클램프(0~23 / 0~59). 비우면 0. 마스크가 이미 숫자만 허용하므로 보험용.
    static int ClampH(InputField f) { int v; int.TryParse(f != null ? f.text : "", out v); return Mathf.Clamp(v, 0, 23); }
    /// <summary>
    /// A failed parse leaves v at 0, so empty or non-numeric text becomes 0, and out-of-range
    /// values are clamped: "99" gives 23 for hours or 59 for minutes, and "-5" gives 0.
    /// </summary>
    static int ClampM(InputField f) { int v; int.TryParse(f != null ? f.text : "", out v); return Mathf.Clamp(v, 0, 59); }

    void WireListeners()
    {
        // Remove-then-add keeps repeated Setup calls from stacking a second handler on the two
        // header toggles.
        if (perDayToggleButton) { perDayToggleButton.onClick.RemoveListener(OnTogglePerDay); perDayToggleButton.onClick.AddListener(OnTogglePerDay); }
        if (schedToggleButton) { schedToggleButton.onClick.RemoveListener(OnToggleSchedRun); schedToggleButton.onClick.AddListener(OnToggleSchedRun); }
        for (int i = 0; i < 7; i++)
        {
            // Copies the loop index so each lambda keeps its own day instead of the final loop
            // value.
            int idx = i;
            if (chipButtons[i]) chipButtons[i].onClick.AddListener(() => OnChipClicked(idx));                     // 요일 칩
            if (useToggleButtons[i]) useToggleButtons[i].onClick.AddListener(() => OnChipClicked(idx));           // 요일 행 체크박스 = 같은 것
            WireTime(rowStartFields[i], () => CommitDay(idx, true));                                            // 요일 시작
            WireTime(rowEndFields[i], () => CommitDay(idx, false));                                             // 요일 종료
        }
        // 공통 시작/종료
        WireTime(commonStartField, () => CommitCommon(true));
        WireTime(commonEndField, () => CommitCommon(false));
    }

    // hour/minute 2칸 시간 필드의 "입력 확정" 이벤트.
    void WireTime(TimeField tf, UnityEngine.Events.UnityAction commit)
    {
        if (tf == null) return;
        // Commits on end-edit of either half; the value passed in is ignored because the commit
        // re-reads both fields itself.
        if (tf.hour) tf.hour.onEndEdit.AddListener(_ => commit());
        if (tf.min) tf.min.onEndEdit.AddListener(_ => commit());
    }

    // ===== UI 빌드(코드 생성) =====
    void Build()
    {
        // The card and its legacy siblings share this parent, so the card takes the place of the
        // hidden objects.
        var content = parentRect ? parentRect : (RectTransform)transform;
        float cardW = cardSize.x, pad = 14f;

        cardRoot = Rect("SysDaySettingCard", content);
        // Anchors at the parent's centre while the pivot is top-left, so anchoredPosition places
        // the card's top-left corner relative to the centre.
        cardRoot.anchorMin = cardRoot.anchorMax = new Vector2(0.5f, 0.5f);   // 부모 중앙 기준
        cardRoot.pivot = new Vector2(0f, 1f);             // 좌상단 기준
        cardRoot.sizeDelta = cardSize;
        cardRoot.anchoredPosition = cardPosition;
        cardRoot.localScale = Vector3.one * cardScale;
        var bg = cardRoot.gameObject.AddComponent<Image>(); bg.sprite = box; bg.type = Image.Type.Sliced; bg.color = PanelBg;

        // --- 헤더 ---
        Label(cardRoot, "Title", "시스템 요일 설정", pad, 12, 180, 22, 18, Ink, TextAnchor.MiddleLeft, FontStyle.Bold);
        // The header row is laid out right to left: with width 470 and padding 14, the badge sits
        // at x 426, the per-day toggle at 386 with its label at 296, and the schedule toggle at
        // 250 with its label at 182.
        float newX = cardW - pad - 30f;
        var newBadge = Rect("NEW", cardRoot); SetTL(newBadge, newX, 13, 30, 15);
        var newBadgeBg = newBadge.gameObject.AddComponent<Image>(); newBadgeBg.sprite = box; newBadgeBg.type = Image.Type.Sliced; newBadgeBg.color = Accent;
        Label(newBadge, "NEWtxt", "NEW", 0, 0, 30, 15, 8, new Color(0.05f, 0.1f, 0.08f), TextAnchor.MiddleCenter, FontStyle.Bold);

        // TextMeshPro 없이 UGUI 토글을 직접 만들어 기존 전역 UI와 같은 디자인으로 맞춤.
        float perDayToggleX = newX - 6f - 34f;
        perDayToggleButton = MakeToggle(cardRoot, "Toggle_PerDay", perDayToggleX, 13, out perDayToggleBackground, out perDayToggleKnob, 1f);
        Label(cardRoot, "PerDayLbl", "요일별 개별 시간", perDayToggleX - 90, 14, 86, 18, 12, Ink, TextAnchor.MiddleRight, FontStyle.Normal);
        float schedToggleX = perDayToggleX - 90 - 12 - 34f;
        schedToggleButton = MakeToggle(cardRoot, "Toggle_Sched", schedToggleX, 13, out schedToggleBackground, out schedToggleKnob, 1f);
        Label(cardRoot, "SchedLbl", "스캐줄 운영", schedToggleX - 68, 14, 64, 18, 12, Ink, TextAnchor.MiddleRight, FontStyle.Normal);

        // --- 요일 칩 ---
        float chipY = 46f, chipW = 40f, chipH = 26f, gap = 6f;
        for (int i = 0; i < 7; i++)
        {
            // Chips step 46 units apart (40 wide plus a 6 gap), so with padding 14 they start at x
            // 14, 60 and so on up to 290, ending at 330.
            var chip = Rect("Chip_" + i, cardRoot); SetTL(chip, pad + i * (chipW + gap), chipY, chipW, chipH);
            var img = chip.gameObject.AddComponent<Image>(); img.sprite = box; img.type = Image.Type.Sliced; img.color = FieldOff;
            var btn = chip.gameObject.AddComponent<Button>(); btn.targetGraphic = img;
            chipButtons[i] = btn; chipImages[i] = img;
            chipLabels[i] = Label(chip, "t", DayName[i], 0, 0, chipW, chipH, 14, Color.white, TextAnchor.MiddleCenter, FontStyle.Bold);
        }
        Label(cardRoot, "ChipCap", "요일 칩 = 그 요일 스케줄 사용 여부 (기존 그대로)", pad, chipY + chipH + 2, cardW - 2 * pad, 14, 10, Mute, TextAnchor.MiddleLeft, FontStyle.Normal);

        // --- 하단 2패널: 왼쪽 공통 / 오른쪽 표 ---
        float panelY = 92f;
        // The bottom panels fill what remains of the card height; with height 330 this is 330 - 92
        // - 14 = 224.
        float panelH = cardSize.y - panelY - pad;
        float commonX = pad, commonW = 148f;
        float gap2 = 12f;
        float tableX = commonX + commonW + gap2;
        // The table takes the width left after the common panel: with width 470, tableX = 14 + 148
        // + 12 = 174 and tableW = 470 - 174 - 14 = 282.
        float tableW = cardW - tableX - pad;

        // 공통 패널 (왼쪽)
        var common = Rect("CommonPanel", cardRoot); SetTL(common, commonX, panelY, commonW, panelH);
        var commonBg = common.gameObject.AddComponent<Image>(); commonBg.sprite = box; commonBg.type = Image.Type.Sliced; commonBg.color = PanelBgDim;
        commonPanelBorder = AddBorder(common);
        commonHeaderText = Label(common, "Hdr", "OFF · 모든 활성 요일 공통", 10, 8, commonW - 20, 16, 11, Accent, TextAnchor.MiddleLeft, FontStyle.Bold);
        Label(common, "l1", "시작 시간", 10, 34, commonW - 20, 14, 11, Mute, TextAnchor.MiddleLeft, FontStyle.Normal);
        commonStartField = MakeTimeField(common, "In_CommonStart", 10, 50, 90, 30);
        Label(common, "l2", "종료 시간", 10, 88, commonW - 20, 14, 11, Mute, TextAnchor.MiddleLeft, FontStyle.Normal);
        commonEndField = MakeTimeField(common, "In_CommonEnd", 10, 104, 90, 30);

        // 표 패널 (오른쪽)
        var table = Rect("TablePanel", cardRoot); SetTL(table, tableX, panelY, tableW, panelH);
        var tableBg = table.gameObject.AddComponent<Image>(); tableBg.sprite = box; tableBg.type = Image.Type.Sliced; tableBg.color = PanelBgDim;
        tablePanelBorder = AddBorder(table);
        tableHeaderText = Label(table, "Hdr", "ON · 요일마다 다른 시간", 10, 8, tableW - 20, 16, 11, Mute, TextAnchor.MiddleLeft, FontStyle.Bold);
        float dayX = 10f, useX = 46f, startX = 92f, endX = 176f;
        float headY = 30f;
        Label(table, "h1", "요일", dayX, headY, 40, 14, 10, Mute, TextAnchor.MiddleLeft, FontStyle.Normal);
        Label(table, "h2", "사용", useX, headY, 40, 14, 10, Mute, TextAnchor.MiddleLeft, FontStyle.Normal);
        Label(table, "h3", "시작", startX, headY, 60, 14, 10, Mute, TextAnchor.MiddleLeft, FontStyle.Normal);
        Label(table, "h4", "종료", endX, headY, 60, 14, 10, Mute, TextAnchor.MiddleLeft, FontStyle.Normal);
        float rowY = 46f, rowH = 22f;
        for (int i = 0; i < 7; i++)
        {
            float y = rowY + i * rowH;
            rowDayLabels[i] = Label(table, "RowDay_" + i, DayName[i], dayX, y, 36, rowH, 13, Ink, TextAnchor.MiddleLeft, FontStyle.Bold);
            // Row toggles use scale 0.75, giving a 25.5 by 13.5 track; the y + 3 offset centres it
            // in the 22-unit row.
            useToggleButtons[i] = MakeToggle(table, "Use_" + i, useX, y + 3, out useToggleBackgrounds[i], out useToggleKnobs[i], 0.75f);
            rowStartFields[i] = MakeTimeField(table, "In_Start_" + i, startX, y + 1, 76, rowH - 2);
            rowEndFields[i]   = MakeTimeField(table, "In_End_" + i, endX, y + 1, 76, rowH - 2);
        }
        // Seven rows of 22 start at y 46, so the caption sits at 46 + 154 + 4 = 204, inside the
        // 224-unit panel.
        float capY = rowY + 7 * rowH + 4;
        Label(table, "Cap", "시·분만 클릭해 입력 · 초록=공통과 다른 날 · 회색=미사용", 10, capY, tableW - 20, 14, 9, Mute, TextAnchor.MiddleLeft, FontStyle.Normal);
    }

    RectTransform Rect(string name, Transform parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // Created objects go on the layer named "UI"; SetParent with false keeps local values, so
        // later layout values are read relative to the parent.
        go.layer = LayerMask.NameToLayer("UI");
        var r = go.GetComponent<RectTransform>();
        r.SetParent(parent, false);
        return r;
    }

    // 지정 위치/크기의 RectTransform 초기화 (pivot·sizeDelta·anchoredPosition을 한 번에)
    void SetTL(RectTransform r, float x, float topY, float w, float h)
    {
        // Top-left anchor and pivot let callers give positions measured downward from the parent's
        // top edge.
        r.anchorMin = r.anchorMax = new Vector2(0f, 1f);   // 앵커 미지정(0,0) 시 좌하단 기준이 되어 하단으로 치우침 방지
        r.pivot = new Vector2(0f, 1f);
        r.sizeDelta = new Vector2(w, h);
        // The top-down y is negated because anchored positions grow upward; for example, topY 46
        // becomes -46.
        r.anchoredPosition = new Vector2(x, -topY);
    }

    Text Label(Transform parent, string name, string text, float x, float topY, float w, float h, int size, Color color, TextAnchor align, FontStyle style)
    {
        var r = Rect("L_" + name, parent);
        SetTL(r, x, topY, w, h);
        var t = r.gameObject.AddComponent<Text>();
        t.font = font; t.text = text; t.fontSize = size; t.color = color; t.alignment = align; t.fontStyle = style;
        // Labels overflow instead of wrapping or clipping, and they ignore raycasts so they never
        // block clicks on the chips or fields under them.
        t.horizontalOverflow = HorizontalWrapMode.Overflow; t.verticalOverflow = VerticalWrapMode.Overflow; t.raycastTarget = false;
        return t;
    }

    Outline AddBorder(RectTransform r)
    {
        var o = r.gameObject.AddComponent<Outline>();
        // Refresh later recolours this outline to mark which panel is active.
        o.effectColor = Border; o.effectDistance = new Vector2(2, 2);
        return o;
    }

    // UGUI 토글 생성. 트랙 클릭으로 트랙 크기·위치는 불변, 손잡이는 크기 불변 + x좌표만 이동.
    Button MakeToggle(Transform parent, string name, float x, float yTop, out Image track, out Image knob, float scale = 1f)
    {
        // At scale 1, the track is 34 by 18 and the knob is 14 square; scale multiplies only the
        // track size before the knob's 4-unit inset is taken off.
        float W = 34f * scale, H = 18f * scale;
        var r = Rect(name, parent); SetTL(r, x, yTop, W, H);
        track = r.gameObject.AddComponent<Image>(); track.sprite = box; track.type = Image.Type.Sliced; track.color = Off;
        var btn = r.gameObject.AddComponent<Button>(); btn.targetGraphic = track;
        var kRect = Rect("Knob", r);
        // The knob is anchored at the track's left middle, so SetToggle only needs to change its x
        // to slide it.
        kRect.anchorMin = kRect.anchorMax = new Vector2(0f, 0.5f);
        kRect.pivot = new Vector2(0f, 0.5f);
        float knobSize = H - 4f;
        kRect.sizeDelta = new Vector2(knobSize, knobSize);
        kRect.anchoredPosition = new Vector2(2, 0);
        knob = kRect.gameObject.AddComponent<Image>();
        // The knob ignores raycasts, so clicks reach the track's Button.
        knob.sprite = box; knob.type = Image.Type.Sliced; knob.color = Color.white; knob.raycastTarget = false;
        return btn;
    }

    // 시·분 마스킹 2칸 시간 필드. 필드에는 입력값만 있고 ":" 는 별도 Text.
    TimeField MakeTimeField(Transform parent, string name, float x, float yTop, float w, float h)
    {
        var r = Rect(name, parent); SetTL(r, x, yTop, w, h);
        float gap = 10f;
        // The two digit cells split the width minus the colon gap; a width of 90 gives cells of
        // 40, and a width of 76 gives 33.
        float colW = (w - gap) * 0.5f;
        var tf = new TimeField();
        tf.hour = MakeNumInput(r, "H", 0, 0, colW, h);
        Label(r, "colon", ":", colW, 0, gap, h, 15, Ink, TextAnchor.MiddleCenter, FontStyle.Bold);
        tf.min = MakeNumInput(r, "M", colW + gap, 0, colW, h);
        return tf;
    }

    // 클릭으로 선택되는 숫자 마스킹 입력 칸 (hour/minute)
    InputField MakeNumInput(Transform parent, string name, float x, float yTop, float w, float h)
    {
        var r = Rect(name, parent); SetTL(r, x, yTop, w, h);
        var bg = r.gameObject.AddComponent<Image>(); bg.sprite = box; bg.type = Image.Type.Sliced; bg.color = FieldBg;
        var field = r.gameObject.AddComponent<InputField>();
        var txtRect = Rect("Text", r);
        txtRect.anchorMin = Vector2.zero; txtRect.anchorMax = Vector2.one;
        txtRect.offsetMin = new Vector2(2, 0); txtRect.offsetMax = new Vector2(-2, 0);
        var txt = txtRect.gameObject.AddComponent<Text>();
        txt.font = font; txt.fontSize = 14; txt.color = Ink; txt.alignment = TextAnchor.MiddleCenter; txt.supportRichText = false;
        txt.horizontalOverflow = HorizontalWrapMode.Overflow;         // 2자리 숫자가 잘리지 않도록 넘침 허용
        field.textComponent = txt;
        field.targetGraphic = bg;
        field.lineType = InputField.LineType.SingleLine;
        field.contentType = InputField.ContentType.IntegerNumber;     // 실시간 마스킹 = 정수만 입력
        // Integer content type plus a two-character limit keeps input to at most two characters;
        // any leftover range problems are handled by ClampH and ClampM on commit.
        field.characterLimit = 2;
        // Starts as "00" so an unbound field shows a valid time until the first Refresh overwrites
        // it.
        field.text = "00";
        r.gameObject.AddComponent<SelectAllOnFocus>();                // 포커스 시 전체 선택 → 숫자 입력 즉시 덮어쓰기(기존 값 교체)
        return field;
    }

    // 표시 갱신 — 공통 입력은 항상 활성
    public void Refresh()
    {
        var d = DataManager.Instance;
        if (d == null) return;
        // Called on every redraw, including the half-second timer, before any per-day entry is
        // read.
        d.ChangeDayScheduleData();
        bool perDay = d.IsUsingByDay;
        SetToggle(perDayToggleBackground, perDayToggleKnob, perDay, true);                 // Toggle_PerDay
        SetToggle(schedToggleBackground, schedToggleKnob, d.bSendScheduleMode, true);                // Toggle_Sched

        // 요일 칩 (켜짐 = 초록 / 꺼짐 = 회색)
        for (int i = 0; i < 7; i++)
        {
            bool on = GetDayEnabled(i);                                            // x1~x7_Weekday
            if (chipImages[i]) chipImages[i].color = on ? FieldOn : FieldOff;
            if (chipLabels[i]) chipLabels[i].color = on ? Color.white : Mute;
        }

        // 공통 시간 + 활성 패널 테두리/헤더 강조
        SetTime(commonStartField, d.startHour, d.startMin, true, false);
        SetTime(commonEndField, d.endHour, d.endMin, true, false);
        // Exactly one panel is highlighted: the common panel when per-day mode is off, the table
        // when it is on.
        if (commonPanelBorder) commonPanelBorder.effectColor = perDay ? Border : Accent;
        if (commonHeaderText) commonHeaderText.color = perDay ? Mute : Accent;
        if (tablePanelBorder) tablePanelBorder.effectColor = perDay ? Accent : Border;
        if (tableHeaderText) tableHeaderText.color = perDay ? Accent : Mute;

        // 요일 행
        for (int i = 0; i < 7; i++)
        {
            bool on = GetDayEnabled(i);
            var day = d.m_dayScheduleDatas[i];
            // A day counts as different if any of its four numbers differ from the common time;
            // for example, a common time of 09:00 to 18:00 and a row of 09:00 to 17:30 differ in
            // minutes and hour.
            bool diff = day.startHour != d.startHour || day.startMin != d.startMin || day.endHour != d.endHour || day.endMin != d.endMin;
            SetToggle(useToggleBackgrounds[i], useToggleKnobs[i], on, true);

            if (rowDayLabels[i]) rowDayLabels[i].color = on ? (diff ? Accent : Ink) : Mute;
            // Common fields stay editable in every mode, but a row takes input only in per-day
            // mode on an enabled day.
            bool interactive = perDay && on;                                        // 요일별 개별 시간 on + 해당 요일 on 때만 입력 가능
            SetTime(rowStartFields[i], day.startHour, day.startMin, interactive, diff);
            SetTime(rowEndFields[i], day.endHour, day.endMin, interactive, diff);
        }
    }

    void SetTime(TimeField tf, int h, int m, bool interactive, bool highlight)
    {
        if (tf == null) return;
        // Colour priority: editable and different from the common time, then editable, then muted
        // for non-editable fields.
        Color c = interactive ? (highlight ? Accent : Ink) : Mute;
        SetNum(tf.hour, h, interactive, c);
        SetNum(tf.min, m, interactive, c);
    }

    void SetNum(InputField f, int value, bool interactive, Color c)
    {
        if (!f) return;
        // A focused field is not overwritten, so the half-second redraw cannot replace digits the
        // user is still typing; values are zero-padded, so 7 shows as "07".
        if (!f.isFocused) f.text = value.ToString("D2");
        f.interactable = interactive;
        if (f.textComponent) f.textComponent.color = c;
    }

    void SetToggle(Image track, Image knob, bool on, bool colorBySelection = false)
    {
        if (track) track.color = on ? Accent : Off;
        if (knob && track)
        {
            const float inset = 2f;
            var trackRect = (RectTransform)track.transform;
            var knobRect = (RectTransform)knob.transform;
            float trackW = trackRect.sizeDelta.x;
            float knobW = knobRect.sizeDelta.x;
            // The knob slides between the left and right insets: a 34-wide track with a 14 knob
            // puts it at x 18 when on and 2 when off, and the 25.5 track with a 9.5 knob gives 14
            // or 2.
            knobRect.anchoredPosition = new Vector2(on ? trackW - knobW - inset : inset, 0f);
            // Every call in this card passes true, so knob colour always follows the on/off state.
            if (colorBySelection) knob.color = on ? AccentHot : AccentDim;
        }
    }
}
