/*
 * Copies the progress bar styling held by a shared UIManager onto a fill image, a background image
 * and a TextMeshPro label. Awake fills an empty Manager slot from Resources and styles the bar
 * once through StartUpdate. After that, LateUpdate, which ExecuteInEditMode also lets run in the
 * editor, restyles the bar on each call while the manager's onEditMode is on. The inited flag
 * links the two paths: once LateUpdate has restyled the bar, StartUpdate does nothing until
 * onEditMode is turned off.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Michsky.UI.ModernUIPack
{
    [ExecuteInEditMode]
    public class UIManagerProgressBar : MonoBehaviour
    {
        [HeaderAttribute("SETTINGS")]
        public UIManager Manager;

        [HeaderAttribute("RESOURCES")]
        public Image FillImage;
        public Image BackgroundImage;
        public TextMeshProUGUI LabelText;

        bool inited = false;

        void OnEnable()
        {
            LoadManager();
        }

        void Awake()
        {
            // Awake runs before OnEnable, so an empty slot is filled here before the first styling.
            LoadManager();
            StartUpdate();
        }

        void LateUpdate()
        {
            CheckEditorUpdate();
        }

        public void LoadManager()
        {
            if (Manager == null)
            {
                // A throw from Load is swallowed so the warning check below still runs.
                try { Manager = Resources.Load<UIManager>("MUIP Manager"); }

                catch { }

                // Load gives null, without throwing, when the asset is missing.
                if (Manager == null)
                    Debug.LogWarning("No UI Manager found. Assign it manually, otherwise you'll get errors about it.", this);
            }
        }

        public void StartUpdate()
        {
            if (!inited)
            {
                // Turns the component back on, so LateUpdate runs again even if the component had
                // been disabled.
                enabled = true;
                UpdateProgressBar();
            }
        }

        public void CheckEditorUpdate()
        {
            // Outside the editor this whole block is skipped, so inited keeps whatever value it
            // last had.
            if (Application.isEditor == true && Manager != null)
            {
                if (Manager.onEditMode == true)
                {
                    inited = true;
                    UpdateProgressBar();
                    return;
                }

                else
                    inited = false;
            }
        }

        void UpdateProgressBar()
        {
            // Any exception, such as one from an unassigned image, label or Manager, is swallowed.
            // Assignments before the failing one stay applied and the ones after it are skipped.
            try
            {
                FillImage.color = Manager.progressFillColor;
                BackgroundImage.color = Manager.progressBackgroundColor;
                LabelText.color = Manager.percentColor;
                LabelText.font = Manager.percentFont;
                LabelText.fontSize = Manager.percentSize;
            }

            catch { }
        }
    }
}
