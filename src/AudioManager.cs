/*
 * Plays sound effects and background music through AudioFile and BGMFile components registered per
 * enum value in two static dictionaries, and keeps the listener volume in PlayerPrefs. A sound
 * effect gets a computed pitch and volume and is tagged in its GameObject name for one second.
 * Background tracks switch by crossfade: activeBGM holds the current source, fadingBGM the
 * incoming one, and fadeRoutine the coroutine running between them. Coroutines run on the
 * singleton Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : SingletonMonobehaviour<AudioManager>
{
    public static Dictionary<SFXFILES, AudioFile> audioSources = new Dictionary<SFXFILES, AudioFile>();
    public static Dictionary<BGMFILES, BGMFile> bgmSources = new Dictionary<BGMFILES, BGMFile>();
    private static AudioSource activeBGM;
    private static AudioSource fadingBGM;
    private static Coroutine fadeRoutine;
    private static float volume = 1;

    /// <summary>
    /// Returns the listener volume stored in PlayerPrefs
    /// </summary>
    public static float ListenerVolume {
        get {
            return PlayerPrefs.GetFloat("ListenerVolume", 1);
        }
        set {
            PlayerPrefs.SetFloat("ListenerVolume", value);
            AudioListener.volume = value;
        }
    }
    protected override void Init() {
        DontDestroyOnLoad(gameObject);
        // Assigning the stored value back runs the setter, which applies it to
        // AudioListener.volume at startup.
        ListenerVolume = ListenerVolume;
    }
    protected override void CleanUp() {
        audioSources.Clear();
        bgmSources.Clear();
        StopAllCoroutines();
        fadingBGM = null;
    }

    //SFX PLAYBACK -----------------------------------------
    public static void PlayAudio(SFXFILES fileType, bool playOneShot = false) {
        // The indexer throws if fileType was never registered, unlike the BGM overload, which
        // returns silently.
        AudioFile tempSFX = audioSources[fileType];
        AudioSource temp = tempSFX.GetComponent<AudioSource>();
        temp.pitch = audioSources[fileType].CalculatePitchValue();
        temp.volume = audioSources[fileType].CalculateVolumeValue();
        // PlayOneShot lets copies of the clip overlap on one source; otherwise the AudioFile's own
        // Play is used.
        if (playOneShot) {
            temp.PlayOneShot(temp.clip);
        } else {
            tempSFX.Play();
        }
        // RemovePlayName or StopAudio strips the marker; calls within one second append it again,
        // and Replace removes every copy.
        tempSFX.gameObject.name += "(Playing)";
        Instance.StartCoroutine(RemovePlayName(fileType));
        // Only effects flagged dampBGM lower music, and only while a track is active; the effect's
        // source is passed to the BGMFile.
        if (tempSFX.dampBGM && activeBGM != null) {
            BGMFile bgm = activeBGM.GetComponent<BGMFile>();
            if (bgm != null) {
                bgm.SetDamping(temp);
            }
        }
    }
    public static void StopAudio(SFXFILES fileType) {
        audioSources[fileType].gameObject.name = audioSources[fileType].gameObject.name.Replace("(Playing)", string.Empty);
        audioSources[fileType].Stop();
    }
    private static IEnumerator RemovePlayName(SFXFILES fileType) {
        yield return new WaitForSeconds(1);
        audioSources[fileType].gameObject.name = audioSources[fileType].gameObject.name.Replace("(Playing)", string.Empty);
    }

    //BGM PLAYBACK -------------------------------------
    public static void PlayAudio(BGMFILES fileType, float fadeTime = 1) {
        if (!bgmSources.ContainsKey(fileType)) {
            return;
        }
        AudioSource requested = bgmSources[fileType].GetComponent<AudioSource>();
        // During a crossfade, asking for the incoming track again does nothing; any other request
        // aborts the fade, stops the outgoing track and promotes the incoming one, left at its
        // mid-fade volume.
        if (fadingBGM != null) {
            if (fadingBGM == requested) {
                return;
            }
            Instance.StopCoroutine(fadeRoutine);
            if (activeBGM != null) {
                activeBGM.Stop();
            }
            activeBGM = fadingBGM;
            fadingBGM = null;
        }
        // A request for the track already playing does not restart it.
        if (activeBGM != null && activeBGM == bgmSources[fileType].GetComponent<AudioSource>()) {
            return;
        }
        bgmSources[fileType].SetStartTime();
        // With a track active the new one crossfades in; otherwise it starts at once, e.g. volume
        // 0.5 and volumeMultiplier 0.8 give 0.4.
        if (activeBGM != null) {
            fadingBGM = requested;
            fadeRoutine = Instance.StartCoroutine(FadeBGM(requested, fadeTime));
        } else {
            bgmSources[fileType].GetComponent<AudioSource>().Play();
            activeBGM = bgmSources[fileType].GetComponent<AudioSource>();
            activeBGM.volume = volume * activeBGM.GetComponent<BGMFile>().volumeMultiplier;
        }
    }
    private static IEnumerator FadeBGM(AudioSource newBGM, float fadeTime = 1) {
        float startFadeTime = fadeTime;
        newBGM.Play();
        while (fadeTime > 0 && activeBGM != null && newBGM != null) {
            // Clamping at zero lets the last frame sample the curve endpoints.
            fadeTime = fadeTime - Time.deltaTime <= 0 ? 0 : fadeTime - Time.deltaTime;
            // The outgoing track samples remaining time and the incoming one elapsed time: with
            // fadeTime 1, after 0.25 s they read 0.75 and 0.25 of 1.
            activeBGM.volume = activeBGM.GetComponent<BGMFile>().GetValueFromCurve(fadeTime, startFadeTime) * volume * activeBGM.GetComponent<BGMFile>().volumeMultiplier;
            newBGM.volume = newBGM.GetComponent<BGMFile>().GetValueFromCurve(startFadeTime - fadeTime, startFadeTime) * volume * newBGM.GetComponent<BGMFile>().volumeMultiplier;
            yield return new WaitForEndOfFrame();
        }
        if (newBGM != null) {
            // Sets the exact final volume whatever the curve ended at.
            newBGM.volume = volume * newBGM.GetComponent<BGMFile>().volumeMultiplier;
        }
        activeBGM.Stop();
        activeBGM = newBGM;
        fadingBGM = null;
    }
    public static void SetGlobalVolumeTo(float vol) {
        volume = vol;
        // Only the active track is rescaled here; a track fading in reads the new volume on its
        // next fade frame.
        if (activeBGM != null) {
            activeBGM.volume = volume * activeBGM.GetComponent<BGMFile>().volumeMultiplier;
        }
    }
    public static float GetGlobalVolume() {
        return volume;
    }
}
