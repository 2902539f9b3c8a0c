// Stand-in for the engine (UnityEngine): the player loop — messages, coroutines, Invoke, deferred Destroy,
// Instantiate's deep copy, scene loading and the inspector's blank values.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class Scene { public int index; public string name; public Action builder; }
        sealed class Inv { public MonoBehaviour owner; public string method; public float at, rate; }

        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Scene> scenes = new List<Scene>();
        internal static readonly ConcurrentQueue<Action> mainQueue = new ConcurrentQueue<Action>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Inv> invokes = new List<Inv>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        static readonly List<(Scene scene, AsyncOperation op)> loads = new List<(Scene, AsyncOperation)>();
        static readonly List<Component> pending = new List<Component>(), built = new List<Component>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engineAssembly = typeof(Engine).Assembly;
        internal static Thread mainThread = Thread.CurrentThread;
        static float lastFrame = -1f;
        static bool building;
        const int BlankDepth = 3;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static void Reset()
        {
            // Every object is disabled and destroyed first, as at the end of a run, so nothing it subscribed stays behind.
            foreach (var r in roots.ToArray()) DestroyNow(r.go);
            foreach (var c in roots.SelectMany(r => r.go.Tree(true)).SelectMany(g => g.components.Append<Object>(g)).ToArray()) c.destroyed = true;
            roots.Clear(); behaviours.Clear(); coroutines.Clear(); doomed.Clear(); loads.Clear(); pending.Clear(); built.Clear();
            lock (invokes) invokes.Clear();
            while (mainQueue.TryDequeue(out _)) { }
            building = false; lastFrame = -1f; mainThread = Thread.CurrentThread;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = 0f; Time.timeScale = 1f; Time.frameCount = 0;
        }

        // Active scene objects, depth first in sibling order.
        internal static IEnumerable<GameObject> SceneObjects() => roots.ToArray().SelectMany(r => r.go.Tree(false));

        // ---- messages ----
        internal static MethodInfo FindMethod(Type t, string name, int argc)
        {
            lock (methods)
            {
                if (methods.TryGetValue((t, name, argc), out var hit)) return hit;
                for (var x = t; hit == null && x != null && x != typeof(MonoBehaviour) && x != typeof(object); x = x.BaseType)
                    hit = x.GetMethods(All).FirstOrDefault(m => m.Name == name && !m.ContainsGenericParameters && m.GetParameters().Length == argc);
                return methods[(t, name, argc)] = hit;
            }
        }
        internal static object Call(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
        static object Send(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name, args.Length);
            return m == null ? null : Call(m, c, args);
        }

        // ---- life cycle ----
        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (building) built.Add(c);
            Refresh(c);
        }
        internal static void RefreshTree(GameObject go)
        {
            foreach (var g in go.Tree(true).ToArray()) foreach (var c in g.components.ToArray()) Refresh(c);
        }
        // Awake once the object is active; OnEnable/OnDisable as active-and-enabled changes. While a scene
        // builder runs, this waits until the builder has returned (as the loader does with scene data).
        internal static void Refresh(Component c)
        {
            if (c.destroyed || !(c is MonoBehaviour mb)) return;
            if (building) { if (!pending.Contains(c)) pending.Add(c); return; }
            if (c.go.live && !c.awoken) { c.awoken = true; Send(c, "Awake"); }
            bool want = !c.destroyed && mb.enabled && c.go.live;
            if (want && !c.enabledState) { c.enabledState = true; Send(c, "OnEnable"); }
            else if (!want && c.enabledState)
            {
                c.enabledState = false;
                Send(c, "OnDisable");
                if (!c.go.live) StopCoroutines(x => x.owner == c);
            }
        }
        internal static void Build(Action builder)
        {
            building = true;
            try { builder(); }
            catch (Exception e) { Debug.LogException(e); }
            for (int i = 0; i < built.Count; i++) if (!built[i].blanked && !built[i].destroyed) FillBlanks(built[i], built[i].go, 0);
            building = false;
            var p = pending.ToArray();
            pending.Clear(); built.Clear();
            foreach (var c in p) Refresh(c);
        }

        // ---- the frame ----
        internal static void Frame()
        {
            float now = Time.realtimeSinceStartup;
            float dt = lastFrame < 0f ? 1f / 60f : Math.Min(now - lastFrame, 1f / 3f);
            lastFrame = now;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale; Time.time += Time.deltaTime;
            Time.frameCount++;
            while (mainQueue.TryDequeue(out var a)) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
            behaviours.RemoveAll(b => b.destroyed);
            // This loop sends no FixedUpdate, and WaitForFixedUpdate waiters resume here at most
            // once a frame, before Update; Unity runs its fixed step zero or more times a frame at
            // a fixed interval.
            Resume(1);
            var bs = behaviours.ToArray();
            foreach (var b in bs)
                if (!b.started && b.enabledState)
                {
                    b.started = true;
                    if (Send(b, "Start") is IEnumerator e) StartCoroutine(b, e, "Start");
                }
            foreach (var b in bs) if (b.started && b.enabledState) Send(b, "Update");
            RunInvokes();
            Animation.Advance();
            Resume(0);
            foreach (var b in bs) if (b.started && b.enabledState) Send(b, "LateUpdate");
            GUI.BeginPass();
            // OnGUI is sent once a frame here, where Unity sends it once per GUI event, so at
            // least a layout pass and a repaint pass each frame.
            foreach (var b in behaviours.ToArray()) if (b.enabledState) Send(b, "OnGUI");
            GUI.EndPass();
            Resume(2);
            Destroys();
            SceneLoads();
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine { owner = owner, routine = routine, method = method };
            co.stack.Push(routine);
            // Off the main thread, the start waits here for the next frame's queue, where Unity
            // refuses StartCoroutine from any other thread.
            if (Thread.CurrentThread != mainThread) mainQueue.Enqueue(() => Begin(co));
            else Begin(co);
            return co;
        }
        static void Begin(Coroutine co)
        {
            if (co.done) return;
            if (!co.owner || !co.owner.go.live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + co.owner?.go?.name + "' is inactive!");
                co.done = true;
                return;
            }
            coroutines.Add(co);
            Step(co);
        }
        // Runs the coroutine to its next wait. A yielded IEnumerator runs nested; when it ends the parent goes on
        // at once, unless it ended without waiting at all (then the parent waits a frame).
        static void Step(Coroutine co)
        {
            bool fresh = false;
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; break; }
                if (co.done) break;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    else if (fresh) { co.wait = null; co.frame = Time.frameCount; break; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); fresh = true; continue; }
                co.wait = y;
                co.frame = Time.frameCount;
                if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
                break;
            }
        }
        // phase 0: after Update; 1: fixed step (start of the frame); 2: end of frame.
        static void Resume(int phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                bool later = co.frame < Time.frameCount;
                bool ready = co.wait switch
                {
                    WaitForFixedUpdate _ => phase == 1 && later,
                    WaitForEndOfFrame _ => phase == 2,
                    WaitForSeconds _ => phase == 0 && later && Time.time >= co.until,
                    Coroutine c => phase == 0 && c.done,
                    AsyncOperation op => phase == 0 && op.isDone,
                    _ => phase == 0 && later,
                };
                if (ready) Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }
        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.ToArray()) if (which(co)) co.done = true;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            lock (invokes) invokes.Add(new Inv { owner = owner, method = method, at = Time.time + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            lock (invokes) invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }
        static void RunInvokes()
        {
            Inv[] due;
            lock (invokes)
            {
                invokes.RemoveAll(i => i.owner.destroyed);
                due = invokes.Where(i => i.at <= Time.time).ToArray();
                foreach (var i in due) if (i.rate < 0f) invokes.Remove(i); else i.at += Math.Max(i.rate, 0.001f);
            }
            foreach (var i in due)
            {
                if (i.owner.destroyed) continue;
                var m = FindMethod(i.owner.GetType(), i.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Call(m, i.owner, null);
            }
        }

        // ---- Destroy ----
        internal static void QueueDestroy(Object obj, float t) { lock (doomed) doomed.Add((obj, Time.time + t)); }
        static void Destroys()
        {
            while (true)
            {
                (Object obj, float at)[] due;
                lock (doomed)
                {
                    due = doomed.Where(d => d.at <= Time.time).ToArray();
                    doomed.RemoveAll(d => d.at <= Time.time);
                }
                if (due.Length == 0) return;
                foreach (var d in due) DestroyNow(d.obj);
            }
        }
        internal static void DestroyNow(Object obj)
        {
            // A Transform is left in place here without a word, where Unity logs an error and
            // tells the caller to destroy the GameObject instead.
            if (obj.destroyed || obj is Transform) return;
            if (obj is GameObject g)
            {
                if (g.tr.root.go.template) return;
                var all = g.Tree(true).ToArray();
                var comps = all.SelectMany(x => x.components).ToArray();
                foreach (var c in comps) if (c.enabledState) { c.enabledState = false; Send(c, "OnDisable"); }
                foreach (var c in comps) if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                (g.tr.p != null ? g.tr.p.kids : roots).Remove(g.tr);
                foreach (var x in all) x.destroyed = true;
                foreach (var c in comps) Kill(c);
            }
            else if (obj is Component c)
            {
                if (c.enabledState) { c.enabledState = false; Send(c, "OnDisable"); }
                if (c.awoken) Send(c, "OnDestroy");
                c.go.components.Remove(c);
                Kill(c);
            }
            else obj.destroyed = true;
        }
        static void Kill(Component c)
        {
            c.destroyed = true;
            if (!(c is MonoBehaviour mb)) return;
            StopCoroutines(x => x.owner == mb);
            CancelInvoke(mb, null);
        }

        // ---- scenes ----
        internal static AsyncOperation RequestLoad(Func<Scene, bool> which, string what)
        {
            var s = scenes.FirstOrDefault(which);
            if (s == null) { Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings"); return null; }
            var op = new AsyncOperation();
            loads.Add((s, op));
            return op;
        }
        static void SceneLoads()
        {
            // Each queued load finishes at the end of the frame it was requested in, in request
            // order, and each one replaces the scene; Unity spreads LoadSceneAsync over later
            // frames and reports progress as it goes.
            foreach (var l in loads.ToArray())
            {
                loads.Remove(l);
                LoadNow(l.scene);
                l.op.Complete();
            }
        }
        internal static void LoadNow(Scene s)
        {
            foreach (var r in roots.ToArray()) if (!r.go.keep) DestroyNow(r.go);
            Build(s.builder);
        }

        // ---- Instantiate ----
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Action<Transform> place)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null) { var o = original.CloneShallow(); o.name = original.name + "(Clone)"; return o; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            foreach (var kv in map.ToArray())
                if (kv.Key is Component c && !(c is Transform))
                    foreach (var f in Fields(c.GetType())) f.SetValue(kv.Value, Copy(f.GetValue(c), map, 0));
            (parent != null ? parent.kids : roots).Add(root.tr);
            root.tr.p = parent;
            if (parent == null || worldSpace) { root.tr.position = src.tr.position; root.tr.rotation = src.tr.rotation; }
            place?.Invoke(root.tr);
            foreach (var g in root.Tree(true).ToArray())
                foreach (var c in g.components) if (c is MonoBehaviour mb) behaviours.Add(mb);
            RefreshTree(root);
            return original is GameObject ? root : (Object)map[original];
        }
        static GameObject CloneTree(GameObject s, Dictionary<object, object> map)
        {
            var st = (RectTransform)s.tr;
            var t = new RectTransform { lp = st.lp, lr = st.lr, ls = st.ls, anchorMin = st.anchorMin, anchorMax = st.anchorMax, pivot = st.pivot, sizeDelta = st.sizeDelta };
            var g = new GameObject(s.name, false, t) { active = s.active, layer = s.layer };
            map[s] = g; map[st] = t;
            foreach (var c in s.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                if (n is Behaviour nb) nb.m_enabled = ((Behaviour)c).m_enabled;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var k in s.tr.kids)
            {
                var kc = CloneTree(k.go, map);
                kc.tr.p = t;
                t.kids.Add(kc.tr);
            }
            return g;
        }
        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            // A serializable struct of the game's is copied field by field, so the objects it references are mapped too.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && !PlainSerializable(t) || v is Delegate) return v;
            if (v is Array a && a.Rank == 1)
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(Copy(a.GetValue(i), map, depth), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) l.Add(Copy(e, map, depth));
                return l;
            }
            if (v is UnityEventBase ev) return ev.CopyFor(map);
            // Past eight levels of nesting, or for a class outside the engine that is not marked
            // serializable, the original and the copy share the same instance; Unity's serializer
            // copies plain classes by value and stops after ten levels.
            if (depth > 8 || !(t.Assembly == engineAssembly || PlainSerializable(t))) return v;
            var c = New(t);
            foreach (var f in Fields(t)) f.SetValue(c, Copy(f.GetValue(v), map, depth + 1));
            return c;
        }
        internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // The fields the engine serializes (and so copies): all of the engine's own, and of the game's the public
        // or [SerializeField] ones of serializable types.
        internal static FieldInfo[] Fields(Type t)
        {
            lock (fields)
            {
                if (fields.TryGetValue(t, out var hit)) return hit;
                var list = new List<FieldInfo>();
                for (var x = t; x != null && x != typeof(object) && x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component) && x != typeof(Object); x = x.BaseType)
                    list.AddRange(x.GetFields(All).Where(f => x.Assembly == engineAssembly || Serialized(f)));
                return fields[t] = list.ToArray();
            }
        }
        static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType);
        static bool SerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && SerializableType(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && SerializableType(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || PlainSerializable(t) || (t.IsValueType && t.Assembly == engineAssembly);
        }
        static bool PlainSerializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsInterface && !t.IsAbstract
            && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;

        // ---- blank inspector values ----
        internal static void FillBlanks(object target, GameObject owner, int depth)
        {
            if (target is Component c) c.blanked = true;
            foreach (var f in Fields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == engineAssembly || f.GetValue(target) != null) continue;
                var v = Blank(f, owner, depth);
                if (v != null) f.SetValue(target, v);
            }
        }
        static object Blank(FieldInfo f, GameObject owner, int depth)
        {
            Type t = f.FieldType;
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType) return Activator.CreateInstance(t);
            if (!typeof(Object).IsAssignableFrom(t))
            {
                if (!t.IsClass || t == typeof(string)) return null;
                var o = New(t);
                if (depth < BlankDepth) FillBlanks(o, owner, depth + 1);
                return o;
            }
            if (f.IsDefined(typeof(HideInInspector), true) || t.IsAbstract || t.IsInterface) return null;
            if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) return Resources.BlankAsset(t, f.Name);
            if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
            if (t != typeof(GameObject) && Resources.Nested(t) is GameObject nested)
            {
                var copy = (GameObject)Instantiate(nested, owner.tr, false, null);
                copy.name = f.Name;
                return copy.GetComponent(t);
            }
            if (depth >= BlankDepth) return null;
            // An unassigned GameObject, Transform or component field gets a new child object named
            // after the field here, where Unity leaves such a reference None (null); past three
            // levels it stays null.
            var child = new GameObject(f.Name);
            child.tr.SetParent(owner.tr, false);
            if (t == typeof(GameObject)) return child;
            if (typeof(Transform).IsAssignableFrom(t)) return child.tr;
            var comp = child.AddComponent(t);
            // With the components its RequireComponent attributes added.
            foreach (var k in child.components.ToArray()) if (!(k is Transform)) FillBlanks(k, child, depth + 1);
            return comp;
        }

        // Types by class name, over the loaded assemblies (the game's before the engine's).
        internal static IEnumerable<Type> TypesNamed(string name)
        {
            var asms = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !a.FullName.StartsWith("System") && !a.FullName.StartsWith("Microsoft"))
                .OrderBy(a => a == engineAssembly);
            foreach (var a in asms)
            {
                Type[] ts;
                try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
                foreach (var t in ts) if (t.Name == name || t.FullName == name) yield return t;
            }
        }
    }
}
