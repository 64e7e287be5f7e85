/*
 * Drives a text field's label animation and a companion result panel. The Animator on the same
 * GameObject is kept in the In state while the TMP_InputField holds text or the field is active,
 * and in the Out state otherwise. Start reads the initial text once, and Update re-checks it every
 * frame. A pointer click marks the field active and shows ResultPanel, and FieldTrigger hides the
 * panel and clears the active flag. IsActive is the shared state that keeps an empty field in In
 * between the click and FieldTrigger.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

namespace Michsky.UI.ModernUIPack
{
    public class CustomInputField : MonoBehaviour, IPointerClickHandler
    {
        [HeaderAttribute("RESOURCES")]
        public GameObject ResultPanel;
        [HideInInspector] public TMP_InputField InputField;
        [HideInInspector] public Animator FieldAnimator;
        [HideInInspector] public bool IsActive = false;
        [HideInInspector] public bool IsEmpty = true;
        [HideInInspector] public string InStateName = "In";
        [HideInInspector] public string OutStateName = "Out";

        private void Start()
        {
            InitializeField();
        }

        public void InitializeField()
        {
            // Both components are fetched from this GameObject, so this must run before
            // UpdateFieldState or any other member that uses them; Start does this before the
            // first Update.
            FieldAnimator = gameObject.GetComponent<Animator>();
            InputField = gameObject.GetComponent<TMP_InputField>();

            // This is true only for empty text, so any initial character sets IsEmpty to false and
            // the field starts in the In state.
            if (InputField.text.Length == 0 || InputField.text.Length <= 0)
            {
                IsEmpty = true;
            }

            else
            {
                IsEmpty = false;
            }

            if (IsEmpty == true)
            {
                FieldAnimator.Play(OutStateName);
            }

            else
            {
                FieldAnimator.Play(InStateName);
            }
        }

        void Update()
        {
            UpdateFieldState();
        }

        public void UpdateFieldState()
        {
            // Any text forces the In state every frame, even while the field is inactive.
            if (InputField.text.Length == 1 || InputField.text.Length >= 1)
            {
                IsEmpty = false;
                FieldAnimator.Play(InStateName);
            }

            else
            {
                // An empty but active field keeps the In state that Animate played, and IsEmpty is
                // not set back to true here.
                if (IsActive == false)
                {
                    FieldAnimator.Play(OutStateName);
                }
            }
        }

        public void Animate()
        {
            IsActive = true;
            FieldAnimator.Play(InStateName);
            ResultPanel.SetActive(true);
        }

        public void FieldTrigger()
        {
            // Both branches hide the panel and clear IsActive. Only the empty case plays Out
            // immediately; a non-empty field stays in In through Update.
            if (IsEmpty == true)
            {
                FieldAnimator.Play(OutStateName);
                ResultPanel.SetActive(false);
                IsActive = false;
            }

            else
            {
                ResultPanel.SetActive(false);
                IsActive = false;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Animate();
        }
    }
}
