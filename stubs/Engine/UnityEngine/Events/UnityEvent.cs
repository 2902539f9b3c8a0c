// Stand-in for the engine (UnityEngine.Events): UnityEvent keeps the listeners added in code and calls them on Invoke.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // Listeners wired in the inspector come from scene data, which is blank here.
        public int GetPersistentEventCount() => 0;

        // Instantiate keeps the listeners that call components of the copied objects, pointed at the copies (as the
        // engine keeps what the inspector wired); other listeners are not copied. A call with arguments wired in the
        // inspector stands in as a lambda: its captured objects are pointed at the copies.
        internal UnityEventBase CopyFor(IDictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in Calls())
                if (d.Target != null && (map.TryGetValue(d.Target, out var target) || (target = Closure(d.Target, map)) != null))
                    copy.Add(Delegate.CreateDelegate(d.GetType(), target, d.Method));
            return copy;
        }
        static object Closure(object c, IDictionary<object, object> map)
        {
            if (c == null || !c.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)) return null;
            var n = RuntimeHelpers.GetUninitializedObject(c.GetType());
            bool kept = false;
            foreach (var f in c.GetType().GetFields())
            {
                var v = f.GetValue(c);
                var m = v != null && map.TryGetValue(v, out var x) ? x : Closure(v, map);
                kept |= m != null;
                f.SetValue(n, m ?? v);
            }
            return kept ? n : null;
        }
        internal abstract IEnumerable<Delegate> Calls();
        internal abstract void Add(Delegate call);
    }

    // Serializable as in the engine: an event field in the inspector is never null.
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
        internal override IEnumerable<Delegate> Calls() => listeners;
        internal override void Add(Delegate call) => listeners.Add((UnityAction)call);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToArray()) l(arg0); }
        internal override IEnumerable<Delegate> Calls() => listeners;
        internal override void Add(Delegate call) => listeners.Add((UnityAction<T0>)call);
    }
}
