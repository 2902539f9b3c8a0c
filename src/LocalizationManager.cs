using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Loads the string table that the version server names (linkToLoca, an http address of the file
/// described in Localization) and hands it to Localization. The last table is kept in the
/// PlayerPrefs with its version, so a start with an unchanged version needs no download.
/// </summary>
public static class LocalizationManager
{
    public static string LinkToLoca { private get; set; }

    /// <summary>
    /// Hands the kept table, if there is one, to Localization; false without one.
    /// </summary>
    public static bool LoadKept()
    {
        if (!PlayerPrefs.HasKey("LocalizationTable"))
        {
            return false;
        }
        Localization.Load(PlayerPrefs.GetString("LocalizationTable"));
        return true;
    }

    /// <summary>
    /// With useCache a kept table of the same version is used; otherwise, or without one, the
    /// file is downloaded. A failed download leaves the current table in place.
    /// </summary>
    public static IEnumerator LoadLocalization(uint version, bool useCache)
    {
        if (useCache && PlayerPrefs.GetInt("LocalizationVersion") == (int)version && LoadKept())
        {
            yield break;
        }

        using (UnityWebRequest request = UnityWebRequest.Get(LinkToLoca))
        {
            yield return request.Send();
            if (request.isError || request.responseCode != 200)
            {
                Debug.LogWarning("LocalizationManager: no table from " + LinkToLoca + " " + request.error);
                yield break;
            }

            Localization.Load(request.downloadHandler.text);
            PlayerPrefs.SetString("LocalizationTable", request.downloadHandler.text);
            PlayerPrefs.SetInt("LocalizationVersion", (int)version);
        }
    }
}
