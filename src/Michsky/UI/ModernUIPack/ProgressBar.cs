/*
 * Displays a 0 to 100 Progress value as an Image fill fraction and a whole-number percent label.
 * When IsAnimating is off, Start shows the value once and UpdateDisplay refreshes it on demand.
 * When IsAnimating is on, Update moves Progress by speed units per second, upward or, with
 * Reverse, downward, and Loop makes it wrap.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Michsky.UI.ModernUIPack
{
    public class ProgressBar : MonoBehaviour
    {
        [RangeAttribute(0, 100)]
        public float Progress = 0;
        [RangeAttribute(0, 100)]
        public int speed = 0;
        public Image FillImage;
        public TextMeshProUGUI PercentText;
        public bool IsAnimating;
        public bool Loop;
        public bool Reverse;

        void Start()
        {
            ShowInitialValue();
        }

        void Update()
        {
            AnimateProgress();
        }

        public void ShowInitialValue()
        {
            if (IsAnimating == false)
            {
                FillImage.fillAmount = Progress / 100;
                // The int cast truncates, so 99.9 displays as 99%.
                PercentText.text = ((int)Progress).ToString("F0") + "%";
            }
        }

        public void AnimateProgress()
        {
            if (IsAnimating == true)
            {
                // A step can overshoot the bound. For example, 99.5 plus 10 × 0.1 gives 100.5, and
                // after that, without Loop, Progress no longer changes.
                if (Progress <= 100 && Reverse == false)
                {
                    Progress += speed * Time.deltaTime;
                }

                else if (Progress >= 0 && Reverse == true)
                {
                    Progress -= speed * Time.deltaTime;
                }

                // With Loop, reaching either end jumps to the opposite end; a speed of zero never
                // wraps.
                if (Progress >= 100 && speed != 0 && Loop == true && Reverse == false)
                {
                    Progress = 0;
                }

                else if (Progress <= 0 && speed != 0 && Loop == true && Reverse == true)
                {
                    Progress = 100;
                }

                FillImage.fillAmount = Progress / 100;
                PercentText.text = ((int)Progress).ToString("F0") + "%";
            }
        }

        public void UpdateDisplay()
        {
            FillImage.fillAmount = Progress / 100;
            PercentText.text = ((int)Progress).ToString("F0") + "%";
        }
    }
}
