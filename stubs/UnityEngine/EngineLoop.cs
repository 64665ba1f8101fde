// Stands in for Unity's player loop (not a Unity API): the host and tests drive frames through it.
// Order per frame: Time advances, pending Starts, 2D trigger messages, Update, Invoke timers, coroutines,
// Animators, LateUpdate, OnGUI, end-of-frame destroys, then a pending scene load. Lifecycle
// methods are found by reflection whatever their access modifier, and cached per type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class Invocation { public MonoBehaviour target; public string method; public float time; }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        internal static bool building, inFrame;
        internal static int suppressWake;
        internal static string pendingScene;
        internal static AsyncOperation pendingOperation;
        /// <summary>Service callbacks that arrive on the next frame, as a real SDK's do.</summary>
        internal static List<Action> nextFrame = new List<Action>();

        /// <summary>True once Application.Quit was called.</summary>
        public static bool HasQuit { get; internal set; }

        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); behaviours.Clear(); nextFrame.Clear(); invokes.Clear(); coroutines.Clear(); pendingDestroys.Clear();
            building = inFrame = false; suppressWake = 0; pendingScene = null; pendingOperation = null; HasQuit = false;
            Time.Reset();
            Input.Clear();
            Resources.registry.Clear();
            Camera.all.Clear(); Collider2D.all.Clear();
            SceneManager.activeScene = "";
            PlayerPrefs.Reload();
        }

        public static void RunFrame(float deltaTime)
        {
            inFrame = true;
            try
            {
                Time.Advance(deltaTime);
                var arrived = nextFrame.ToArray();
                nextFrame.Clear();
                foreach (var a in arrived) a();
                var snapshot = behaviours.ToArray();
                foreach (var b in snapshot)
                    if (b is MonoBehaviour mb && mb.isLive && !mb.started && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
                // No FixedUpdate or fixed physics step runs anywhere in this loop, unlike Unity's
                // player loop. 2D trigger messages go out once per frame here instead.
                Physics2D.SendTriggers();
                foreach (var b in snapshot)
                    if (b is MonoBehaviour mb && mb.isLive && mb.started && !mb.destroyed) Call(mb, "Update");
                foreach (var inv in invokes.ToArray())
                {
                    if (inv.time > Time.time || !invokes.Contains(inv)) continue;
                    if (!inv.target) { invokes.Remove(inv); continue; }
                    invokes.Remove(inv);
                    if (!CallByName(inv.target, inv.method, null))
                        Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
                }
                foreach (var c in coroutines.ToArray())
                    if (!c.done && c.Ready) c.Step();
                foreach (var b in behaviours.ToArray())
                    if (b is Animator a && a.isLive && !a.destroyed) a.Update(Time.deltaTime);
                foreach (var b in behaviours.ToArray())
                    if (b is MonoBehaviour mb && mb.isLive && mb.started && !mb.destroyed) Call(mb, "LateUpdate");
                // OnGUI is called once per frame here, whereas Unity calls it once per GUI event,
                // at least for layout and repaint.
                foreach (var b in behaviours.ToArray())
                    if (b is MonoBehaviour mb && mb.isLive && mb.started && !mb.destroyed) Call(mb, "OnGUI");
                foreach (var d in pendingDestroys.ToArray())
                    if (d.time <= Time.time) { pendingDestroys.Remove(d); DestroyNow(d.obj); }
                Input.Clear();
            }
            finally { inFrame = false; }
            if (pendingOperation != null)
            {
                // An async load jumps to 0.9 progress on its first frame. Once activation is
                // allowed, the scene loads at that frame's end, rather than loading gradually as
                // in Unity.
                pendingOperation.progress = 0.9f;
                if (pendingOperation.allowSceneActivation)
                {
                    var op = pendingOperation;
                    pendingOperation = null;
                    SceneManager.LoadNow(pendingScene);
                    pendingScene = null;
                    op.progress = 1; op.isDone = true;
                }
            }
            else if (pendingScene != null) { var s = pendingScene; pendingScene = null; SceneManager.LoadNow(s); }
        }

        /// <summary>Runs frames of <paramref name="step"/> seconds (unscaled) until that much time has passed.</summary>
        public static void Run(float seconds, float step = 1f / 30f)
        {
            for (float t = 0; t < seconds - 1e-5f; t += step) RunFrame(Math.Min(step, seconds - t));
        }

        public static void Quit()
        {
            foreach (var mb in LiveBehaviours()) CallWith(mb, "OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        public static void Pause(bool paused)
        {
            foreach (var mb in LiveBehaviours()) CallWith(mb, "OnApplicationPause", paused);
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            behaviours.OfType<MonoBehaviour>().Where(mb => !mb.destroyed && mb.gameObject.InScene && mb.gameObject.activeInHierarchy).ToArray();

        /// <summary>Every live scene object, inactive ones too, in creation order (prefabs excluded).</summary>
        public static List<GameObject> AllObjects() => objects.Where(g => g.InScene).ToList();

        public static GameObject FindByPath(string path) => AllObjects().FirstOrDefault(g => PathOf(g.transform) == path);

        public static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        /// <summary>Takes a hierarchy out of the scene and makes it an asset (a prefab): it never wakes,
        /// updates or is found, and Instantiate copies it into the scene. Made by a scene builder, it
        /// ends with that scene; otherwise it stays. Build it under its root so that nothing wakes.</summary>
        public static void MakePrefab(GameObject root)
        {
            root.transform.SetParent(null, true);
            root.isPrefab = true;
            root.dontDestroy = !building;
        }

        // ---- Lifecycle ----
        internal static bool CanWake(GameObject go) => !building && suppressWake == 0 && go.InScene;

        internal static void RefreshHierarchy(GameObject go)
        {
            foreach (var c in go.components.ToArray()) if (c is Behaviour b) b.Refresh();
            foreach (var child in go.transform.children.ToArray()) RefreshHierarchy(child.gameObject);
        }

        internal static void WakeHierarchy(GameObject root) => RefreshHierarchy(root);

        // Wakes every active scene object (after a scene was built).
        internal static void WakeAll()
        {
            foreach (var go in objects.ToArray())
                if (go.InScene && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray()) if (c is Behaviour b) b.Refresh();
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) { go.activeSelfField = false; RefreshHierarchy(go); }
                EndHierarchy(go);
                go.transform.AttachTo(null);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b && b.isLive) { b.isLive = false; b.OnDisableInternal(); }
                End(c);
                c.gameObject.components.Remove(c);
            }
            else if (!(obj is Component)) obj.destroyed = true;
        }

        static void EndHierarchy(GameObject go)
        {
            foreach (var c in go.components.ToArray()) End(c);
            foreach (var child in go.transform.children.ToArray()) EndHierarchy(child.gameObject);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void End(Component c)
        {
            if (c.destroyed) return;
            if (c is Behaviour b)
            {
                if (b.awoken) Call(b, "OnDestroy");
                behaviours.Remove(b);
                if (b is MonoBehaviour mb) { StopCoroutines(mb, null); invokes.RemoveAll(i => i.target == (object)mb); }
            }
            c.destroyed = true;
            c.OnRemoved();
        }

        internal static void StopCoroutines(MonoBehaviour mb, string methodName)
        {
            foreach (var c in coroutines.ToArray())
                if (c.owner == (object)mb && (methodName == null || c.methodName == methodName)) c.Stop();
        }

        // ---- Calling methods by name ----
        static readonly Dictionary<(Type, string), MethodInfo> lifecycle = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, bool anyParameters)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && (anyParameters ? m.GetParameters().Length <= 1 : m.GetParameters().Length == 0)) return m;
            return null;
        }

        // Calls a parameterless lifecycle method (Awake, Start, Update...) if the type has one.
        internal static void Call(Behaviour b, string name) => CallWith(b, name, null);

        internal static void CallWith(Behaviour b, string name, object arg)
        {
            var key = (b.GetType(), name);
            if (!lifecycle.TryGetValue(key, out var m)) lifecycle[key] = m = FindMethod(b.GetType(), name, arg != null);
            if (m != null) Invoke(b, m, m.GetParameters().Length == 1 ? new[] { arg } : null, out _);
        }

        // SendMessage/Invoke semantics: the method with that name, passing value if it takes a parameter.
        internal static bool CallByName(MonoBehaviour target, string name, object value) => CallByName(target, name, value, out _);
        internal static bool CallByName(MonoBehaviour target, string name, object value, out object result)
        {
            result = null;
            MethodInfo m = FindMethod(target.GetType(), name, true);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            Invoke(target, m, args, out result);
            return true;
        }

        static void Invoke(object target, MethodInfo m, object[] args, out object result)
        {
            result = null;
            try { result = m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }
}
