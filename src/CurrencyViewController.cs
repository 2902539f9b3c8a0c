using System;
using UnityEngine;
using UnityEngine.UI;

public class CurrencyViewController : MonoBehaviour {
	
	//int currencyIDs in wich this view will be responsible for: could contain hardcurrency as well as softcurrency
	[SerializeField]
	private CurrencyView _softCurrencyView = null;
	[SerializeField]
	private CurrencyView _hardCurrencyView = null;	
	[SerializeField]
	private CurrencyView _resourceCurrencyView = null;
	
	/// <summary>
	/// Sets the currency of the view and sets visually its amount 
	/// if the currencyID is not the id of softCurrency(value == 1) or hardCurrency(value == 2) it will be treated as an artifact
	/// </summary>
	/// <param name="currency">Currency.</param> accepted are 1 or 2 and 3-9
	/// <param name="amount">Amount.</param>
	public void SetCurrency(int currency, int amount) {
		switch (currency) {
		case 1:
			if(_softCurrencyView != null) {
				_softCurrencyView.CurrencyId = currency;
				_softCurrencyView.currencyAmount = amount;
				_softCurrencyView.CurrencyName = Localization.Get("CURRENCY_NAME_" + currency.ToString());
			}	
			break;
		case 2:
			if(_hardCurrencyView != null) {
				_hardCurrencyView.CurrencyId = currency;
				_hardCurrencyView.currencyAmount = amount;
				_hardCurrencyView.CurrencyName = Localization.Get("CURRENCY_NAME_" + currency.ToString());
			}			
			break;
		case 3:
			break;

		default:
			if(_resourceCurrencyView != null) {
				_resourceCurrencyView.gameObject.SetActive(true);
				// ResourceColorTypes is indexed from currency minus 3, so only ids 4 to 9 pick a
				// color, and 4 maps to index 1. Ids of 10 or more keep the previous bar color.
				if (currency < 10) {
					_resourceCurrencyView.ColorOfBar = SingletonMonobehaviour<Utility>.
					                                   Instance.ResourceColorTypes[currency - 3];
				}
				_resourceCurrencyView.CurrencyId = currency;
				_resourceCurrencyView.currencyAmount = amount;
				_resourceCurrencyView.CurrencyName = Localization.Get("CURRENCY_NAME_" + currency.ToString());
			}			
			break;
		}		
	}

	/// <summary>
	/// Sets the buttons interactivable Attribute to value
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void SetButtonInteractability(bool value) {
		if (_softCurrencyView != null) {
			_softCurrencyView.GetComponent<Button>().interactable = value;
		}
		if (_hardCurrencyView != null) {
			_hardCurrencyView.GetComponent<Button>().interactable = value;
		}
		if (_resourceCurrencyView != null) {
			_resourceCurrencyView.GetComponent<Button>().interactable = value;
		}
	}

	/// <summary>
	/// Disables the game object.
	/// </summary>
	public void DisableGameObject() {
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Navigates to shop when this script gets triggered
	/// </summary>
	public void GoToShop() {
		MainMenuHolder.Instance.ChangeState(MAINMENUSTATE.SHOP);
	}
}
