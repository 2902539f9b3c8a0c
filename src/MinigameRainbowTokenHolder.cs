/*
 * Builds and drives a row of color token buttons for a minigame. Init either shows an empty "no
 * minigame" state or lays out one button per available color, with a fill bar showing that color's
 * currency against its cap, and grays everything out when the ID-10 currency is zero.
 * OnClickColorButton then toggles a single selected color, checks it, grays the other non-rainbow
 * colors, and broadcasts each new selection through the static EventChangeSelection. Init must run
 * before any click, because the click handler walks the color list that Init stores.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MinigameRainbowTokenHolder : MonoBehaviour
{
    public delegate void ChangeSelection(SET_COLOR color);

    [SerializeField]
    private Text _moreTokesLabel;
    [SerializeField]
    private Text _headerText;
    [SerializeField]
    private Text _noMinigameText;
    [SerializeField]
    private RectTransform _buttonsBackground;
    private SET_COLOR _selectedColor;
    /// <summary>
    /// Colors in the current bar. Init replaces this list, and the click handler uses it for
    /// recoloring.
    /// </summary>
    private List<SET_COLOR> _availableColors = new List<SET_COLOR>();

    [SerializeField]
    private List<RainbowButton> _buttons = new List<RainbowButton>();
    [SerializeField]
    private List<float> _sizes = new List<float>();

    /// <summary>
    /// Static, so it fires for selections on any instance. The empty default handler lets it be
    /// invoked without a null check.
    /// </summary>
    public static event ChangeSelection EventChangeSelection = color => { };


    public void Init(List<SET_COLOR> availableColors, bool createEmpty = false)
    {
        _availableColors = availableColors;

        if (!createEmpty)
        {
            _noMinigameText.gameObject.SetActive(false);
            _headerText.text = Localization.Get("PRISM_CHOOSE_TEXT");
            // Any positive balance of currency 10 enables the buttons. A zero balance builds the
            // bar grayed and non-interactable.
            int tokens = RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(10).mCurrent;
            CreateBar(tokens > 0);
        }
        else
        {
            _headerText.text = string.Empty;
            _moreTokesLabel.text = string.Empty;

            _noMinigameText.gameObject.SetActive(true);
            // Only the background width changes here, set to the zero-color entry. Button
            // visibility is left as it was.
            _buttonsBackground.sizeDelta = new Vector2(_sizes[0], _buttonsBackground.sizeDelta.y);
        }
    }

    void OnDisable()
    {
        // Hides the empty-state text whenever the holder is disabled, so it stays hidden unless
        // the next Init passes createEmpty.
        _noMinigameText.gameObject.SetActive(false);
    }
    void ResetBar()
    {
        foreach (var button in _buttons)
        {
            button.button.gameObject.SetActive(false);
        }
    }

    private void CreateBar(bool enoughTokensAvailable = true)
    {
        // Hides every configured button first, so only those in the current color list end up
        // shown.
        ResetBar();     
        _buttonsBackground.sizeDelta = new Vector2(_sizes[_availableColors.Count], _buttonsBackground.sizeDelta.y);
        foreach (var color in _availableColors)
        {
            // Each color has its own currency, with ID 3 plus its enum value. For example, a color
            // whose value is 2 reads currency 5.
            int tokens = RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(3 + (int)color).mCurrent;
            int maxTokens = RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(3 + (int)color).mCapedAt;
            // The fill amount is current over cap. For example, 3 of 10 tokens gives 0.3.
            float progress = (float)tokens / maxTokens;

            var button = this.GetButtonByColor(color);
            if (button != null)
            {
                button.button.gameObject.SetActive(true);
                button.backgroundProgress.fillAmount = progress;
                if (!enoughTokensAvailable)
                {
                    // deactivate button
                    button.button.interactable = false;
                    // Each graphic gets a new copy of its current material before it is recolored,
                    // so it no longer shares a material object with other graphics. Every rebuild
                    // makes fresh copies.
                    button.button.gameObject.GetComponent<RawImage>().material = new Material(button.button.gameObject.GetComponent<RawImage>().material);
                    button.button.gameObject.GetComponent<RawImage>().color = Color.gray;
                    button.backgroundProgress.material = new Material(button.backgroundProgress.material);
                    button.backgroundProgress.color = Color.gray;
                    button.ring.material = new Material(button.ring.material);
                    button.ring.color = Color.gray;
                    button.icon.material = new Material(button.icon.material);
                    button.icon.color = Color.gray;
                }
                else
                {
                    // The enabled path clears any leftover selection check and restores white. The
                    // disabled path above leaves checks as they were.
                    button.check.gameObject.SetActive(false);
                    button.button.gameObject.GetComponent<RawImage>().material = new Material(button.button.gameObject.GetComponent<RawImage>().material);
                    button.button.gameObject.GetComponent<RawImage>().color = Color.white;
                    button.backgroundProgress.material = new Material(button.backgroundProgress.material);
                    button.backgroundProgress.color = Color.white;
                    button.ring.material = new Material(button.ring.material);
                    button.ring.color = Color.white;
                    button.icon.material = new Material(button.icon.material);
                    button.icon.color = Color.white;
                }
            }
        }

        if (!enoughTokensAvailable)
        {            
            // This label is shown only on the disabled path, and this method never hides it.
            _moreTokesLabel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns the first entry for the color, or null when none is configured.
    /// </summary>
    private RainbowButton GetButtonByColor(SET_COLOR color)
    {
        foreach (var button in _buttons)
        {
            if (button.color == color)
            {
                return button;
            }
        }
        return null;
    }

    /// <summary>
    /// The int is cast directly to SET_COLOR. Clicking a different color moves the selection, and
    /// clicking the selected one clears it.
    /// </summary>
    public void OnClickColorButton(int color)
    {
        if (_selectedColor != (SET_COLOR)color)
        {
            // unselect current and reset all other token colors
            if (_selectedColor != SET_COLOR.SET_COLOR_INVALIDE)
            {
                // Removes the previous selection's check and turns every non-rainbow color white
                // before the new selection grays them again.
                this.GetButtonByColor(_selectedColor).check.gameObject.SetActive(false);
                // reset all others
                foreach (var c in _availableColors)
                {
                    // Selection changes never recolor the rainbow button, so it keeps its own look
                    // whichever color is chosen.
                    if (c != SET_COLOR.SET_COLOR_RAINBOW)
                    {
                        var o = GetButtonByColor(c);
                        o.button.gameObject.GetComponent<RawImage>().material = new Material(o.button.gameObject.GetComponent<RawImage>().material);
                        o.button.gameObject.GetComponent<RawImage>().color = Color.white;
                        o.backgroundProgress.material = new Material(o.backgroundProgress.material);
                        o.backgroundProgress.color = Color.white;
                        o.ring.material = new Material(o.ring.material);
                        o.ring.color = Color.white;
                        o.icon.material = new Material(o.icon.material);
                        o.icon.color = Color.white;
                    }
                }
            }

            _selectedColor = (SET_COLOR)color;

            // select the color
            if (_selectedColor != SET_COLOR.SET_COLOR_INVALIDE)
            {
                // When the new value is SET_COLOR_INVALIDE this block is skipped, leaving all
                // colors white with nothing checked.
                this.GetButtonByColor(_selectedColor).check.gameObject.SetActive(true);
                // grey out all other colors
                foreach (var c in _availableColors)
                {
                    var o = GetButtonByColor(c);
                    if (c != _selectedColor && c != SET_COLOR.SET_COLOR_RAINBOW)
                    {
                        o.button.gameObject.GetComponent<RawImage>().material = new Material(o.button.gameObject.GetComponent<RawImage>().material);
                        o.button.gameObject.GetComponent<RawImage>().color = Color.gray;
                        o.backgroundProgress.material = new Material(o.backgroundProgress.material);
                        o.backgroundProgress.color = Color.gray;
                        o.ring.material = new Material(o.ring.material);
                        o.ring.color = Color.gray;
                        o.icon.material = new Material(o.icon.material);
                        o.icon.color = Color.gray;
                    }
                }
            }

        }
        else
        {
            // A second click on the selected color removes its check, resets the selection to
            // SET_COLOR_INVALIDE and turns every non-rainbow color white.
            this.GetButtonByColor(_selectedColor).check.gameObject.SetActive(false);
            _selectedColor = SET_COLOR.SET_COLOR_INVALIDE;
            // reset all to default
            foreach (var c in _availableColors)
            {
                if (c != SET_COLOR.SET_COLOR_RAINBOW)
                {
                    var o = GetButtonByColor(c);
                    o.button.gameObject.GetComponent<RawImage>().material = new Material(o.button.gameObject.GetComponent<RawImage>().material);
                    o.button.gameObject.GetComponent<RawImage>().color = Color.white;
                    o.backgroundProgress.material = new Material(o.backgroundProgress.material);
                    o.backgroundProgress.color = Color.white;
                    o.ring.material = new Material(o.ring.material);
                    o.ring.color = Color.white;
                    o.icon.material = new Material(o.icon.material);
                    o.icon.color = Color.white;
                }

            }
        }

        // Raised after every click, with the new color, or SET_COLOR_INVALIDE after a deselect.
        EventChangeSelection(_selectedColor);
    }

    /// <summary>
    /// Mapping, filled in the Inspector, from one SET_COLOR to the button and images that represent
    /// it.
    /// </summary>
    [System.Serializable]
    public class RainbowButton
    {
        public SET_COLOR color;
        public Button button;
        public Image backgroundProgress;
        public Image ring;
        public Image check;
        public Image icon;
    }
}
