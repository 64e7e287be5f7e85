/*
 * Lower handle of a two-handle range. This Slider's Set refuses any value that would reach or pass
 * the paired RangeMaxSlider's realValue, and it writes each accepted value to label using
 * numberFormat.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Michsky.UI.ModernUIPack
{
    public class RangeMinSlider : Slider
    {
        [HeaderAttribute("RESOURCES")]
        public RangeMaxSlider maxSlider;
        public TextMeshProUGUI label;
        public string numberFormat;

        protected override void Set(float value, bool sendCallback)
        {
            if (maxSlider == null)
            {
                maxSlider = transform.parent.Find("Max Slider").GetComponent<RangeMaxSlider>();
            }

            float tempValue = value;
            if (wholeNumbers == true) { tempValue = Mathf.Round(tempValue); }

            // Example with whole numbers and a realValue of 5: an input of 5.4 rounds to 5 and is
            // rejected. When realValue equals the max slider's minValue, no value is blocked.
            if (tempValue >= maxSlider.realValue && maxSlider.realValue != maxSlider.minValue)
            {
                return;
            }

            if (label != null)
            {
                label.text = tempValue.ToString(numberFormat);
            }

            base.Set(value, sendCallback);
        }

        // For scripting
        public void SetMinValue(float value)
        {
            Set(value, false);
        }
    }
}
