/*
 * Styles a slider's background, fill, handle and up to two TextMeshPro labels from the shared
 * UIManager, picking colours by the manager's sliderColors theme. Awake loads the manager from
 * Resources when none is assigned and styles once through StartUpdate. LateUpdate then restyles on
 * each call in the editor while a manager exists. That restyle sets inited and a call outside the
 * editor clears it, and StartUpdate only acts while it is false. UseLabel and UseSecondaryLabel
 * decide whether the hidden label references are touched at all.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Michsky.UI.ModernUIPack
{
    [ExecuteInEditMode]
    public class UIManagerSlider : MonoBehaviour
    {
        [HeaderAttribute("SETTINGS")]
        public UIManager Manager;
        public bool UseLabel;
        public bool UseSecondaryLabel;

        [HeaderAttribute("RESOURCES")]
        public Image BackgroundImage;
        public Image FillImage;
        public Image HandleImage;
        /// <summary>
        /// Hidden in the Inspector yet serialized. It is only read when UseLabel is on, so it may
        /// stay empty otherwise; the same holds for SecondaryLabelText with UseSecondaryLabel.
        /// </summary>
        [HideInInspector] public TextMeshProUGUI LabelText;
        [HideInInspector] public TextMeshProUGUI SecondaryLabelText;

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
                UpdateSlider();
            }
        }

        public void CheckEditorUpdate()
        {
            if (Manager != null)
            {
                if (Application.isEditor == true && Manager != null)
                {
                    inited = true;
                    UpdateSlider();
                    return;
                }

                inited = false;
            }
        }

        void UpdateSlider()
        {
            try
            {
                // BASIC uses one colour for the fill, the handle and the label, while CUSTOM
                // splits them. If sliderColors matches neither value, nothing is changed.
                if (Manager.sliderColors == UIManager.ThemeType.BASIC)
                {
                    BackgroundImage.color = Manager.sliderBackgroundColor;
                    FillImage.color = Manager.sliderColor;
                    HandleImage.color = Manager.sliderColor;

                    if (UseLabel == true)
                    {
                        // Only RGB comes from the manager and the label keeps its own alpha.
                        // Example: sliderColor (1, 0, 0, 1) on a label with alpha 0.5 gives (1, 0,
                        // 0, 0.5).
                        LabelText.color = new Color(Manager.sliderColor.r, Manager.sliderColor.g, Manager.sliderColor.b, LabelText.color.a);
                        LabelText.font = Manager.sliderFont;
                        LabelText.fontSize = Manager.sliderFontSize;
                    }

                    if (UseSecondaryLabel == true)
                    {
                        // The secondary label takes pageIconDefaultColor with its own alpha kept.
                        // It gets the slider font but, unlike the main label, no font size.
                        SecondaryLabelText.color = new Color(Manager.pageIconDefaultColor.r, Manager.pageIconDefaultColor.g, Manager.pageIconDefaultColor.b, SecondaryLabelText.color.a);
                        SecondaryLabelText.font = Manager.sliderFont;
                    }
                }

                else if (Manager.sliderColors == UIManager.ThemeType.CUSTOM)
                {
                    BackgroundImage.color = Manager.sliderBackgroundColor;
                    FillImage.color = Manager.sliderColor;
                    // In this branch the handle takes sliderFillColor while the fill takes
                    // sliderColor.
                    HandleImage.color = Manager.sliderFillColor;

                    if (UseLabel == true)
                    {
                        // Same alpha-keeping rule as the BASIC branch, but the RGB comes from
                        // sliderTextColor.
                        LabelText.color = new Color(Manager.sliderTextColor.r, Manager.sliderTextColor.g, Manager.sliderTextColor.b, LabelText.color.a);
                        LabelText.font = Manager.sliderFont;
                        LabelText.fontSize = Manager.sliderFontSize;
                    }

                    if (UseSecondaryLabel == true)
                    {
                        SecondaryLabelText.color = new Color(Manager.pageIconDefaultColor.r, Manager.pageIconDefaultColor.g, Manager.pageIconDefaultColor.b, SecondaryLabelText.color.a);
                        SecondaryLabelText.font = Manager.sliderFont;
                    }
                }
            }

            catch { }
        }
    }
}
