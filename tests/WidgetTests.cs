/*
 * Builds widgets and small components in code the way a scene would hold them, steps frames
 * through FrameDriver, and checks animator states, texts, colours and values. New makes a bare
 * component on a fresh object, Wired sets fields on an inactive object so Awake sees them, State
 * reads the current layer-0 animator state and Bar makes a progress bar with its fill and text.
 * Each test calls FrameDriver.Reset first so frames and time start from zero.
 */
using System;
using Michsky.UI.ModernUIPack;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The ModernUIPack widgets, the scroller demos and the small components, built as a scene holds them.
public class WidgetTests
{
    /// <summary>
    /// The object is named after the type unless a name is given, and is attached under parent only
    /// when one is passed.
    /// </summary>
    static T New<T>(string name = null, Transform parent = null) where T : Component
    {
        var g = new GameObject(name ?? typeof(T).Name);
        if (parent) g.transform.SetParent(parent);
        return g.AddComponent<T>();
    }

    // A scene object's fields are set before its Awake: build inactive, wire, then activate.
    static T Wired<T>(Action<T> wire) where T : Component
    {
        var g = new GameObject(typeof(T).Name);
        g.SetActive(false);
        var c = g.AddComponent<T>();
        wire(c);
        g.SetActive(true);
        return c;
    }

    /// <summary>
    /// Needs an Animator on the same object as c; only layer 0 is checked.
    /// </summary>
    static bool State(Component c, string s) => c.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(s);

    /// <summary>
    /// Progress is on a 0–100 scale, while the fill image uses 0–1.
    /// </summary>
    static ProgressBar Bar(float progress)
    {
        var pb = New<ProgressBar>();
        pb.FillImage = New<Image>();
        pb.PercentText = New<TextMeshProUGUI>();
        pb.Progress = progress;
        return pb;
    }

    [Fact]
    public void ProgressBar_ShowsProgressAndAnimatesWithLoopAndReverse()
    {
        FrameDriver.Reset();
        var pb = Bar(42.7f);
        // One frame is enough for the bar to push its progress to the fill and the text.
        FrameDriver.Step(0.02f);
        Assert.Equal(0.427f, pb.FillImage.fillAmount, 4);
        // 42.7 shows as "42%": the text drops the fraction instead of rounding.
        Assert.Equal("42%", pb.PercentText.text);
        pb.IsAnimating = true; pb.speed = 50; pb.Loop = true;
        FrameDriver.Step(0.5f);
        // Speed 50 for 0.5 s adds 25: 42.7 + 25 = 67.7, shown as "67%".
        Assert.Equal("67%", pb.PercentText.text);
        FrameDriver.RunFor(1f, 0.5f);
        // Two more half-second steps carry progress past 100; with Loop on it starts again at
        // zero.
        Assert.Equal("0%", pb.PercentText.text);
        pb.Reverse = true;
        FrameDriver.Step(0.5f);
        // Reversed from zero, the looping bar wraps to 100.
        Assert.Equal("100%", pb.PercentText.text);
        pb.Loop = false; pb.Reverse = false;
        FrameDriver.RunFor(1f, 0.5f);
        // Without Loop the progress value may exceed 100, while the fill amount stops at 1.
        Assert.Equal(125f, pb.Progress);
        Assert.Equal(1f, pb.FillImage.fillAmount);
    }

    [Fact]
    public void PBFilled_SwitchesAnimationAtThresholdAndMirrorsText()
    {
        FrameDriver.Reset();
        var pb = Bar(42f);
        pb.gameObject.AddComponent<Animator>();
        var pf = pb.gameObject.AddComponent<PBFilled>();
        pf.SourceText = pb.PercentText; pf.TargetText = New<TextMeshProUGUI>();
        FrameDriver.Step(0.02f);
        Assert.True(State(pf, "Radial PB Empty"));
        Assert.Equal("42%", pf.TargetText.text);
        // The colour is built from 255 components, not the 0–1 range Color normally uses.
        Assert.Equal(new Color(255, 255, 255, 255), pf.TargetText.color);
        pb.Progress = 80; pb.UpdateDisplay();
        FrameDriver.Step(0.02f);
        Assert.True(State(pf, "Radial PB Filled"));
        Assert.Equal("80%", pf.TargetText.text);
        pb.Progress = 50;
        FrameDriver.Step(0.02f);
        // Dropping back to 50 returns to the empty state, so the switch point lies between 50 and
        // 80.
        Assert.True(State(pf, "Radial PB Empty"));
    }

