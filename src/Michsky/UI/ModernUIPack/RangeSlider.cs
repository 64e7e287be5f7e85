/*
 * Configures a paired RangeMinSlider and RangeMaxSlider from one set of inspector values on Awake.
 * Both sliders get the same limits and whole-number setting, and the labels are either handed to
 * the sliders with a format or hidden. CurrentLowerValue and CurrentUpperValue read the two
 * handles, the upper one through realValue rather than value.
 */
using TMPro;
using UnityEngine;

namespace Michsky.UI.ModernUIPack
{
    public class RangeSlider : MonoBehaviour
    {
        [HeaderAttribute("SETTINGS")]
        [RangeAttribute(0, 2)]
        public int DecimalPlaces;
        public float MinLimit = 0;
        public float MaxLimit = 1;
        public bool WholeNumbers = false;
        public bool ShowLabels = true;

        [HeaderAttribute("MIN SLIDER")]
        public RangeMinSlider MinSlider;
        public TextMeshProUGUI MinLabel;

        [HeaderAttribute("MAX SLIDER")]
        public RangeMaxSlider MaxSlider;
        public TextMeshProUGUI MaxLabel;

        public float CurrentLowerValue
        {
            get
            {
                return MinSlider.value;
            }
        }

        public float CurrentUpperValue
        {
            get
            {
                return MaxSlider.realValue;
            }
        }

        private void Awake()
        {
            ApplySliderSettings();
        }

        public void ApplySliderSettings()
        {
            if (ShowLabels == true)
            {
                MinSlider.label = MinLabel;
                // DecimalPlaces 2 yields the standard format "n2", so 1234.5 renders as 1,234.50
                // in a culture that uses comma grouping.
                MinSlider.numberFormat = "n" + DecimalPlaces.ToString();
                MaxSlider.label = MaxLabel;
                MaxSlider.numberFormat = "n" + DecimalPlaces.ToString();
            }

            else
            {
                // With labels hidden, the sliders' own label fields are left as they were.
                MinLabel.gameObject.SetActive(false);
                MaxLabel.gameObject.SetActive(false);
            }

            MinSlider.minValue = MinLimit;
            MinSlider.maxValue = MaxLimit;
            MinSlider.wholeNumbers = WholeNumbers;

            MaxSlider.minValue = MinLimit;
            MaxSlider.maxValue = MaxLimit;
            MaxSlider.wholeNumbers = WholeNumbers;
        }
    }
}
