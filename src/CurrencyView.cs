/*
 * Displays one currency entry. Setting CurrencyId loads the icon asynchronously from an asset
 * bundle and colours the amount text when the player's current value nears its cap. The other
 * setters fill in the name, the amount text and the bar colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyView : MonoBehaviour {
	private int _currencyId;
	
	[SerializeField]
	private Image _currencyIconRef;
	
	[SerializeField]
	private Text _currencyNameText;
	
	[SerializeField]
	private Text _amountText;
	private int _currencyAmount;
	
	[SerializeField]
	private Image _colorBar;
	
	public int CurrencyId {
		set {
			_currencyId = value;

        
			// The sprite arrives in a coroutine callback, so the icon changes after the rest of
			// this setter has already run.
			StartCoroutine(AssetBundleDownloader.GetObject<Sprite>
			               (
				"currencyview.core",
				"FL_currency_" + _currencyId.ToString(),
				(result) => {
				_currencyIconRef.sprite = result;
			}
			)
			               );

			int cur = RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(value).mCurrent;
			int max = RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(value).mCapedAt;

			// A cap of 0 or less skips the colouring, and the text keeps its previous colour.
			if(max > 0)
			{
				// Percentage of the cap, e.g. 80 of 100 gives 80, which is compared with the first
				// CapReachingColors threshold.
				float percent = (float)cur * 100.0f / (float)max;
				if(percent >= SingletonMonobehaviour<Utility>.Instance.CapReachingColors[0].percentage)
				{
					_amountText.color = SingletonMonobehaviour<Utility>.Instance.CapReachingColors[0].color;
				}
				else
				{
					_amountText.color = Color.white;
				}
			}


		}
	}
	
	public string CurrencyName {
		set {
			_currencyNameText.text = value;
		}
	}
	
	public int currencyAmount {
		get {
			return _currencyAmount;
		}
		
		set {
			_currencyAmount = value;
			_amountText.text = _currencyAmount.ToString();
		}
	}
	
	public Color ColorOfBar {
		set {
			// Gives this bar its own material instance before the tint is applied.
			_colorBar.material = new Material(_colorBar.material);
			_colorBar.color = value;
			
			
		}
	}
}
