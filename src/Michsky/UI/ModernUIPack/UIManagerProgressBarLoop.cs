/*
 * Applies the shared UIManager's progress colours to a looping progress bar's fill image and, when
 * enabled, to its background image. Awake loads the manager from Resources if none is assigned and
 * styles the bar once through StartUpdate. LateUpdate then restyles it on every call while running
 * in the editor with a manager set, without reading the manager's onEditMode switch. The inited
 * flag turns true after such a restyle and false when running outside the editor, and StartUpdate
 * only styles while it is false.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Michsky.UI.ModernUIPack
{
    [ExecuteInEditMode]
    public class UIManagerProgressBarLoop : MonoBehaviour
    {
        [HeaderAttribute("SETTINGS")]
        public UIManager Manager;
        public bool UseBackgroundColor;
        public bool UseAltBackgroundColor;

        [HeaderAttribute("RESOURCES")]
        public Image FillImage;
        /// <summary>
        /// Hidden in the Inspector but still serialized as a public field. It is only touched when
        /// UseBackgroundColor is on.
        /// </summary>
        [HideInInspector] public Image BackgroundImage;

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
                enabled = true;
                UpdateProgressBar();
            }
        }

        public void CheckEditorUpdate()
        {
            if (Manager != null)
            {
                if (Application.isEditor == true && Manager != null)
                {
                    inited = true;
                    UpdateProgressBar();
                    return;
                }

                // Reached only outside the editor, which lets the next StartUpdate call style
                // again.
                inited = false;
            }
        }

        void UpdateProgressBar()
        {
            try
            {
                FillImage.color = Manager.progressFillColor;

                // Example: UseBackgroundColor true and UseAltBackgroundColor false gives
                // progressSecondaryColor. With UseBackgroundColor false, the background keeps
                // whatever colour it already had.
                if (UseBackgroundColor)
                {
                    if (UseAltBackgroundColor)
                        BackgroundImage.color = Manager.progressBackgroundColor;

                    else
                        BackgroundImage.color = Manager.progressSecondaryColor;
                }
            }

            catch { }
        }
    }
}