    [Fact]
    public void RangeSlider_SharesLimitsAndFormatAndMinRefusesMaxValue()
    {
        FrameDriver.Reset();
        RangeMinSlider min = null; RangeMaxSlider max = null;
        // Wired sets the limits before Awake, which copies them to both handles, as the next two
        // asserts show.
        var rs = Wired<RangeSlider>(r =>
        {
            min = r.MinSlider = New<RangeMinSlider>("Min Slider", r.transform);
            max = r.MaxSlider = New<RangeMaxSlider>("Max Slider", r.transform);
            r.MinLabel = New<TextMeshProUGUI>(); r.MaxLabel = New<TextMeshProUGUI>();
            r.MaxLimit = 100; r.WholeNumbers = true; r.DecimalPlaces = 1;
        });
        Assert.Equal((0f, 100f, true), (max.minValue, max.maxValue, max.wholeNumbers));
        Assert.Equal((0f, 100f, true), (min.minValue, min.maxValue, min.wholeNumbers));
        min.value = 30; // no limit while the max handle sits at its minimum
        Assert.Equal(30f, rs.CurrentLowerValue);
        max.value = 60.6f;
        // With WholeNumbers on, 60.6 rounds to 61.
        Assert.Equal(61f, rs.CurrentUpperValue);
        // Labels use the "n1" format because DecimalPlaces is 1; the expected text is built the
        // same way so the current culture does not matter.
        Assert.Equal(61f.ToString("n1"), rs.MaxLabel.text);
        min.value = 20.4f;
        Assert.Equal(20f.ToString("n1"), rs.MinLabel.text);
        // 61 equals the upper value and 75 is above it, so both are refused and the lower value
        // stays 20.
        min.value = 61; min.value = 75;
        Assert.Equal(20f, rs.CurrentLowerValue);
        Assert.Equal(20f.ToString("n1"), rs.MinLabel.text);
    }

    [Fact]
    public void CustomInputField_RaisesLabelAndOpensResultPanelUntilFieldTrigger()
    {
        FrameDriver.Reset();
        var g = new GameObject("Field");
        var anim = g.AddComponent<Animator>();
        var input = g.AddComponent<TMP_InputField>();
        var f = g.AddComponent<CustomInputField>();
        f.ResultPanel = new GameObject("Result");
        f.ResultPanel.SetActive(false);
        FrameDriver.Step(0.02f);
        Assert.True(State(f, "Out"));
        // A click raises the label, shows the result panel and sets IsActive.
        f.OnPointerClick(new PointerEventData());
        FrameDriver.Step(0.02f);
        Assert.True(State(f, "In") && f.ResultPanel.activeSelf && f.IsActive);
        // With empty text, FieldTrigger lowers the label and hides the panel again.
        f.FieldTrigger();
        FrameDriver.Step(0.02f);
        Assert.True(State(f, "Out") && !f.ResultPanel.activeSelf && !f.IsActive);
        input.text = "abc";
        FrameDriver.Step(0.02f);
        // Once the field holds text, FieldTrigger leaves the label raised.
        f.FieldTrigger();
        FrameDriver.Step(0.02f);
        Assert.True(State(f, "In"));
    }

