/*
 * Toggles the global audio setting and keeps a button's sprite, pressed sprite and localized label
 * matched to it. Awake, each click and OnLocalize all run UpdateButtonState, which reads
 * SettingsManager.AudioEnabled anew every time, so the button never caches the setting itself.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class AudioButton : MonoBehaviour
{
    [SerializeField]
    private Text _text;

    [SerializeField]
    private Sprite _audioOnSprite;

    [SerializeField]
    private Sprite _audioOnPushedSprite;

    [SerializeField]
    private Sprite _audioOffSprite;

    [SerializeField]
    private Sprite _audioOffPushedSprite;

    private void Awake()
    {
        UpdateButtonState();
    }

    private void UpdateButtonState()
    {
        Button button = GetComponent<Button>();
        // A freshly constructed SpriteState leaves every transition sprite unset, so the pressed
        // sprite is the only one the button gets.
        SpriteState ss = new SpriteState();

        string label = null;

        if (SettingsManager.AudioEnabled)
        {
            button.image.sprite = _audioOnSprite;
            ss.pressedSprite = _audioOnPushedSprite;
            label = Localization.Get("SETTINGS_AUDIO_ON");
        }
        else
        {
            button.image.sprite = _audioOffSprite;
            ss.pressedSprite = _audioOffPushedSprite;
            label = Localization.Get("SETTINGS_AUDIO_OFF");
        }

        button.spriteState = ss;
        _text.text = label;
    }

    public void OnButtonClick()
    {
        // The setting is flipped before the refresh so that UpdateButtonState reads and shows the
        // new value.
        SettingsManager.AudioEnabled = !SettingsManager.AudioEnabled;
        UpdateButtonState();
    }

    private void OnLocalize()
    {
        // A refresh here fetches the label again in the current language.
        UpdateButtonState();
    }
}
