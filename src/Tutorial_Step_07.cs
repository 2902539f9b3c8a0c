/*
 * Opens the clan overview screen. Execute shows the first localized text and points the arrow at
 * the configured location. It also blackens a set of images and fills the currency view's slots 1
 * to 3 with the serialized amounts. NextState moves to the next tutorial state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Tutorial_Step_07 : TutorialBasePopUp
{
	[Space(10)][Header("CLAN OVERVIEW 1")]
	[SerializeField] List<TutorialLocaData> _tutorialLocaData;

	[SerializeField] GameObject _textBackground;
	[SerializeField] Text _textReference;
	[SerializeField] Text _tabToContinueReference;

	[SerializeField] List<Image> _imagesToBlack;

	[SerializeField] TutorialArrow _arrowRef;

	[SerializeField] ARROW_LOCATION _arrowLocation;

	[SerializeField] TutorialCurrencyViewController _currencyViewController;

    [SerializeField] int _amountResources;
    [SerializeField] int _amountSoftCurrency;
    [SerializeField] int _amountHardCurrency;

    int _contentIndex = 0;

    public override void Execute()
    {
		SingletonMonobehaviour<TutorialManager>.Instance.ActivateClickOverlay(false);

        _textReference.text = Localization.Get(_tutorialLocaData[_contentIndex].key);

        _tabToContinueReference.gameObject.SetActive(_tutorialLocaData[_contentIndex].tabToContinueActive);

		_arrowRef.SelectedLocation = _arrowLocation;
		_arrowRef.gameObject.SetActive(true);

		MakeImagesBlack();

        _currencyViewController.SetCurrency(1, _amountResources);
        _currencyViewController.SetCurrency(2, _amountSoftCurrency);
        _currencyViewController.SetCurrency(3, _amountHardCurrency);
	}

	/// <summary>
	/// Gives each image its own material copy before setting _Color to black, so the shared
	/// material and other images using it keep their colour.
	/// </summary>
	void MakeImagesBlack()
	{
		for(int i = 0; i < _imagesToBlack.Count; i++)
		{
			Image _image = _imagesToBlack[i];
			_image.material = new Material(_image.material);
			_image.material.SetColor("_Color", Color.black);

		}
	}

	public override void NextState()
	{
        ChangeTutorialState();
	}
}
