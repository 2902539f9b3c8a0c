// Stand-in for the engine (UnityEngine): the host the start and the tests drive — scene and prefab registration,
// the frame loop at about 60 frames a second, and the typed commands that stand in for the touch screen.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        const float FrameTime = 1f / 60f;
        static float nextFrame;

        // As in the engine, an exception that escapes a socket or timer callback on another thread is
        // logged and the program goes on.
        static EngineHost() => System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e => { Debug.LogException(e); return true; });

        public static void RegisterScene(int buildIndex, string name, Action builder)
        {
            Engine.scenes.RemoveAll(s => s.index == buildIndex);
            Engine.scenes.Add(new Engine.Scene { index = buildIndex, name = name, builder = builder });
        }
        public static void RegisterPrefab(string name, params Type[] components) => Resources.prefabs[name] = components;
        // Inspector values of a prefab: run once on the blank template, so every instance carries them. Setups
        // registered for the same prefab run in turn.
        public static void RegisterPrefabSetup(string name, Action<GameObject> setup) =>
            Resources.setups[name] = Resources.setups.TryGetValue(name, out var earlier) ? earlier + setup : setup;

        // Loads scene 0 (or the named one), then runs frames and the commands read from `commands` (standard input
        // by default) until `quit` or the end of the input.
        public static int Run(string firstSceneName = null, TextReader commands = null)
        {
            Engine.mainThread = Thread.CurrentThread;
            var scene = Engine.scenes.FirstOrDefault(s => firstSceneName == null ? s.index == 0 : s.name == firstSceneName);
            if (scene == null) { Console.Out.WriteLine("no scene " + (firstSceneName ?? "0")); return 1; }
            Engine.LoadNow(scene);
            var lines = new BlockingCollection<string>();
            var reader = commands ?? Console.In;
            new Thread(() =>
            {
                string l;
                try { while ((l = reader.ReadLine()) != null) lines.Add(l); } catch (IOException) { }
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            float waitUntil = 0f;
            while (true)
            {
                Tick();
                if (Time.realtimeSinceStartup < waitUntil) continue;
                if (lines.IsCompleted) return Quit();
                if (!lines.TryTake(out var line)) continue;
                var cmd = line.Trim();
                if (cmd.Length == 0) continue;
                if (Word(cmd, 0) == "wait")
                {
                    Console.Out.WriteLine("> " + cmd);
                    waitUntil = Time.realtimeSinceStartup + Float(Word(cmd, 1));
                    continue;
                }
                if (!Execute(cmd)) return Quit();
            }
        }

        // As the engine does when the program ends: every object is disabled and destroyed.
        static int Quit()
        {
            foreach (var r in Engine.roots.ToArray()) Engine.DestroyNow(r.go);
            return 0;
        }

        public static void RunFrames(int n)
        {
            Engine.mainThread = Thread.CurrentThread;
            for (int i = 0; i < n; i++) Tick();
        }
        public static void RunFor(float seconds)
        {
            Engine.mainThread = Thread.CurrentThread;
            float end = Time.realtimeSinceStartup + seconds;
            do Tick(); while (Time.realtimeSinceStartup < end);
        }
        public static void Reset()
        {
            Engine.Reset();
            Resources.Reset();
            GUI.Reset();
            Input.location = new LocationService();
            LocationService.hasFix = LocationService.off = false;
            nextFrame = 0f;
        }

        // One frame, at most 60 a second.
        static void Tick()
        {
            float wait = nextFrame - Time.realtimeSinceStartup;
            if (wait > 0f) Thread.Sleep(TimeSpan.FromSeconds(wait));
            nextFrame = Math.Max(nextFrame + FrameTime, Time.realtimeSinceStartup);
            Engine.Frame();
        }

        static string Word(string s, int i) { var w = s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries); return i < w.Length ? w[i] : ""; }
        static string Rest(string s, int words)
        {
            s = s.TrimStart();
            for (int i = 0; i < words; i++) { int sp = s.IndexOfAny(new[] { ' ', '\t' }); s = sp < 0 ? "" : s.Substring(sp).TrimStart(); }
            return s;
        }
        static float Float(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        static void Say(string s) => Console.Out.WriteLine(s);

        // Runs one typed command between frames; false for `quit`.
        public static bool Execute(string cmd)
        {
            Say("> " + cmd);
            try
            {
                switch (Word(cmd, 0))
                {
                    case "quit": return false;
                    case "wait": RunFor(Float(Word(cmd, 1))); break;
                    case "tap": Tap(Rest(cmd, 1)); break;
                    case "drag": Drag(Word(cmd, 1), Word(cmd, 2)); break;
                    case "call": CallMethod(Word(cmd, 1), Args(Rest(cmd, 2))); break;
                    case "text": Text(Word(cmd, 1), Rest(cmd, 2)); break;
                    case "gps" when Word(cmd, 1) == "off": LocationService.off = true; Say("gps: off"); break;
                    case "gps": LocationService.Set(Float(Word(cmd, 1)), Float(Word(cmd, 2))); Say("gps: " + Word(cmd, 1) + " " + Word(cmd, 2)); break;
                    case "dump": Dump(Rest(cmd, 1)); break;
                    default: Say("unknown command: " + cmd); break;
                }
            }
            catch (Exception e) { Say("command failed: " + e.Message); }
            return true;
        }

        // NAME#N (from 0) is the Nth active object of that name in hierarchy order, e.g. one of several copies of a
        // prefab; a path may go on below it.
        static GameObject Named(string name)
        {
            int hash = name.IndexOf('#'), slash = hash < 0 ? -1 : name.IndexOf('/', hash);
            if (hash < 0 || !int.TryParse(slash < 0 ? name.Substring(hash + 1) : name.Substring(hash + 1, slash - hash - 1), out int n)) return GameObject.Find(name);
            var go = Engine.SceneObjects().Where(g => g.name == name.Substring(0, hash)).ElementAtOrDefault(n);
            return go == null || slash < 0 ? go : go.transform.Find(name.Substring(slash + 1))?.gameObject;
        }

        // Pointer down, up and click go to the first object on the way up from NAME that handles each (as the
        // event system sends them); without such an object the GUI button with that label is pressed at the next OnGUI.
        static void Tap(string name)
        {
            var go = Named(name);
            if (go == null)
            {
                GUI.Press(name);
                Say(GUI.drawn.Contains("[" + name + "]") ? "tap: GUI button " + name : "tap: no " + name);
                return;
            }
            var data = new PointerEventData(EventSystem.current) { position = Vector2.zero };
            string hit = null;
            hit = Send<IPointerDownHandler>(go, h => h.OnPointerDown(data)) ?? hit;
            hit = Send<IPointerUpHandler>(go, h => h.OnPointerUp(data)) ?? hit;
            hit = Send<IPointerClickHandler>(go, h => h.OnPointerClick(data)) ?? hit;
            Say(hit == null ? "tap: " + name + " (no handler)" : "tap: " + name + " -> " + hit);
        }

        // A touch that drags NAME onto TARGET: the drag and its end go to the first object on the way up from NAME
        // that handles them, with the pointer at TARGET's place on the screen.
        static void Drag(string name, string target)
        {
            GameObject go = Named(name), to = Named(target);
            if (go == null || to == null) { Say("drag: no " + (go == null ? name : target)); return; }
            var at = Camera.main.WorldToScreenPoint(to.transform.position);
            var data = new PointerEventData(EventSystem.current) { position = new Vector2(at.x, at.y) };
            string hit = Send<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            hit = Send<IDragHandler>(go, h => h.OnDrag(data)) ?? hit;
            hit = Send<IEndDragHandler>(go, h => h.OnEndDrag(data)) ?? hit;
            Say(hit == null ? "drag: " + name + " (no handler)" : "drag: " + name + " -> " + hit + " onto " + target);
        }
        static string Send<T>(GameObject go, Action<T> call)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                var hs = t.gameObject.components.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (hs.Length == 0) continue;
                foreach (var h in hs)
                {
                    try { call(h); } catch (Exception e) { Debug.LogException(e); }
                }
                return string.Join(", ", hs.Select(h => h.GetType().Name));
            }
            return null;
        }

        static string[] Args(string s)
        {
            var list = new System.Collections.Generic.List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char ch in s + " ")
            {
                if (ch == '"') { quoted = !quoted; any = true; }
                else if (char.IsWhiteSpace(ch) && !quoted) { if (any) list.Add(sb.ToString()); sb.Clear(); any = false; }
                else { sb.Append(ch); any = true; }
            }
            return list.ToArray();
        }

        // A public method of the first active component of that type, or a public static method of the type.
        static void CallMethod(string target, string[] args)
        {
            // NAME:TYPE.METHOD calls the component on that object (as an event wired on one of several copies does).
            int colon = target.LastIndexOf(':');
            GameObject on = colon < 0 ? null : Named(target.Substring(0, colon));
            if (colon >= 0 && on == null) { Say("call: no " + target.Substring(0, colon)); return; }
            target = target.Substring(colon + 1);
            int dot = target.LastIndexOf('.');
            string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            var types = Engine.TypesNamed(typeName).ToArray();
            if (types.Length == 0) { Say("call: no type " + typeName); return; }
            object instance = types.Where(t => typeof(Component).IsAssignableFrom(t)).Select(t => on != null ? on.GetComponent(t) : Object.FindObjectOfType(t)).FirstOrDefault(o => o != null);
            var type = instance?.GetType() ?? types[0];
            var flags = BindingFlags.Public | BindingFlags.Static | (instance != null ? BindingFlags.Instance : 0) | BindingFlags.FlattenHierarchy;
            foreach (var m in type.GetMethods(flags).Where(m => m.Name == methodName && m.GetParameters().Length == args.Length))
            {
                object[] values;
                try { values = m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray(); }
                catch (Exception) { continue; }
                object result = Engine.Call(m, m.IsStatic ? null : instance, values);
                if (result is IEnumerator e && instance is MonoBehaviour mb) { mb.StartCoroutine(e); Say("call: started coroutine " + target); }
                else if (m.ReturnType != typeof(void)) Say("call: " + target + " = " + (result ?? "null"));
                else Say("call: " + target + " done");
                return;
            }
            Say("call: no method " + target + " taking " + args.Length + " arguments" + (instance == null ? " (no active " + typeName + ")" : ""));
        }
        static object Convert(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(bool)) return bool.Parse(s);
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }

        // `text #N VALUE` fills the Nth GUI text field at the next OnGUI; `text NAME VALUE` types into an InputField and ends the edit.
        static void Text(string name, string value)
        {
            if (name.StartsWith("#")) { GUI.QueueText(int.Parse(name.Substring(1)), value); Say("text: field " + name + " = " + value); return; }
            var field = Named(name)?.GetComponent<InputField>();
            if (field == null) { Say("text: no input field " + name); return; }
            field.text = value;
            var ev = field.GetType().GetProperty("onEndEdit")?.GetValue(field);
            try { ev?.GetType().GetMethod("Invoke", new[] { typeof(string) })?.Invoke(ev, new object[] { value }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            Say("text: " + name + " = " + value);
        }

        // The active objects with their component types (and the text of those that show one), then what GUI drew last.
        static void Dump(string name)
        {
            var sb = new StringBuilder();
            if (name.Length > 0)
            {
                var go = Named(name);
                if (go == null) { Say("dump: no " + name); return; }
                Dump(go, 0, sb);
            }
            else foreach (var r in Engine.roots.ToArray()) if (r.go.activeSelf) Dump(r.go, 0, sb);
            if (GUI.drawn.Count > 0) sb.AppendLine("GUI:").Append(string.Concat(GUI.drawn.Select(l => "  " + l + "\n")));
            Console.Out.Write(sb.ToString());
        }
        static void Dump(GameObject go, int depth, StringBuilder sb)
        {
            sb.Append(' ', depth * 2).Append(go.name).Append(" [");
            sb.Append(string.Join(", ", go.components.Where(c => !(c is Transform)).Select(c =>
            {
                string s = c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : "");
                var p = c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == "text");
                return p != null && p.PropertyType == typeof(string) && p.CanRead ? s + " \"" + p.GetValue(c) + "\"" : s;
            })));
            sb.Append("]\n");
            foreach (var k in go.tr.kids.ToArray()) if (k.go.activeSelf) Dump(k.go, depth + 1, sb);
        }
    }
}
