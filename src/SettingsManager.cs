/*
 * Exposes audio and language settings backed by listener volume and player prefs.
 */
using UnityEngine;

public static class SettingsManager
{
    public static bool AudioEnabled
    {
        get => AudioManager.ListenerVolume != 0;
        set => AudioManager.ListenerVolume = value ? 1.0f : 0.0f;
    }


    public static string Language
    {
        get => PlayerPrefs.GetString("Language", null);
        set
        {
            // Unknown languages are ignored, so the stored and active language stay unchanged.
            if (Localization.HasLanguage(value))
            {
                PlayerPrefs.SetString("Language", value);
                Localization.language = value;
            }
        }
    }
}
