// Stand-in for the engine (UnityEngine): GameObject — components, activity, lookup by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool active = true, keep, template;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true) { foreach (var t in components) AddComponent(t); }
        // Every object gets a RectTransform (a Transform that also answers the UI layout members):
        // without scene data nothing tells UI objects from others.
        internal GameObject(string name, bool inScene, RectTransform t = null)
        {
            this.name = name;
            tr = t ?? new RectTransform();
            tr.go = this;
            components.Add(tr);
            if (inScene) Engine.roots.Add(tr);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (tr.p == null || tr.p.go.activeInHierarchy);
        // Active in the scene: a prefab's objects are not, until instantiated.
        internal bool live => activeInHierarchy && !tr.root.go.template;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.RefreshTree(this);
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.p)
                if (t.go.activeInHierarchy) { var c = t.go.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        // This object and its descendants, depth first (only those active in the hierarchy unless includeInactive).
        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var k in tr.kids.ToArray())
                foreach (var g in k.go.Tree(includeInactive)) yield return g;
        }

        // Calls the method of that name (of any access, without arguments, or taking the value where one is given) on each
        // script of this object that has one.
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // The options argument is ignored: with RequireReceiver the engine logs an error when
            // no script has the method, while this stub stays silent.
            object[] args = value == null ? null : new[] { value };
            foreach (var c in components.OfType<MonoBehaviour>().ToArray())
                if (Engine.FindMethod(c.GetType(), methodName, args?.Length ?? 0) is System.Reflection.MethodInfo m) Engine.Call(m, c, args);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return tr;
            if (type.IsAbstract || type.ContainsGenericParameters || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError("AddComponent: cannot add " + type + " to " + name);
                return null;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var need in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (need != null && GetComponent(need) == null) AddComponent(need);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            Engine.Added(c);
            return c;
        }

        public static GameObject Find(string name)
        {
            string first = name.TrimStart('/'), rest = null;
            int slash = first.IndexOf('/');
            if (slash >= 0) { rest = first.Substring(slash + 1); first = first.Substring(0, slash); }
            foreach (var go in Engine.SceneObjects())
            {
                if (go.name != first) continue;
                if (rest == null) return go;
                var t = go.tr.Find(rest);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Only a MeshFilter and a MeshRenderer are added, each only if that type exists in
            // this assembly; the engine also gives the primitive its mesh and a collider.
            foreach (var n in new[] { "MeshFilter", "MeshRenderer" })
            {
                var t = typeof(GameObject).Assembly.GetType("UnityEngine." + n);
                if (t != null) go.AddComponent(t);
            }
            return go;
        }
    }
}
