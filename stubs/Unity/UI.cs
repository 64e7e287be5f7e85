// Stand-in for Unity's UI (UnityEngine.UI), UnityEvents (UnityEngine.Events) and the event-system
// interfaces (UnityEngine.EventSystems). Nothing is drawn; the host side of a click or an edit is
// Button.onClick.Invoke(), InputField.text = .. then onEndEdit.Invoke(text) (which ends the field's focus before
// the listeners run, as in Unity), Slider.value = ..
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();
        protected void Add(Delegate d) => calls.Add(d);
        protected void Remove(Delegate d) => calls.RemoveAll(c => c.Equals(d));
        protected Delegate[] Snapshot() => calls.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction d in Snapshot()) d(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        /// <summary>
        /// This generic event has no RemoveListener, unlike Unity's UnityEvent&lt;T0&gt;.
        /// </summary>
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> d in Snapshot()) d(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public Vector2 delta { get; set; }
    }
    public interface ISelectHandler { void OnSelect(BaseEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        /// <summary>
        /// Defaults to false in this stub, unlike Unity's Graphic, where raycastTarget starts as
        /// true.
        /// </summary>
        public virtual bool raycastTarget { get; set; }
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced }
        float fill = 1f;
        public Sprite sprite { get; set; }
        public Type type { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp(value, 0f, 1f); }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        /// <summary>
        /// Defaults to false in this stub, unlike Unity's Text, where rich text is on by default.
        /// </summary>
        public bool supportRichText { get; set; }
    }

    public class Outline : MonoBehaviour
    {
        public Color effectColor { get; set; }
        public Vector2 effectDistance { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        // Selecting sends OnSelect to the object's ISelectHandler components, as the EventSystem does.
        public virtual void Select()
        {
            foreach (var h in GetComponents<ISelectHandler>()) h.OnSelect(new BaseEventData());
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class InputField : Selectable, ISelectHandler
    {
        public enum ContentType { Standard, IntegerNumber }
        public enum LineType { SingleLine }

        string value = "";
        bool focused;
        public UnityEvent<string> onEndEdit { get; set; } = new UnityEvent<string>();
        public Text textComponent { get; set; }
        public ContentType contentType { get; set; }
        public LineType lineType { get; set; }
        public int characterLimit { get; set; }
        public int caretPosition { get; set; }
        public int selectionAnchorPosition { get; set; }
        public int selectionFocusPosition { get; set; }
        public bool isFocused => focused;
        public InputField() => onEndEdit.AddListener(_ => focused = false);

        // As in Unity, a set text is made single-line, validated by the content type and cut at the limit.
        public string text
        {
            get => value;
            set
            {
                string v = (value ?? "").Replace("\n", "").Replace("\t", "");
                if (contentType == ContentType.IntegerNumber) v = new string(v.Where((c, i) => char.IsDigit(c) || (c == '-' && i == 0)).ToArray());
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                this.value = v;
                ForceLabelUpdate();
            }
        }
        public void ForceLabelUpdate() { if (textComponent) textComponent.text = value; }
        public void OnSelect(BaseEventData eventData) => focused = true;
    }

    public class Slider : Selectable
    {
        float min, max = 1f, current;
        bool whole;
        public float minValue { get => min; set { if (min == value) return; min = value; Set(current); } }
        public float maxValue { get => max; set { if (max == value) return; max = value; Set(current); } }
        public bool wholeNumbers { get => whole; set { if (whole == value) return; whole = value; Set(current); } }
        public virtual float value { get => current; set => Set(value); }
        void Set(float input) => Set(input, true);
        /// <summary>
        /// sendCallback is ignored and there is no onValueChanged event, unlike Unity's Slider,
        /// which invokes onValueChanged when the value changes and sendCallback is true.
        /// </summary>
        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, min, max);
            current = whole ? Mathf.Round(v) : v;
        }
    }
}
