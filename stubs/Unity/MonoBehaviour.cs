// Stand-in for Unity's MonoBehaviour, coroutines and player loop. FrameDriver (not in Unity) is what the
// host and the tests call to run frames: Start, Update, coroutines and Invoke timers, LateUpdate, OnGUI,
// then the Destroy queue. Lifecycle methods are found by name (any accessibility, base classes too).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, enabledState;
        [NonSerialized] internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<(string name, float at)> invokes = new List<(string, float)>();

        internal void Activate()
        {
            if (!awoken) { awoken = true; FrameDriver.Message(this, "Awake"); }
            if (enabled && !enabledState && !destroyed && gameObject.activeInHierarchy) { enabledState = true; FrameDriver.Message(this, "OnEnable"); }
        }
        internal void Deactivate(bool stopCoroutines)
        {
            // No OnDisable message is sent here or when a behaviour is destroyed, unlike Unity,
            // which calls OnDisable when a behaviour's game object is deactivated or the behaviour
            // is destroyed.
            enabledState = false;
            if (stopCoroutines) { foreach (var c in coroutines) c.done = true; coroutines.Clear(); }
        }

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)FrameDriver.FindMethod(GetType(), methodName).Invoke(this, null), methodName);
        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, methodName = methodName, routine = routine };
            coroutines.Add(co);
            co.Advance();
            return co;
        }
        public void StopCoroutine(string methodName) { foreach (var c in coroutines.Where(c => c.methodName == methodName)) c.done = true; }

        public void Invoke(string methodName, float time) => invokes.Add((methodName, Time.time + time));
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.name == methodName);
        public bool IsInvoking(string methodName) => invokes.Any(i => i.name == methodName);

        internal void Tick()
        {
            var due = invokes.Where(i => i.at <= Time.time + 1e-5f).ToList();
            foreach (var inv in due) invokes.Remove(inv);
            foreach (var inv in due) if (!destroyed) FrameDriver.Message(this, inv.name);
            foreach (var co in coroutines.ToArray()) if (!co.done && co.frame != Time.frameCount) co.Advance();
            coroutines.RemoveAll(c => c.done);
        }
    }

    public sealed class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitUntil { internal Func<bool> predicate; public WaitUntil(Func<bool> predicate) { this.predicate = predicate; } }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int frame = -1;
        internal bool done;

        // Runs the coroutine up to its next yield (WaitForSeconds, WaitUntil or one frame).
        internal void Advance()
        {
            frame = Time.frameCount;
            try
            {
                // Only WaitForSeconds and WaitUntil hold a coroutine back. Any other yielded
                // value, including a Coroutine from StartCoroutine or a nested IEnumerator, waits
                // just one frame. Unity instead waits until a yielded Coroutine has finished.
                if (wait is WaitForSeconds ? Time.time + 1e-5f < resumeAt : wait is WaitUntil w && !w.predicate()) return;
                if (!routine.MoveNext()) { done = true; return; }
                wait = routine.Current;
                if (wait is WaitForSeconds s) resumeAt = Time.time + s.seconds;
            }
            catch (Exception e) { done = true; Debug.LogException(e, owner); }
        }
    }

    public static class FrameDriver
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly ConcurrentDictionary<(Type, string), MethodInfo> methods = new ConcurrentDictionary<(Type, string), MethodInfo>();

        // One frame: pending Start, Update, Invoke timers and coroutines, LateUpdate, OnGUI, then destroys.
        public static void Step(float deltaTime)
        {
            Time.Advance(deltaTime);
            var list = behaviours.ToArray();
            foreach (var b in list)
                if (!b.destroyed && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    if (Message(b, "Start") is IEnumerator e) b.StartCoroutine(e);
                }
            foreach (var b in list) if (b.started && !b.destroyed && b.isActiveAndEnabled) Message(b, "Update");
            foreach (var b in list) if (!b.destroyed) b.Tick();
            foreach (var b in list) if (b.started && !b.destroyed && b.isActiveAndEnabled) Message(b, "LateUpdate");
            GUILayout.BeginFrame();
            foreach (var b in list) if (b.started && !b.destroyed && b.isActiveAndEnabled) Message(b, "OnGUI");
            GUILayout.EndFrame(); Input.EndFrame();
            foreach (var o in destroyQueue.ToArray()) { destroyQueue.Remove(o); DestroyNow(o); }
        }

        public static void RunFor(float seconds, float step = 0.02f, bool realTime = false)
        {
            int n = (int)Math.Ceiling(seconds / step - 1e-4);
            for (int i = 0; i < n; i++) { Step(step); if (realTime) Thread.Sleep((int)(step * 1000)); }
        }

        public static bool RunUntil(Func<bool> condition, float timeoutSeconds, float step = 0.02f, bool realTime = false)
        {
            for (float t = 0; t < timeoutSeconds; t += step)
            {
                if (condition()) return true;
                Step(step);
                if (realTime) Thread.Sleep((int)(step * 1000));
            }
            return condition();
        }

        // Destroys every object and clears time, the Resources registry, the quit flag and the log lines.
        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform._parent == null) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); destroyQueue.Clear();
            Time.Reset(); Resources.Clear(); Application.QuitRequested = false;
            SceneManager.LastLoadedScene = null; Debug.ClearLines();
        }

        internal static MethodInfo FindMethod(Type type, string name) => methods.GetOrAdd((type, name), k =>
        {
            for (var t = k.Item1; t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == k.Item2 && m.GetParameters().Length == 0) return m;
            return null;
        });

        // Calls the method if there is one; an exception in a behaviour is logged and the frame goes on.
        internal static object Message(MonoBehaviour b, string name)
        {
            try { return FindMethod(b.GetType(), name)?.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException, b); return null; }
        }

        internal static void Activation(GameObject g, bool on)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
                if (!b.destroyed) { if (on) b.Activate(); else b.Deactivate(true); }
            foreach (var t in g.transform.children.ToArray())
                if (t.gameObject.active) Activation(t.gameObject, on);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                foreach (var b in g.components.OfType<MonoBehaviour>().ToArray()) Kill(b);
                foreach (var t in g.transform.children.ToArray()) DestroyNow(t.gameObject);
                g.transform._parent?.children.Remove(g.transform);
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
                objects.Remove(g);
            }
            else
            {
                var c = (Component)o;
                if (c is MonoBehaviour b) Kill(b);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        static void Kill(MonoBehaviour b)
        {
            if (b.destroyed) return;
            b.Deactivate(true);
            if (b.awoken) Message(b, "OnDestroy");
            b.destroyed = true;
            b.invokes.Clear();
            behaviours.Remove(b);
        }

        internal static T[] AllObjects<T>(bool includeInactive) where T : Object =>
            objects.ToArray().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();

        internal static void Quit()
        {
            foreach (var b in behaviours.ToArray()) if (!b.destroyed && b.awoken) Message(b, "OnApplicationQuit");
        }
    }
}
