/*
 * Sends a currency amount to one of three TutorialCurrencyView displays, chosen by an integer
 * code.
 */
using UnityEngine;

public class TutorialCurrencyViewController : MonoBehaviour
{
	// Fields
	[SerializeField]
	private TutorialCurrencyView _softCurrencyView;
	[SerializeField]
	private TutorialCurrencyView _hardCurrencyView;
	[SerializeField]
	private TutorialCurrencyView _resourceCurrencyView;

	// Methods
	public void SetCurrency(int currency, int amount)
	{
		// Code 1 goes to the resource view, 2 to the soft view and 3 to the hard view. Any other
		// code changes nothing.
		switch (currency)
		{
			case 1:
				this._resourceCurrencyView.currencyAmount = amount;
				break;
			case 2:
				this._softCurrencyView.currencyAmount = amount;
				break;
			case 3:
				this._hardCurrencyView.currencyAmount = amount;
				break;
		}
	}
}
