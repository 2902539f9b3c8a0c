// Stand-in for the engine (UnityEngine): immediate-mode GUI of the developer tools. Nothing is drawn; the typed
// `tap LABEL` presses a button at the next OnGUI pass, `text #N VALUE` fills the Nth text field, `dump` lists what was drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static class GUI
    {
        static readonly object gate = new object();
        static string pressNext, pressNow;
        static Dictionary<int, string> textNext = new Dictionary<int, string>(), textNow = new Dictionary<int, string>();
        static int fieldIndex;
        static List<string> drawing = new List<string>();
        internal static List<string> drawn = new List<string>();

        internal static void Press(string label) { lock (gate) pressNext = label; }
        internal static void QueueText(int index, string value) { lock (gate) textNext[index] = value; }
        internal static void BeginPass()
        {
            lock (gate) { pressNow = pressNext; pressNext = null; textNow = textNext; textNext = new Dictionary<int, string>(); }
            fieldIndex = 0;
            drawing = new List<string>();
        }
        internal static void EndPass() => drawn = drawing;
        internal static void Reset() { lock (gate) { pressNext = pressNow = null; textNext.Clear(); textNow.Clear(); drawn.Clear(); drawing.Clear(); } }

        public static bool Button(Rect position, string text)
        {
            drawing.Add("[" + text + "]");
            // Only a button whose label equals the queued `tap` text reports a press, and only
            // during that one pass; the engine returns true when the user clicks it.
            return pressNow != null && pressNow == text;
        }
        public static void Label(Rect position, string text) => drawing.Add(text);
        /// <summary>
        /// The style argument is ignored and the text is recorded as plain; the engine draws the
        /// label with that style's font size and colour.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => drawing.Add(text);
        public static string TextField(Rect position, string text)
        {
            int n = fieldIndex++;
            if (textNow.TryGetValue(n, out var typed)) text = typed;
            drawing.Add("#" + n + " {" + text + "}");
            return text;
        }
    }
}
