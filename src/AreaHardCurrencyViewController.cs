/*
 * Builds the hard currency section inside a scroll view. UpdateViewController downloads a box
 * prefab and places it under the given parent. It then fills the box's grid with one pooled button
 * per package and stores each button in the view's button list. Last, it resets the scroll to the
 * top and applies Google Play prices. Both price methods and the IAP-id lookup work from that
 * button list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SA.IOSNative.StoreKit;
using UnityEngine;
using UnityEngine.UI;

public class AreaHardCurrencyViewController : MonoBehaviour
{

	#region LifeCycle
	[SerializeField]
	private AreaHardCurrencyView _view;

	[SerializeField]
	private GameObject _offerSlotsTop;

	private int _maxSlots;
	#endregion

	public IEnumerator UpdateViewController(List<HardCurrencyPackage> items, List<GoogleProductTemplate> googleProducts, List<Product> iosProducts, Transform parentTransform, ScrollRect scrollRect)
	{
		// An empty package list creates no box and no pool.
		if (items.Count == 0) {
			yield break;
		}
		
		GameObject tmpBoxView = null;
		// Each yield waits for the asset download; the delegate stores what it delivered.
		yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("shop.core","BoxView", delegate(GameObject result) {
			tmpBoxView = result;
		}));
		
		GameObject boxView = (GameObject) Instantiate(tmpBoxView);
		boxView.transform.SetParent(parentTransform);
		boxView.transform.localScale = Vector3.one;
		boxView.transform.localPosition = new Vector3(1300, 0f, 0f);
		boxView.GetComponentInChildren<Text>().text = Localization.Get("SHOP_HEADER_IAPS");
		_offerSlotsTop = boxView.GetComponentInChildren<GridLayoutGroup>().gameObject;
		
		GameObject offerSlotAsset = null;
		yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("shop.core","HardCurrencyButton", delegate(GameObject result) {
			offerSlotAsset = result;
		}));
		
		ObjectPool.CreateObjectPool(offerSlotAsset, "HardCurrencyButton", true, transform, items.Count);
		
		_maxSlots = items.Count;
		
		for (int i = 0; i < _maxSlots; i++) {
			GameObject go = ObjectPool.GetPooledObject("HardCurrencyButton");
			go.transform.localScale = Vector3.one;
			go.transform.SetParent(_offerSlotsTop.GetComponent<GridLayoutGroup>().transform);
			go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y, 0f);
			go.GetComponent<HardCurrencyPackageButton>().data = items[i];
			_view.buttons.Add(go);
		}
		
		// Waiting a frame lets the layout rebuild before the scroll position is reset.
		yield return null;
		
		scrollRect.verticalNormalizedPosition = 1f;
		scrollRect.content.anchoredPosition = new Vector2(scrollRect.content.anchoredPosition.x, 0f);
		
		UpdatePricesAnroid(googleProducts);
	}
	
	public void UpdatePricesAnroid(List<GoogleProductTemplate> products){
		if( _view != null ){
			foreach(GameObject obj in _view.buttons )
			{
				if( obj != null )
				{
					HardCurrencyPackageButton hcpb = obj.GetComponent<HardCurrencyPackageButton>();	
					if(hcpb != null && hcpb.data != null){
						foreach(GoogleProductTemplate gpt in products)
						{
							string sku = gpt.SKU;
							// Everything after the first four characters of the SKU must parse as
							// an integer, or Convert.ToInt32 throws: a SKU reading abcd12 gives
							// 12.
							int id = System.Convert.ToInt32(sku.Substring(4));

							if(id == ((HardCurrencyPackage)hcpb.data).iapID){
								hcpb.UpdatePrice(gpt.LocalizedPrice);
								// Stops at the first matching product for this button.
								break;
							}
						}
					}
				}
			}
		}
	}
	
	public void UpdatePricesIOS(List<Product> products){
		if( _view != null ){
			foreach(GameObject obj in _view.buttons )
			{
				if( obj != null )
				{
					HardCurrencyPackageButton hcpb = obj.GetComponent<HardCurrencyPackageButton>();
					if( hcpb != null && hcpb.data != null){
						foreach(Product prod in products)
						{
							string sku = prod.Id;
							int id = System.Convert.ToInt32(sku.Substring(4));

							if( id == ((HardCurrencyPackage)hcpb.data).iapID){
								hcpb.UpdatePrice(prod.LocalizedPrice);
								break;
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Linear scan that expects every button to carry a HardCurrencyPackageButton with package
	/// data; returns null when no package has the id.
	/// </summary>
	public HardCurrencyPackage GetPackageItemByIapId(int iapId)
	{
		if( _view != null ) {
			for(int i = 0; i < _view.buttons.Count; i++) {
				HardCurrencyPackageButton o = _view.buttons[i].GetComponent<HardCurrencyPackageButton>();
				HardCurrencyPackage p = (HardCurrencyPackage)o.data;
                if (p.iapID == iapId) {
					return p;
				}
			}
		}
		return null;
	}
}
