/*
 * Copies a ProgressBar's text into a second label and switches a radial fill animation at a
 * threshold. ApplyColors caches the sibling ProgressBar and Animator, so it must run before
 * UpdateProgress, which Update calls every frame.
 */
using UnityEngine;
using TMPro;

namespace Michsky.UI.ModernUIPack
{
    public class PBFilled : MonoBehaviour
    {
        [HeaderAttribute("RESOURCES")]
        public TextMeshProUGUI SourceText;
        public TextMeshProUGUI TargetText;

        ProgressBar progressBar;
        Animator pbAnim;

        [HeaderAttribute("SETTINGS")]
        [RangeAttribute(0, 100)]
        public int Threshold = 50;
        public Color SourceColor = new Color(0, 0, 0, 255);
        public Color TargetColor = new Color(255, 255, 255, 255);

        // Start is called before the first frame update
        void Start()
        {
            ApplyColors();
        }

        public void ApplyColors()
        {
            progressBar = gameObject.GetComponent<ProgressBar>();
            pbAnim = gameObject.GetComponent<Animator>();

            SourceText.color = SourceColor;
            TargetText.color = TargetColor;
        }

        // Update is called once per frame
        void Update()
        {
            UpdateProgress();
        }

        public void UpdateProgress()
        {
            if (progressBar.Progress >= Threshold)
            {
                pbAnim.Play("Radial PB Filled");
            }

            // At exactly Threshold both branches run, and the Empty state, played last, wins. For
            // example, with Threshold 50, Progress 50 shows Empty and Progress 50.1 shows Filled.
            if (progressBar.Progress <= Threshold)
            {
                pbAnim.Play("Radial PB Empty");
            }

            TargetText.text = SourceText.text;
        }
    }
}
