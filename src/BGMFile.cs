using System.Collections;
using UnityEngine;

/// <summary>
/// One music track: the AudioSource beside it plays the clip. On Awake it registers with
/// AudioManager under its BGMFILES key. fadeCurve gives the volume share over a cross-fade (0 at
/// its start, 1 at its end); playback starts startTime seconds into the clip; while a damping sound
/// effect plays, the track sinks to dampedVolume of its volume.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class BGMFile : MonoBehaviour
{
    [SerializeField]
    private BGMFILES _file;
    [SerializeField]
    private AnimationCurve _fadeCurve;
    [SerializeField]
    private float _startTime;
    [SerializeField]
    private float _dampedVolume = 0.5f;

    public float volumeMultiplier = 1f;

    void Awake()
    {
        AudioManager.bgmSources[_file] = this;
    }

    void OnDestroy()
    {
        BGMFile registered;
        if (AudioManager.bgmSources.TryGetValue(_file, out registered) && ReferenceEquals(registered, this))
        {
            AudioManager.bgmSources.Remove(_file);
        }
    }

    /// <summary>
    /// The curve read at the share of the fade that has passed, e.g. time 0.5 of duration 2 reads
    /// it at 0.25.
    /// </summary>
    public float GetValueFromCurve(float time, float duration)
    {
        return _fadeCurve.Evaluate(time / duration);
    }

    public void SetStartTime()
    {
        GetComponent<AudioSource>().time = _startTime;
    }

    /// <summary>
    /// A new damping sound restarts the wait, so the music comes back after the last one ends.
    /// </summary>
    public void SetDamping(AudioSource sfx)
    {
        StopAllCoroutines();
        StartCoroutine(Damp(sfx.clip.length / sfx.pitch));
    }

    private IEnumerator Damp(float duration)
    {
        AudioSource music = GetComponent<AudioSource>();
        music.volume = AudioManager.GetGlobalVolume() * volumeMultiplier * _dampedVolume;
        yield return new WaitForSeconds(duration);
        music.volume = AudioManager.GetGlobalVolume() * volumeMultiplier;
    }
}
