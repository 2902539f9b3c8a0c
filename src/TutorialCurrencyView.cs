/*
 * Shows a single currency amount; setting currencyAmount stores the value and rewrites the label
 * at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialCurrencyView : MonoBehaviour
{
	// Fields
	[SerializeField]
	private Text _amountText;
	private int _currencyAmount;

	// Properties
	public int currencyAmount
	{
		get
		{
			return this._currencyAmount;
		}
		set
		{
			this._currencyAmount = value;
			this._amountText.text = this._currencyAmount.ToString();
		}
	}
}
