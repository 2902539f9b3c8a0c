using UnityEngine;

/// <summary>
/// One sound effect: the AudioSource beside it plays the clip. On Awake it registers with
/// AudioManager under its SFXFILES key, so AudioManager.PlayAudio(key) finds it. Each play varies
/// volume and pitch at random by up to the set variation.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioFile : MonoBehaviour
{
    [SerializeField]
    private SFXFILES _file;
    [SerializeField]
    private float _volume = 1f;
    [SerializeField]
    private float _volumeVariation;
    [SerializeField]
    private float _pitch = 1f;
    [SerializeField]
    private float _pitchVariation;

    /// <summary>
    /// Lowers the music while this sound plays (BGMFile.SetDamping).
    /// </summary>
    public bool dampBGM;

    void Awake()
    {
        AudioManager.audioSources[_file] = this;
    }

    void OnDestroy()
    {
        AudioFile registered;
        if (AudioManager.audioSources.TryGetValue(_file, out registered) && ReferenceEquals(registered, this))
        {
            AudioManager.audioSources.Remove(_file);
        }
    }

    public float CalculatePitchValue()
    {
        return _pitch + Random.Range(-_pitchVariation, _pitchVariation);
    }

    public float CalculateVolumeValue()
    {
        return Mathf.Clamp01(_volume + Random.Range(-_volumeVariation, _volumeVariation));
    }

    public void Play()
    {
        GetComponent<AudioSource>().Play();
    }

    public void Stop()
    {
        GetComponent<AudioSource>().Stop();
    }
}
