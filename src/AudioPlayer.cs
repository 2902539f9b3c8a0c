using UnityEngine;

/// <summary>
/// Lets an effect object play its sound effect through AudioManager when the effect is shown.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
    [SerializeField]
    private SFXFILES _sfx;
    [SerializeField]
    private bool _playOneShot;

    public void Play()
    {
        AudioManager.PlayAudio(_sfx, _playOneShot);
    }
}
