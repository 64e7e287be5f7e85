/*
 * Applies the shared UIManager's tooltip background colour and its text colour, font and size to a
 * tooltip. Awake fills an empty Manager slot from Resources and styles once through StartUpdate.
 * LateUpdate then restyles on every call in the editor while a manager is set, and marks inited so
 * that StartUpdate stays idle. A call outside the editor clears inited again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Michsky.UI.ModernUIPack
{
    [ExecuteInEditMode]
    public class UIManagerTooltip : MonoBehaviour
    {
        [HeaderAttribute("SETTINGS")]
        public UIManager Manager;

        [HeaderAttribute("RESOURCES")]
        public Image BackgroundImage;
        /// <summary>
        /// Receives the colour, font and font size. If it is left unassigned, styling stops after
        /// the background.
        /// </summary>
        public TextMeshProUGUI text;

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
                UpdateTooltip();
            }
        }

        public void CheckEditorUpdate()
        {
            if (Manager != null)
            {
                if (Application.isEditor == true && Manager != null)
                {
                    inited = true;
                    UpdateTooltip();
                    return;
                }

                inited = false;
            }
        }

        void UpdateTooltip()
        {
            // A failure at any assignment is swallowed, so the assignments before it stay applied.
            try
            {
                BackgroundImage.color = Manager.tooltipBackgroundColor;
                text.color = Manager.tooltipTextColor;
                text.font = Manager.tooltipFont;
                text.fontSize = Manager.tooltipFontSize;
            }

            catch { }
        }
    }
}