    [Fact]
    public void ModalWindowTabs_ClosesOpenTabAndOpensChosenOne()
    {
        FrameDriver.Reset();
        var tabs = New<ModalWindowTabs>();
        for (int i = 0; i < 3; i++)
        {
            tabs.PanelList.Add(New<Animator>("Panel" + i).gameObject);
            tabs.ButtonList.Add(New<Animator>("Button" + i).gameObject);
        }
        FrameDriver.Step(0.02f);
        // Tab 0 opens on the first frame.
        Assert.True(State(tabs.PanelList[0].transform, "Tab Open") && State(tabs.ButtonList[0].transform, "Tab Button Open"));
        tabs.PanelAnim(2);
        Assert.True(State(tabs.PanelList[0].transform, "Tab Close") && State(tabs.PanelList[2].transform, "Tab Open"));
        Assert.True(State(tabs.ButtonList[0].transform, "Tab Button Close") && State(tabs.ButtonList[2].transform, "Tab Button Open"));
        // The open tab is remembered, so this call closes tab 2, not tab 0.
        tabs.PanelAnim(1);
        Assert.True(State(tabs.PanelList[2].transform, "Tab Close") && State(tabs.ButtonList[2].transform, "Tab Button Close"));
        Assert.True(State(tabs.PanelList[1].transform, "Tab Open") && State(tabs.ButtonList[1].transform, "Tab Button Open"));
    }

    [Fact]
    public void NotificationStacking_ShowsOneAtATimeAndDestroysAfterWaitingTimePlusDelay()
    {
        FrameDriver.Reset();
        var stack = New<NotificationStacking>();
        stack.delay = 0.5f;
        for (int i = 0; i < 2; i++)
        {
            var n = New<NotificationManager>("Note" + i, stack.transform);
            n.notificationAnim = n.gameObject.AddComponent<Animator>();
            // Each notification starts in its animator's Wait state and inactive, so the stack
            // decides when it appears.
            n.notificationAnim.Play("Wait");
            n.gameObject.SetActive(false);
            stack.Notifications.Add(n);
        }
        var (a, b) = (stack.Notifications[0], stack.Notifications[1]);
        stack.IsNotifying = true;
        FrameDriver.Step(0.5f);
        // Only the first notification is shown and playing In; the second waits its turn.
        Assert.True(a.gameObject.activeSelf && !b.gameObject.activeSelf && State(a, "In"));
        FrameDriver.RunFor(1f, 0.5f);
        // UnityEngine.Object converts to false once destroyed, so this asserts a is still alive.
        Assert.True(a);
        FrameDriver.Step(0.5f); // 1 + 0.5 s after it was shown
        Assert.False(a);
        FrameDriver.Step(0.5f);
        // The next notification is shown one step after the previous one is destroyed.
        Assert.True(b.gameObject.activeSelf && State(b, "In"));
        FrameDriver.RunFor(2f, 0.5f);
        Assert.False(b);
        // When the list runs out, the stack turns IsNotifying off itself.
        Assert.False(stack.IsNotifying);
    }

