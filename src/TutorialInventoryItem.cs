/*
 * Shows one currency in a tutorial inventory row: its name, current amount and cap. For IDs below
 * 10, it also shows an icon and a tinted progress bar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialInventoryItem : MonoBehaviour
{
	[SerializeField]
	private Image 	  _background, _progress, _icon;

	[SerializeField]
	private Text _amountText, _nameText, _capAmountText, _diffAmountText;

	[SerializeField]
	private Image _fullIcon;

	[Serializable]
	public struct InventoryAssets
	{
		public int id;
		public Sprite icon;
	}

	[SerializeField]
	private List<InventoryAssets> _inventoryAssets;

	// Use this for initialization
	public void Init(int currencyId, RPC_DATA_Currency data)
	{
		if(currencyId < 10)
		{
			LoadAssets(currencyId);
		}
		else
		{
			Debug.Log("ToDo: Event Resource handling id: " + currencyId + " e.g. load only resource icon and no max value and label!");
		}

		_nameText.text = Localization.Get("CURRENCY_NAME_" + currencyId);

		_amountText.text = data.mCurrent.ToString();
		_capAmountText.text = data.mCapedAt.ToString();

		if(currencyId < 10)
		{
			// Colour indexes are offset by 3, so currency 3 uses colour 0. The fill is current
			// over cap, so 50 of 200 gives 0.25.
			_progress.color = SingletonMonobehaviour<Utility>.Instance.ResourceColorTypes[currencyId - 3];
			_progress.fillAmount = data.mCurrent / (float)data.mCapedAt;
		}
	}

	private void LoadAssets(int currencyId)
	{
		// Indexes the list by position, not by the id field of its entries.
		_icon.sprite = _inventoryAssets[currencyId].icon;
		_icon.SetNativeSize();
	}

	public void SetDiffAmount(int diff)
	{
		_fullIcon.gameObject.SetActive(false);
		_diffAmountText.text = "+" + diff.ToString();
	}
}
