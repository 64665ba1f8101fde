// Stands in for Unity's Animator family. The host describes a controller as states (clip name and
// length, loop or next state, events) and transitions on trigger/bool parameters; the frame loop
// advances it by deltaTime * speed, and events call methods by name on the Animator's GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;
        public int nameHash => Animator.StringToHash(name);
    }

    public sealed class AnimationEvent
    {
        public float time;
        public string functionName = "", stringParameter = "";
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    public class AnimationClip : Object
    {
        public float length;
        public bool isLooping;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class RuntimeAnimatorController : Object
    {
        internal class State { public AnimationClip clip; public string next; }
        internal class Transition { public string from, parameter, to; public bool value; }
        internal readonly List<State> states = new List<State>();
        internal readonly List<Transition> transitions = new List<Transition>();

        public AnimationClip[] animationClips => states.Select(s => s.clip).ToArray();

        /// <summary>Host: adds a state; the first one added is the default state.</summary>
        public void AddState(string name, float length = 1f, string next = null, bool loop = false, AnimationEvent[] events = null) =>
            states.Add(new State { clip = new AnimationClip { name = name, length = length, isLooping = loop, events = events ?? new AnimationEvent[0] }, next = next });

        /// <summary>Host: when the trigger is set (or the bool has this value), go from "from" (null = any state) to "to".</summary>
        public void AddTransition(string from, string parameter, string to, bool value = true) =>
            transitions.Add(new Transition { from = from, parameter = parameter, to = to, value = value });

        internal State Find(string name) => states.FirstOrDefault(s => s.clip.name == name);
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public int fullPathHash => stateName == null ? 0 : Animator.StringToHash("Base Layer." + stateName);
        public int shortNameHash => stateName == null ? 0 : Animator.StringToHash(stateName);
        public bool IsName(string name) => name == stateName || name == "Base Layer." + stateName;
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        [NonSerialized] RuntimeAnimatorController.State state;
        [NonSerialized] float stateTime;
        [NonSerialized] bool fresh;
        [NonSerialized] readonly Dictionary<string, object> values = new Dictionary<string, object>();
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
        public float speed = 1;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { controller = value; Restart(); }
        }

        // Unity resets the state machine and its parameters when an Animator is disabled.
        void Restart()
        {
            state = null;
            values.Clear();
            triggers.Clear();
            if (controller != null && controller.states.Count > 0) Enter(controller.states[0], 0);
        }
        internal override void OnDisableInternal() { Restart(); base.OnDisableInternal(); }

        void Enter(RuntimeAnimatorController.State s, float time) { state = s; stateTime = time; fresh = true; }
        // First use (e.g. of a fresh clone): enter the default state, keeping parameters already set (OnEnable's triggers).
        RuntimeAnimatorController.State Current { get { if (state == null && controller != null && controller.states.Count > 0) Enter(controller.states[0], 0); return state; } }

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        // ---- Parameters ----
        public AnimatorControllerParameter[] parameters => controller == null ? new AnimatorControllerParameter[0]
            : controller.transitions.GroupBy(t => t.parameter).Select(g => new AnimatorControllerParameter
            {
                name = g.Key,
                type = g.Any(t => !t.value) ? AnimatorControllerParameterType.Bool : AnimatorControllerParameterType.Trigger
            }).ToArray();
        /// <summary>
        /// Parameters come from the transitions alone: one per distinct name, typed Bool only when
        /// some transition waits for false and Trigger otherwise, so a bool only ever tested for
        /// true is reported as a trigger. Unity instead lists the controller's declared parameters,
        /// floats and ints included.
        /// </summary>
        public int parameterCount => parameters.Length;

        /// <summary>
        /// Names are not checked against the controller here, whereas Unity warns that a parameter
        /// does not exist. A trigger on any name stays set until a transition consumes it or the
        /// Animator restarts.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => values[name] = value;
        public bool GetBool(string name) => values.TryGetValue(name, out var v) && v is bool b && b;

        // ---- States ----
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) =>
            Play(StringToHash(stateName), layer, normalizedTime);
        // A hash of 0 keeps the current state and only sets its time, as in Unity.
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // The layer argument is ignored, since there is one layer. The state is entered at
            // once, so GetCurrentAnimatorStateInfo reports it straight away, whereas Unity applies
            // Play on the Animator's next update.
            var s = stateNameHash == 0 ? Current : controller?.states.FirstOrDefault(x => StringToHash(x.clip.name) == stateNameHash || StringToHash("Base Layer." + x.clip.name) == stateNameHash);
            if (s == null) { Debug.LogWarning("Animator.Play: state not found"); return; }
            Enter(s, float.IsNegativeInfinity(normalizedTime) ? 0 : normalizedTime * s.clip.length);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = Current;
            if (s == null) return default;
            return new AnimatorStateInfo
            {
                stateName = s.clip.name, length = s.clip.length,
                normalizedTime = s.clip.length > 0 ? stateTime / s.clip.length : 1
            };
        }

        /// <summary>Advances the state machine by deltaTime * speed (the frame loop calls this).</summary>
        public void Update(float deltaTime)
        {
            if (Current == null) return;
            float step = Math.Max(0, deltaTime * speed);
            for (int guard = 0; guard < 100 && !destroyed; guard++)
            {
                // Transitions switch at once, with no blend duration or exit time as Unity's have.
                // Each one taken restarts the pass, so a chain resolves within one Update.
                if (TakeTransition()) continue;
                var s = state;
                float from = stateTime, to = stateTime + step;
                bool ends = !s.clip.isLooping && s.next != null && to >= s.clip.length;
                if (ends) to = Math.Max(from, s.clip.length);
                FireEvents(s.clip, from, to);
                fresh = false;
                step -= to - from;
                if (state != s) continue;
                stateTime = to;
                if (!ends) return;
                Enter(controller.Find(s.next) ?? s, 0);
                if (step <= 0) return;
            }
        }

        bool TakeTransition()
        {
            foreach (var t in controller.transitions)
            {
                if (t.from != null && t.from != state.clip.name) continue;
                bool trigger = t.value && triggers.Contains(t.parameter);
                if (!trigger && !(values.TryGetValue(t.parameter, out var v) && v is bool b && b == t.value)) continue;
                var target = controller.Find(t.to);
                if (target == null || (t.from == null && target == state)) continue;
                if (trigger) triggers.Remove(t.parameter);
                Enter(target, 0);
                return true;
            }
            return false;
        }

        // Events whose time falls in (from, to] of the state's timeline (every cycle when looping);
        // an event at time 0 fires when the state is entered.
        void FireEvents(AnimationClip clip, float from, float to)
        {
            if (clip.events.Length == 0 || clip.length <= 0) return;
            int first = clip.isLooping ? (int)Math.Floor(from / clip.length) : 0;
            int last = clip.isLooping ? (int)Math.Floor(to / clip.length) : 0;
            for (int cycle = first; cycle <= last; cycle++)
                foreach (var e in clip.events.OrderBy(e => e.time))
                {
                    float at = cycle * clip.length + e.time;
                    if ((at > from || (fresh && at == from)) && at <= to && !destroyed) Send(e);
                }
        }

        void Send(AnimationEvent e)
        {
            bool received = false;
            foreach (var mb in gameObject.GetComponents<MonoBehaviour>())
            {
                var m = EngineLoop.FindMethod(mb.GetType(), e.functionName, true);
                if (m == null) continue;
                Type p = m.GetParameters().FirstOrDefault()?.ParameterType;
                object arg = p == null ? null : p == typeof(int) ? e.intParameter : p == typeof(float) ? e.floatParameter
                    : p == typeof(string) ? e.stringParameter : p == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
                received |= EngineLoop.CallByName(mb, e.functionName, arg);
            }
            if (!received) Debug.LogError("AnimationEvent '" + e.functionName + "' on object '" + name + "' has no receiver!");
        }
    }
}
