/*
 * Cycles through a fixed list of languages with next and previous buttons. Each step stores the
 * choice in SettingsManager.Language, shows its native name and rebuilds the support page. _index
 * holds the position in _languages and wraps around at both ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelectButton : MonoBehaviour
{
    [SerializeField]
    private Text _languageText;

    private int _index;

    /// <summary>
    /// Entries here must match keys in _languageNames, or GetLanguageName returns null for them.
    /// </summary>
    private string[] _languages = new string[2] { "English", "German" };

    Dictionary<string, string> _languageNames = new Dictionary<string, string>()
    {
        { "English", "English" },
        { "German", "Deutsch" },
    };

    void Awake()
    {
        _languageText.text = GetLanguageName(Localization.language);
        // For a language that is not in the list, IndexOf gives -1. The next click then goes to
        // index 0 and the previous click to the last index.
        _index = FindLanguageIndex(Localization.language);
    }

    private void SetLanguage(int index)
    {
        string language = _languages[index];
        SettingsManager.Language = language;
        _languageText.text = GetLanguageName(language);
        _index = index;

        SingletonMonobehaviour<SupportPage>.Instance.Rebuild();
    }

    private int FindLanguageIndex(string language)
    {
        return Array.IndexOf(_languages, language);
    }

    private string GetLanguageName(string language)
    {
        string languageName;
        // For an unknown language TryGetValue leaves languageName null, and that null is what gets
        // returned.
        _languageNames.TryGetValue(language, out languageName);
        return languageName;
    }

    public void OnNextLanguageClick()
    {
        int languageIndex = _index + 1;
        if (languageIndex >= _languages.Length)
        {
            languageIndex = 0;
        }

        SetLanguage(languageIndex);
    }

    public void OnPrevLanguageClick()
    {
        int languageIndex = _index - 1;
        if (languageIndex < 0)
        {
            languageIndex = _languages.Length - 1;
        }

        SetLanguage(languageIndex);
    }
}
