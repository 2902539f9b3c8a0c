/*
 * Countdown label for an offer. time stores the value and shows it through Utility.FormatTime,
 * DecreaseTime subtracts one per call and refreshes the label, isActive shows or hides the object,
 * and style sets the header sprite and text colours.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfferTimerHandler : MonoBehaviour {
	[SerializeField]
	private Text _timerText;
	private bool _isActive;
	private int _time;

	private OFFER_STYLE _style;

	[SerializeField]
	private Sprite _headerOrange;
	[SerializeField]
	private Sprite _headerPurple;

	[SerializeField]
	private Image _headerImage;

	[SerializeField]
	private Text _text;
	[SerializeField]
	private Text _text2;

	private void Awake() {
		// _isActive defaults to false, so the timer deactivates itself on its first Awake unless
		// isActive was set to true first.
		gameObject.SetActive(_isActive);
	}

	public void DecreaseTime() {
		_time--;
		_timerText.text = Utility.FormatTime(_time, true);
	}

	private void UpdateHeaderStyle()
	{
		PartColors colors = SingletonMonobehaviour<ShopPage>.Instance.shopPartColorsHolder.blackOnOrange;
		switch (_style)
		{
		// Here black-on-orange selects the purple sprite and the purple-on-black colours, and
		// purple-on-black selects the reverse, the opposite of OfferHeaderHandler's mapping.
		case OFFER_STYLE.OFFER_STYLE_BLACK_ON_ORANGE:
			colors = SingletonMonobehaviour<ShopPage>.Instance.shopPartColorsHolder.purpleOnBlack;
			_headerImage.sprite = _headerPurple;
			break;

		case OFFER_STYLE.OFFER_STYLE_PURPLE_ON_BLACK:
			colors = SingletonMonobehaviour<ShopPage>.Instance.shopPartColorsHolder.blackOnOrange;
			_headerImage.sprite = _headerOrange;
			break;
		}

		// Both labels always take the same colour.
		_text.color = colors.textColor;
		_text2.color = colors.textColor;
	}

	public int time
	{
		set
		{
			_time = value;
			_timerText.text = Utility.FormatTime(_time, true);
		}
	}

	public bool isActive
	{
		set
		{
			_isActive = value;
			gameObject.SetActive(_isActive);
		}
	}

	public OFFER_STYLE style
	{
		set
		{
			_style = value;
			UpdateHeaderStyle();
		}
	}



}
