// Stands in for the Modern UI Pack asset classes the project's MUIP files use (Michsky.UI.ModernUIPack):
// the UIManager theme, NotificationManager and RangeMaxSlider.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Michsky.UI.ModernUIPack
{
    // Theme values that the UIManager* appliers read (loaded with Resources.Load<UIManager>("MUIP Manager")).
    public class UIManager : ScriptableObject
    {
        public enum ThemeType { BASIC, CUSTOM }

        public bool onEditMode;
        public Color progressFillColor, progressBackgroundColor, progressSecondaryColor, percentColor;
        public TMP_FontAsset percentFont;
        public float percentSize;
        public Color scrollbarBackgroundNormal, scrollbarHandle;
        public ThemeType sliderColors;
        public Color sliderBackgroundColor, sliderColor, sliderFillColor, sliderTextColor, pageIconDefaultColor;
        public TMP_FontAsset sliderFont;
        public float sliderFontSize;
        public Color tooltipBackgroundColor, tooltipTextColor;
        public TMP_FontAsset tooltipFont;
        public float tooltipFontSize;
    }

    public class NotificationManager : MonoBehaviour
    {
        public Animator notificationAnim;
        public float waitingTime = 1;

        // Opens the notification: its animator leaves "Wait" for "In".
        public void AutoInitializerFunction()
        {
            if (notificationAnim) notificationAnim.Play("In");
        }
    }

    // The upper handle of a range: realValue is its value, shown in label with numberFormat.
    public class RangeMaxSlider : Slider
    {
        public float realValue;
        public TextMeshProUGUI label;
        public string numberFormat;

        protected override void Set(float value, bool sendCallback)
        {
            base.Set(value, sendCallback);
            realValue = this.value;
            if (label != null) label.text = realValue.ToString(numberFormat);
        }
    }
}