    [Fact]
    public void ThemeAppliers_TakeColoursFontsAndSizesFromUIManager()
    {
        FrameDriver.Reset();
        var m = ScriptableObject.CreateInstance<UIManager>();
        var font = ScriptableObject.CreateInstance<TMP_FontAsset>();
        (m.progressFillColor, m.progressBackgroundColor, m.progressSecondaryColor, m.percentColor) = (Color.red, Color.green, Color.blue, Color.yellow);
        (m.percentFont, m.percentSize, m.sliderFont, m.sliderFontSize, m.tooltipFont, m.tooltipFontSize) = (font, 18, font, 20, font, 12);
        (m.scrollbarBackgroundNormal, m.scrollbarHandle, m.tooltipBackgroundColor, m.tooltipTextColor) = (Color.gray, Color.white, Color.black, Color.white);
        (m.sliderBackgroundColor, m.sliderColor, m.sliderFillColor, m.sliderTextColor) = (Color.gray, Color.red, Color.blue, Color.green);
        // The Manager is set before Awake, which is when the colours and fonts are applied.
        var pb = Wired<UIManagerProgressBar>(c => { c.Manager = m; c.FillImage = New<Image>(); c.BackgroundImage = New<Image>(); c.LabelText = New<TextMeshProUGUI>(); });
        // The label text takes percentColor.
        Assert.Equal((Color.red, Color.green, Color.yellow), (pb.FillImage.color, pb.BackgroundImage.color, pb.LabelText.color));
        Assert.Equal((font, 18f), (pb.LabelText.font, pb.LabelText.fontSize));
        var loop = Wired<UIManagerProgressBarLoop>(c => { c.Manager = m; c.FillImage = New<Image>(); c.BackgroundImage = New<Image>(); c.UseBackgroundColor = true; });
        // With UseBackgroundColor on, the loop bar's background takes progressSecondaryColor
        // rather than progressBackgroundColor.
        Assert.Equal((Color.red, Color.blue), (loop.FillImage.color, loop.BackgroundImage.color));
        var sb = Wired<UIManagerScrollbar>(c => { c.Manager = m; c.BackgroundImage = New<Image>(); c.FillImage = New<Image>(); });
        Assert.Equal((Color.gray, Color.white), (sb.BackgroundImage.color, sb.FillImage.color));
        var tip = Wired<UIManagerTooltip>(c => { c.Manager = m; c.BackgroundImage = New<Image>(); c.text = New<TextMeshProUGUI>(); });
        Assert.Equal((Color.black, Color.white, font, 12f), (tip.BackgroundImage.color, tip.text.color, tip.text.font, tip.text.fontSize));
        UIManagerSlider MakeSlider() => Wired<UIManagerSlider>(c =>
        {
            (c.Manager, c.UseLabel, c.BackgroundImage, c.FillImage, c.HandleImage) = (m, true, New<Image>(), New<Image>(), New<Image>());
            // The label starts at alpha 0.5, so the asserts can show that the theme sets RGB but
            // keeps alpha.
            c.LabelText = New<TextMeshProUGUI>(); c.LabelText.color = new Color(1, 1, 1, 0.5f);
        });
        var basic = MakeSlider();
        // In the default theme the fill, handle and label all take sliderColor; the label keeps
        // its 0.5 alpha, giving (1, 0, 0, 0.5).
        Assert.Equal((Color.gray, Color.red, Color.red, new Color(1, 0, 0, 0.5f)), (basic.BackgroundImage.color, basic.FillImage.color, basic.HandleImage.color, basic.LabelText.color));
        Assert.Equal((font, 20f), (basic.LabelText.font, basic.LabelText.fontSize));
        m.sliderColors = UIManager.ThemeType.CUSTOM;
        var custom = MakeSlider();
        // With CUSTOM colours the fill keeps sliderColor, the handle takes sliderFillColor and the
        // label takes sliderTextColor, still at 0.5 alpha.
        Assert.Equal((Color.red, Color.blue, new Color(0, 1, 0, 0.5f)), (custom.FillImage.color, custom.HandleImage.color, custom.LabelText.color));

        // an empty slot: the manager from Resources styles them at once
        Resources.Register("MUIP Manager", m);
        // With Manager left unset, Awake loads the "MUIP Manager" asset registered above and
        // styles the component at once.
        Assert.Equal(Color.red, Wired<UIManagerProgressBar>(c => c.FillImage = New<Image>()).FillImage.color);
        Assert.Equal(Color.red, Wired<UIManagerProgressBarLoop>(c => c.FillImage = New<Image>()).FillImage.color);
        Assert.Equal(Color.gray, Wired<UIManagerScrollbar>(c => c.BackgroundImage = New<Image>()).BackgroundImage.color);
        Assert.Equal(Color.black, Wired<UIManagerTooltip>(c => c.BackgroundImage = New<Image>()).BackgroundImage.color);
        Assert.Equal(Color.gray, Wired<UIManagerSlider>(c => c.BackgroundImage = New<Image>()).BackgroundImage.color);
    }

    [Fact]
    public void ScrollerDemos_LoadScenesAndCellViewShowsItsData()
    {
        FrameDriver.Reset();
        var menu = New<EnhancedScrollerDemos.MainMenu.MainMenu>();
        var button = New<Button>();
        button.onClick.AddListener(() => menu.SceneButton_OnClick("RefreshDemo"));
        button.onClick.Invoke();
        // SceneManager.LastLoadedScene records the name passed to the most recent load.
        Assert.Equal("RefreshDemo", SceneManager.LastLoadedScene);
        New<EnhancedScrollerDemos.MainMenu.ReturnToMainMenu>().ReturnToMainMenuButton_OnClick();
        Assert.Equal("MainMenu", SceneManager.LastLoadedScene);

        var cell = New<EnhancedScrollerDemos.RefreshDemo.CellView>();
        cell.CellText = New<Text>("Text", cell.transform);
        var data = new CellData { Text = "Row 1" };
        cell.SetCellData(data);
        Assert.Equal("Row 1", cell.CellText.text);
        data.Text = "Row 1 changed";
        // RefreshCellView reads the same CellData object again, so a change to its Text shows
        // without rebinding.
        cell.RefreshCellView();
        Assert.Equal("Row 1 changed", cell.CellText.text);
        cell.SetCellData(new CellData { Text = "Row 7" });
        Assert.Equal("Row 7", cell.CellText.text);
    }

