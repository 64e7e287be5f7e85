// Stands in for TextMesh Pro (TMPro): the text, font and input-field members the ModernUIPack files use.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public class TextMeshProUGUI : Graphic
    {
        public TMP_FontAsset font;
        public float fontSize;
        public string text = "";
    }

    public class TMP_InputField : Selectable
    {
        public string text = "";
    }
}
