// Stands in for UnityEngine.GameObject, Component and Behaviour: activation with Awake/OnEnable/
// OnDisable, tags and layers, finding objects, adding and looking up components.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfField = true, dontDestroy, isPrefab;
        [NonSerialized] Transform transformField;
        /// <summary>
        /// Any string is accepted as a tag, and CompareTag and FindGameObjectsWithTag only compare
        /// strings, whereas Unity rejects a tag that is not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept as the layer, whereas Unity only accepts layers 0 to 31 and logs an
        /// error otherwise.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transformField = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transformField.go = this;
            this.components.Add(transformField);
            EngineLoop.objects.Add(this);
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public Transform transform => transformField;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy => activeSelfField && (transformField.parent == null || transformField.parent.gameObject.activeInHierarchy);
        internal bool InScene => !destroyed && !transformField.root.gameObject.isPrefab;
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            EngineLoop.RefreshHierarchy(this);
        }

        // ---- Components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = AddComponentRaw(type);
            foreach (var x in components.ToArray()) if (x is Behaviour b) b.Refresh(); // with what [RequireComponent] added
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            if (type == typeof(RectTransform) && !(transformField is RectTransform))
            {
                var rt = new RectTransform();
                transformField.ReplaceWith(rt);
                components[0] = transformField = rt;
                return rt;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return transformField;
            foreach (var req in type.GetCustomAttributes<RequireComponent>(true))
                foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null) AddComponentRaw(r);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is Behaviour beh) EngineLoop.behaviours.Add(beh);
            return c;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            result.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, result);
        }

        // ---- Finding ----
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/', 2);
            foreach (var g in EngineLoop.AllObjects())
            {
                if (g.name != parts[0] || (parts.Length > 1 && g.transform.parent != null)) continue;
                var found = parts.Length > 1 ? g.transform.Find(parts[1])?.gameObject : g;
                if (found != null && found.activeInHierarchy) return found;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => EngineLoop.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;

        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);

        internal virtual void OnRemoved() { }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        [NonSerialized] internal bool awoken, isLive;

        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; Refresh(); }
        }

        // Brings the lifecycle in line with the current state: Awake on first activation,
        // then OnEnable/OnDisable when "active and enabled" changes.
        internal void Refresh()
        {
            if (destroyed || go == null || !EngineLoop.CanWake(go)) return;
            bool active = go.activeInHierarchy;
            if (!active && this is MonoBehaviour mb) EngineLoop.StopCoroutines(mb, null);
            if (active && !awoken) { awoken = true; EngineLoop.Call(this, "Awake"); if (destroyed) return; }
            bool live = active && m_Enabled;
            if (live == isLive) return;
            isLive = live;
            if (live) OnEnableInternal(); else OnDisableInternal();
        }

        internal virtual void OnEnableInternal() => EngineLoop.Call(this, "OnEnable");
        internal virtual void OnDisableInternal() => EngineLoop.Call(this, "OnDisable");
    }
}
