// Stand-in for the engine (UnityEngine): Resources and AssetBundle. The art is engine data and is not here: an asset
// asked for by name is a blank one — for a prefab, a GameObject of that name carrying the game's component of that
// class name, or the components the start's prefab table names; otherwise a blank object of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Type[]> prefabs = new Dictionary<string, Type[]>();
        internal static readonly Dictionary<string, Action<GameObject>> setups = new Dictionary<string, Action<GameObject>>();
        static readonly Dictionary<(Type, string), Object> loaded = new Dictionary<(Type, string), Object>();

        public static Object Load(string path) => Load(path, typeof(GameObject));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type systemTypeInstance) => Asset(path, systemTypeInstance);
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path, Type systemTypeInstance) =>
            prefabs.Keys.Where(k => k.StartsWith(path.TrimEnd('/') + "/")).Select(k => Asset(k, systemTypeInstance)).Where(a => a != null).ToArray();

        internal static string AssetName(string path) => Path.GetFileNameWithoutExtension(path.Replace('\\', '/').Split('/').Last());
        internal static void Reset() => loaded.Clear();

        // The same name gives the same asset each time.
        internal static Object Asset(string path, Type type)
        {
            string name = AssetName(path);
            bool prefab = type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type);
            var key = (prefab ? typeof(GameObject) : type, name);
            if (!loaded.TryGetValue(key, out var asset) || asset == null)
                loaded[key] = asset = prefab ? Template(path, name) : BlankAsset(type, name);
            if (!typeof(Component).IsAssignableFrom(type)) return asset;
            var go = (GameObject)asset;
            return go.GetComponent(type) ?? (type.IsAbstract ? null : go.AddComponent(type));
        }

        // The prefab that the start's table or setups name after a component class, for a field of that class
        // (a nested prefab); null while that prefab is itself being made.
        static readonly HashSet<string> making = new HashSet<string>();
        internal static GameObject Nested(Type t) =>
            (prefabs.ContainsKey(t.Name) || setups.ContainsKey(t.Name)) && !making.Contains(t.Name) ? (GameObject)Asset(t.Name, typeof(GameObject)) : null;

        // A prefab: kept out of the scene (not found, not dumped, never awake) until instantiated.
        static GameObject Template(string path, string name)
        {
            making.Add(name);
            try { return MakeTemplate(path, name); } finally { making.Remove(name); }
        }
        static GameObject MakeTemplate(string path, string name)
        {
            var go = new GameObject(name, false) { template = true };
            string bare = Path.ChangeExtension(path, null);
            if (!prefabs.TryGetValue(bare, out var types) && !prefabs.TryGetValue(name, out types))
            {
                var t = Engine.TypesNamed(name).FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && !x.IsAbstract && !x.ContainsGenericParameters);
                types = t == null ? new Type[0] : new[] { t };
            }
            foreach (var t in types) go.AddComponent(t);
            foreach (var c in go.components.ToArray()) if (!(c is Transform)) Engine.FillBlanks(c, go, 0);
            // The start's inspector values for this prefab, set on the template as prefab data would hold them.
            if (setups.TryGetValue(bare, out var setup) || setups.TryGetValue(name, out setup)) setup(go);
            return go;
        }

        internal static Object BlankAsset(Type type, string name)
        {
            if (type.IsAbstract || type == typeof(Object)) return null;
            var o = (Object)Engine.New(type);
            o.name = name;
            return o;
        }
    }

    public class AssetBundle : Object
    {
        bool unloaded;
        public static AssetBundle LoadFromMemory(byte[] binary) => new AssetBundle();
        public static AssetBundle LoadFromFile(string path) => new AssetBundle { name = Path.GetFileName(path) };
        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name, Type type) => unloaded ? null : Resources.Asset(name, type);
        public T[] LoadAllAssets<T>() where T : Object => unloaded ? new T[0] : Resources.LoadAll<T>(name);
        public void Unload(bool unloadAllLoadedObjects) => unloaded = true;
    }
}
