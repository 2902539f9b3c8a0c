// Stand-in for the engine (UnityEngine.Events): UnityEvent keeps the listeners added in code and calls them on Invoke.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        // Listeners wired in the inspector come from scene data, which is blank here.
        public int GetPersistentEventCount() => 0;
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }
}
