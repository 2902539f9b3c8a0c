// Stand-in for the engine (UnityEngine): Object — names, destroyed-is-null comparison, Instantiate, Destroy.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool destroyed;

        /// <summary>
        /// In this stub a destroyed object still reads and sets its name, whereas Unity throws
        /// MissingReferenceException when the name of a destroyed object is read or set.
        /// </summary>
        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_name;
        internal virtual void SetName(string value) => m_name = value;

        // A destroyed object equals null; two live references are equal only when they are the same object.
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return Dead(a) && Dead(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object CloneShallow() { var o = (Object)MemberwiseClone(); o.destroyed = false; return o; }

        public static Object Instantiate(Object original) => Engine.Instantiate(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Engine.Instantiate(original, parent, false, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Engine.Instantiate(original, parent, instantiateInWorldSpace, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Instantiate(original, position, rotation, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            var o = Engine.Instantiate(original, parent, false, t => { t.position = position; t.rotation = rotation; });
            return o;
        }
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        // Destroyed at the end of the frame (or after t seconds).
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!ReferenceEquals(obj, null)) Engine.QueueDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.tr.p != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else go.keep = true;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.SceneObjects().SelectMany(go => go.components.Prepend<Object>(go)).OfType<T>().ToArray();
        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.SceneObjects())
            {
                if (type == typeof(GameObject)) return go;
                foreach (var c in go.components) if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }
    }
}
