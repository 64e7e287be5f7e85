// Stand-in for Unity's asset and component types used by the program: Texture/Texture2D (LoadImage
// decodes PNG/JPG with StbImageSharp for the size; pixels are not kept), Sprite, Font, Material (plain
// name/color), Animator (keeps the state last played), Canvas, CanvasGroup, plus the engine's enums and
// inspector attributes.
using System;
using StbImageSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height) { }
        public void SetPixel(int x, int y, Color color) { }
        public void Apply() { }
    }

    public static class ImageConversion
    {
        // Takes the size of PNG/JPG data; false if it is not an image.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            ImageResult img;
            try { img = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            tex.width = img.Width; tex.height = img.Height;
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public sealed class Font : Object { }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => name == state;
    }

    public class Animator : Behaviour
    {
        string state; // the state last played (no animation runs)
        public void Play(string stateName) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = state };
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour { public float alpha { get; set; } = 1f; }

    public enum HideFlags { HideInHierarchy = 1 }
    public enum TextAnchor { MiddleLeft, MiddleCenter, MiddleRight }
    public enum FontStyle { Normal, Bold }
    public enum HorizontalWrapMode { Overflow }
    public enum VerticalWrapMode { Overflow }
    public enum TextureFormat { RGBA32 }
    public enum DeviceType { Desktop }
    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer }
    public enum KeyCode { Escape }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    // AddComponent adds the required components first.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
