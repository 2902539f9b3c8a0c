/*
 * Fills a static deck overview screen once in Execute, and NextState moves on. It shows the first
 * localized hint with its tap-to-continue flag and places the arrow at the serialized location. It
 * also pushes the resource, soft and hard currency amounts to the currency view, and writes the
 * health and multiplier labels, the set name and the deck info text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial_Step_15 : TutorialBasePopUp
{
    [Space(10)]
    [Header("CLAN OVERVIEW 2")]
    [SerializeField]
    private List<TutorialLocaData> _tutorialLocaData;

    [SerializeField]
    private GameObject _textBackground;

    [SerializeField]
    private Text _textReference;

    [SerializeField]
    private Text _tabToContinueReference;

    private int _contentIndex = 0;

    [SerializeField]
    private TutorialArrow _arrowRef;

    [SerializeField]
    private ARROW_LOCATION _arrowLocation;

    [SerializeField]
    private List<Image> _imagesToBlack;

    [SerializeField]
    private TutorialCurrencyViewController _currencyViewController;

    [SerializeField]
    private int _amountResources;

    [SerializeField]
    private int _amountSoftCurrency;

    [SerializeField]
    private int _amountHardCurrency;

    [SerializeField]
    private Text _currentActiveHealthLabel;

    [SerializeField]
    private float _currentActiveHealth;

    [SerializeField]
    private Text _currentActiveHealthMultiplierLabel;

    [SerializeField]
    private float _currentActiveHealthMultiplier;

    [SerializeField]
    private Text _currentActiveDamageMultiplierLabel;

    [SerializeField]
    private float _currentActiveDamageMultiplier;

    [SerializeField]
    private Text _setName;

    [SerializeField]
    private Text _deckInformationText;

    public override void Execute()
    {
        TutorialManager.Instance.ActivateClickOverlay(false);
        _textReference.text = Localization.Get(_tutorialLocaData[_contentIndex].key);
        // The tap-to-continue label is shown only when the first hint data asks for it.
        _tabToContinueReference.gameObject.SetActive(_tutorialLocaData[_contentIndex].tabToContinueActive);

        // The arrow location is set before the arrow is activated.
        _arrowRef.SelectedLocation = _arrowLocation;
        _arrowRef.gameObject.SetActive(true);

        // The currency view receives ids 1, 2 and 3 for resources, soft currency and hard
        // currency.
        _currencyViewController.SetCurrency(1, _amountResources);
        _currencyViewController.SetCurrency(2, _amountSoftCurrency);
        _currencyViewController.SetCurrency(3, _amountHardCurrency);

        // Concatenating with string.Empty converts the float with default formatting, so 250 shows
        // as "250". The multiplier labels get an "x" prefix, so 1.5 shows as "x1.5".
        _currentActiveHealthLabel.text = string.Empty + _currentActiveHealth;
        _currentActiveHealthMultiplierLabel.text = "x" + _currentActiveHealthMultiplier;
        _currentActiveDamageMultiplierLabel.text = "x" + _currentActiveDamageMultiplier;
        // The set name comes from a fixed localization key and is shown in upper case.
        _setName.text = Localization.Get("SetName18").ToUpper();

        // Left-middle alignment is applied to the deck info text before its localized content is
        // assigned.
        _deckInformationText.alignment = TextAnchor.MiddleLeft;
        _deckInformationText.text = Localization.Get("DECK_INFO_18");
    }

    public override void NextState()
    {
        ChangeTutorialState();
    }
}
