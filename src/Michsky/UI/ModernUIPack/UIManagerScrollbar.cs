/*
 * Keeps a scrollbar's background and handle images coloured from the shared UIManager. Awake fills
 * an empty Manager slot from Resources and styles once through StartUpdate. LateUpdate then
 * restyles on each call while in the editor with a manager set, and marks inited so that
 * StartUpdate stays idle. A call outside the editor clears inited again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Michsky.UI.ModernUIPack
{
    [ExecuteInEditMode]
    public class UIManagerScrollbar : MonoBehaviour
    {
        [HeaderAttribute("SETTINGS")]
        public UIManager Manager;

        [HeaderAttribute("RESOURCES")]
        public Image BackgroundImage;
        /// <summary>
        /// This image receives the scrollbarHandle colour.
        /// </summary>
        public Image FillImage;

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
                UpdateScrollbar();
            }
        }

        public void CheckEditorUpdate()
        {
            if (Manager != null)
            {
                if (Application.isEditor == true && Manager != null)
                {
                    inited = true;
                    UpdateScrollbar();
                    return;
                }

                inited = false;
            }
        }

        void UpdateScrollbar()
        {
            // If either image is unassigned, the catch below swallows the error. BackgroundImage
            // is set first, so a missing FillImage still leaves the background coloured.
            try
            {
                BackgroundImage.color = Manager.scrollbarBackgroundNormal;
                FillImage.color = Manager.scrollbarHandle;
            }

            catch { }
        }
    }
}
