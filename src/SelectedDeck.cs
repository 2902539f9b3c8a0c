/*
 * Fills a deck portrait for a given set. A color ID looked up from the set ID picks the
 * background, glow and name sprites and the name color, while the set's champion supplies the icon
 * and the deck HP. Init is a coroutine that turns the images on only after all content is set, and
 * then raises the static EventDeckReady.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectedDeck : MonoBehaviour
{
    [SerializeField]
    private Image _background;

    [SerializeField]
    private Image _glow;

    [SerializeField]
    private Image _nameBackground;

    [SerializeField]
    private Text _nameText;

    [SerializeField]
    private Text _healthText;

    [SerializeField]
    private RectTransform _healthHolderTransform;

    [SerializeField]
    private Image _creatureIcon;

    public delegate void DeckReady();

    public static event DeckReady EventDeckReady;

    public int ColorId { get; private set; }

    public IEnumerator Init(int setId, SpriteHolder portraits)
    {
        ColorId = RPC_LS_ClientDatabaseInit.instance.laborData.GetColorIdBySetId(setId);
        yield return null;
        // Sprite names end with the color ID, so color 2 loads the Resources sprite whose name
        // ends in _2.
        _background.sprite = Resources.Load<Sprite>("FL_deckselection_potrait_background_" + ColorId);

        _glow.sprite = Resources.Load<Sprite>("FL_deckselection_glow_" + ColorId);

        _nameBackground.sprite = Resources.Load<Sprite>("FL_deckselection_deckname_" + ColorId);

        _nameText.text = Localization.Get("SetName" + setId).ToUpper();
        // ColorId also indexes ResourceColorTypes, so it must lie within that list's range.
        _nameText.color = SingletonMonobehaviour<Utility>.Instance.ResourceColorTypes[ColorId];

        var champion = RPC_LS_ClientDatabaseInit.instance.getChampion(setId);
        _creatureIcon.sprite = portraits.GetSpriteWithID(champion.id);
        var fusionData = FusionMaster.GetCreatureFusionData(champion.id);
        _healthText.text = FusionMaster.GetDeckHP(fusionData).ToString();
        // Rebuilds the layout at once so the health holder fits the new HP text in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(_healthHolderTransform);

        _background.gameObject.SetActive(true);
        _glow.gameObject.SetActive(true);
        _nameBackground.gameObject.SetActive(true);
        _creatureIcon.gameObject.SetActive(true);

        // Invoked without a null check, so at least one handler must be subscribed before Init
        // reaches this line.
        EventDeckReady();
    }
}
