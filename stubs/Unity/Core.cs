// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// Transform, RectTransform): objects with components, hierarchy, activation, Destroy, Instantiate and
// Unity's null semantics. Position and scale are plain values (no rotation/scale composition).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }
        public HideFlags hideFlags { get; set; }

        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public static bool operator ==(Object x, Object y) => IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);
        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj) { if (obj) FrameDriver.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) => FrameDriver.DestroyNow(obj);

        public static T FindObjectOfType<T>() where T : Object => FrameDriver.AllObjects<T>(false).FirstOrDefault();

        // Copies a GameObject with its children and components (references inside the copied tree are remapped).
        public static Object Instantiate(Object original)
        {
            var map = new Dictionary<Object, Object>();
            // Only a GameObject is accepted: a component argument fails this cast, whereas Unity
            // copies the component's GameObject and returns the copied component.
            GameObject copy = CloneTree((GameObject)original, map);
            copy.name = original.name + "(Clone)";
            foreach (var kv in map) if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
            foreach (var kv in map) if (kv.Value is MonoBehaviour b) FrameDriver.behaviours.Add(b);
            if (copy.activeInHierarchy) FrameDriver.Activation(copy, true);
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, (Transform)Activator.CreateInstance(src.transform.GetType(), true));
            g.active = src.active;
            map[src] = g; map[src.transform] = g.transform;
            foreach (var c in src.components.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g; g.components.Add(n); map[c] = n;
            }
            foreach (var child in src.transform.children)
                CloneTree(child.gameObject, map).transform.Attach(g.transform, false);
            return g;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        var v = f.GetValue(src);
                        f.SetValue(dst, v is Object o && map.TryGetValue(o, out var n) ? n : v);
                    }
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool active = true;
        public int layer { get; set; }
        public Transform transform => components[0] as Transform;

        internal GameObject(string name, Transform t)
        {
            this.name = name; t.go = this; components.Add(t); FrameDriver.objects.Add(this);
        }
        public GameObject(string name, params Type[] components) : this(name, new Transform())
        {
            foreach (var t in components) AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => !destroyed && active && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy) FrameDriver.Activation(this, !before);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(transform)) ReplaceTransform((Transform)Activator.CreateInstance(type, true));
                return transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                FrameDriver.behaviours.Add(b);
                if (activeInHierarchy) b.Activate();
            }
            return c;
        }

        void ReplaceTransform(Transform n)
        {
            var old = transform;
            n.go = this; n.localPosition = old.localPosition; n.localScale = old.localScale; n.localEulerAngles = old.localEulerAngles;
            n._parent = old._parent;
            if (old._parent != null) old._parent.children[old._parent.children.IndexOf(old)] = n;
            n.children.AddRange(old.children);
            foreach (var ch in n.children) ch._parent = n;
            components[0] = n; old.destroyed = true;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        // The first T on an active object of this subtree, depth first.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            foreach (var c in components.OfType<T>()) return c;
            foreach (var ch in transform.children) { var c = ch.gameObject.GetComponentInChildren<T>(); if (c != null) return c; }
            return default;
        }

        // Calls the named method on every MonoBehaviour of this object.
        public void SendMessage(string methodName)
        {
            bool found = false;
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
                if (FrameDriver.FindMethod(b.GetType(), methodName) != null) { found = true; FrameDriver.Message(b, methodName); }
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Global lookup: a name or a path "a/b/c" of names; active objects only.
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            foreach (var g in FrameDriver.objects.ToArray())
            {
                if (!g.activeInHierarchy) continue;
                var t = g.transform;
                int i = parts.Length - 1;
                for (; i >= 0 && t != null && t.name == parts[i]; i--) t = t._parent;
                if (i < 0) return g;
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour b && go != null && go.activeInHierarchy) { if (value) b.Activate(); else b.Deactivate(false); }
            }
        }
        public bool isActiveAndEnabled => _enabled && go != null && go.activeInHierarchy;
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }
        public Vector3 position { get => _parent == null ? localPosition : _parent.position + localPosition; set => localPosition = _parent == null ? value : value - _parent.position; }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool before = gameObject.activeInHierarchy;
            Attach(p, worldPositionStays);
            if (before != gameObject.activeInHierarchy) FrameDriver.Activation(gameObject, !before);
        }
        internal void Attach(Transform p, bool worldPositionStays)
        {
            var world = position;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
        }
        /// <summary>
        /// Matches direct children by exact name only; Unity's Transform.Find also accepts a path
        /// such as "a/b".
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
        public void SetAsLastSibling() { if (_parent == null) return; _parent.children.Remove(this); _parent.children.Add(this); }

        /// <summary>
        /// Adds Euler angles, which agrees with Unity's rotation only while every rotation is about
        /// the same single axis.
        /// </summary>
        public void Rotate(Vector3 eulers) => localEulerAngles += eulers;
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Vector3 k = axis.normalized, v = position - point;
            float r = angle * (float)Math.PI / 180, c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            position = point + v * c + Vector3.Cross(k, v) * s + k * (Vector3.Dot(k, v) * (1 - c));
            // Only the position is rotated exactly; the angles gain k × angle, which matches Unity
            // only when turning about one coordinate axis.
            localEulerAngles += k * angle;
        }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
        }
        public Vector2 offsetMax
        {
            get => offsetMin + sizeDelta;
            set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
        }
    }
}