    [Fact]
    public void SubSphere_OrbitsParentAroundYAndTurnsOnItsAxis()
    {
        FrameDriver.Reset();
        var parent = new GameObject("Sphere").transform;
        parent.position = new Vector3(1, 0, 0);
        var sub = New<SubSphere>("Sub", parent);
        sub.transform.localPosition = new Vector3(2, 0, 0);
        sub.speed = 2;
        // The offset (2, 0, 0) turned 30° about Y becomes (2·cos30°, 0, −2·sin30°) = (√3, 0, −1),
        // placed around the parent at (1, 0, 0).
        FrameDriver.RunFor(1f); // 30 degrees around the parent, 15 on its own axis
        var p = sub.transform.position;
        Assert.Equal(1 + Mathf.Sqrt(3), p.x, 3);
        Assert.Equal(0f, p.y, 3);
        Assert.Equal(-1f, p.z, 3);
        // 30° of orbit plus 15° of spin gives a local Y angle of 45°.
        Assert.Equal(45f, sub.transform.localEulerAngles.y, 2);
    }

    [Fact]
    public void SelectAllOnFocus_SelectsWholeTextOnTheFrameAfterSelection()
    {
        FrameDriver.Reset();
        var sel = New<SelectAllOnFocus>();
        var input = sel.GetComponent<InputField>();
        input.text = "hello world";
        input.Select();
        // Right after Select nothing is highlighted yet.
        Assert.Equal(0, input.selectionFocusPosition);
        FrameDriver.Step(0.02f);
        // One frame later everything is selected: 0 to 11, the length of "hello world".
        Assert.Equal((0, 11, 11), (input.selectionAnchorPosition, input.selectionFocusPosition, input.caretPosition));
    }

    [Fact]
    public void BlobImage_DeleteCallsBoundActionWithIdAndNothingBeforeBind()
    {
        FrameDriver.Reset();
        var blob = New<BlobImage>();
        var button = New<Button>("Delete", blob.transform);
        button.onClick.AddListener(blob.Delete);
        int deleted = -1;
        // Before Bind there is no action to call, so this click leaves deleted at −1.
        button.onClick.Invoke();
        blob.Bind(new BlobRecord { ID = 7 }, id => deleted = id);
        Assert.Equal(-1, deleted);
        button.onClick.Invoke();
        // After Bind the click passes the record's ID, 7.
        Assert.Equal(7, deleted);
    }

    [Fact]
    public void DebugLogger_GathersLinesInConsoleModeAndLogsOtherwise()
    {
        FrameDriver.Reset();
        // The logger is internal, so it is reached by reflection from the assembly that holds
        // BlobImage.
        var t = typeof(BlobImage).Assembly.GetType("DebugLogger"); // internal class
        object logger = t.GetMethod("GetInstance").Invoke(null, null);
        void Log(object s) => t.GetMethod("Log").Invoke(logger, new object[] { s });
        t.GetProperty("isUseConsole").SetValue(logger, true);
        Log("server Start"); Log("server Start done");
        // In console mode each line is added to consoleInfo with "\n" and nothing goes to Debug.
        // EndsWith is used because the singleton may still hold lines from earlier tests.
        Assert.EndsWith("server Start\nserver Start done\n", (string)t.GetProperty("consoleInfo").GetValue(logger));
        Assert.Empty(Debug.Lines);
        t.GetProperty("isUseConsole").SetValue(logger, false);
        Log("to the log");
        Log(42);
        // With console mode off, each message goes to Debug.Log as its ToString, so 42 becomes
        // "42".
        Assert.Equal(new[] { "[Log] to the log", "[Log] 42" }, Debug.Lines);
    }
}
