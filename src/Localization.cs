using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The client's string table. LocalizationManager loads it from a UTF-8 text file with one line
/// per key and the cells separated by tabs; the first line names the languages:
/// <code>
/// KEY	English	German
/// TOTAL	Total	Gesamt
/// </code>
/// A "\n" (backslash, n) in a cell stands for a line break. Until a table is loaded, and for
/// keys or languages it lacks, Get returns the key itself.
/// </summary>
public static class Localization
{
    private static List<string> _languages = new List<string>();
    private static Dictionary<string, string[]> _texts = new Dictionary<string, string[]>();

    private static string _language = SettingsManager.Language ?? "English";

    /// <summary>
    /// Starts with the language the player chose in the settings, else English. A new language is
    /// sent to every active object as OnLocalize, so the texts on screen follow it.
    /// </summary>
    public static string language
    {
        get { return _language; }
        set
        {
            _language = value;
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
            {
                go.SendMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public static string Get(string key)
    {
        string[] texts;
        int column = _languages.IndexOf(language);
        if (key != null && column >= 0 && _texts.TryGetValue(key, out texts) && column < texts.Length)
        {
            return texts[column];
        }
        return key;
    }

    public static bool Exists(string key)
    {
        return _texts.ContainsKey(key);
    }

    public static bool HasLanguage(string name)
    {
        return _languages.Contains(name);
    }

    /// <summary>
    /// Replaces the whole table with the given file content (format in the class summary).
    /// </summary>
    public static void Load(string table)
    {
        string[] lines = table.Replace("\r", string.Empty).Split('\n');
        _languages = new List<string>(lines[0].Split('\t'));
        _languages.RemoveAt(0);
        _texts = new Dictionary<string, string[]>();
        for (int i = 1; i < lines.Length; i++)
        {
            string[] cells = lines[i].Replace("\\n", "\n").Split('\t');
            if (cells.Length > 1)
            {
                _texts[cells[0]] = cells.Skip(1).ToArray();
            }
        }
    }
}
