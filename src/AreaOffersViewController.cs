/*
 * Fills an offers tab with slots for a list of shop items, either as stripe rows of ShopOffer or
 * as a grid of HardCurrencyPackageButton. Each style downloads the slot prefab, sizes a pool to
 * the item count and loads one thumbnail holder per distinct package id. It then wires every
 * pooled slot with its image-ready handler, holder and data. The static EventViewReady fires once
 * as many images have reported as there are slots, or at once for an empty list. Stripe mode ticks
 * limited-time offers every second, and prices come from Google products matched by the number in
 * each SKU.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SA.IOSNative.StoreKit;
using UnityEngine;
using UnityEngine.UI;

public class AreaOffersViewController : MonoBehaviour
{
    #region LifeCycle
    [SerializeField]
    private AreaOffersView _view;

    [SerializeField]
    private LayoutGroup _layoutGroup;

    private int _maxSlots;
    private uint _amountImagesReady; //Each image has a callback! so we count the current amount ready and when its the same amount as the maxslots, invoke the updateviewready callback
   
    [SerializeField]
	private Text _headerText;
	
	public delegate void ViewReady();
    /// <summary>
    /// Starting with an empty delegate lets the event be raised with no subscribers.
    /// </summary>
    public static event ViewReady EventViewReady = delegate {};

    private List<ShopOffer> _offersWithTimer = new List<ShopOffer>();
    #endregion

    #region private
    
    /// <summary>
    /// Each slot counts once, because its handler is removed after the first report.
    /// </summary>
    public void OnOfferImageReady( ShopOffer offer ) {
       
		_amountImagesReady++;
		offer.EventOfferImageReady -= OnOfferImageReady;
		
        // With 4 slots the event fires on the fourth report.
        if (_amountImagesReady >= _maxSlots) {
            EventViewReady();
        }
       
    }

    public void OnOfferImageReady( HardCurrencyPackageButton offer ) {
       
		_amountImagesReady++;
		offer.EventOfferImageReady -= OnOfferImageReady;
		
        if (_amountImagesReady >= _maxSlots) {
            EventViewReady();
        }
       
    }
	
	public void UpdateHeader( VISIBLE_IN_SHOP_SCENE type )
	{
		// The key is built from the enum's integer value, so a value of 3 reads SHOP_HEADER_3.
		_headerText.text = (Localization.Get("SHOP_HEADER_" + (int)type));
	}
	
	public IEnumerator CreateStripeView(List<ShopBase> items) 
	{
		GameObject offerSlotAsset = null;
		yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("shop.core","ShopOfferSlot", delegate(GameObject result) {
			offerSlotAsset = result;
		}));

		ObjectPool.CreateObjectPool(offerSlotAsset, "shopOfferSlots", true, transform, items.Count);
        
		_maxSlots = items.Count;
		_amountImagesReady = 0;
		_offersWithTimer.Clear();
		
		// Caches holders by package id so each package's thumbnail bundle is downloaded once,
		// however many items share it.
		Dictionary<int, SpriteHolderOffers> holder = new Dictionary<int, SpriteHolderOffers>();
		
		for (int i = 0; i < _maxSlots; i++) {
			SpriteHolderOffers offerHolder;
			//IF THE PACKAGE ID IS A KEY THEN WE HAVE THIS PACKAGETHUMPS PREFAB
			if( !holder.TryGetValue(items[i].idPackage, out offerHolder)) {
				// The yield waits for the download before the loop advances, so the delegate's i
				// is still the current item.
				yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("shopofferthumbspackage"+items[i].idPackage.ToString()+".core", "ShopOfferThumbsPackage"+items[i].idPackage.ToString()+".prefab", delegate(GameObject value) {
					offerHolder = value.GetComponent<SpriteHolderOffers>();
					holder.Add(items[i].idPackage, offerHolder);
				}));
			}
		}
		
		for (int i = 0; i < _maxSlots; i++) {
			// In stripe style every item must be a ShopOfferBase. Every package id must also have
			// loaded into the holder cache, or the lookup below throws.
			ShopOfferBase item = (ShopOfferBase) items[i];
			GameObject go = ObjectPool.GetPooledObject("shopOfferSlots");
			go.transform.localScale = Vector3.one;
            go.transform.SetParent(_layoutGroup.transform);
            go.transform.localPosition = new Vector3( go.transform.localPosition.x,go.transform.localPosition.y,0f );
            go.GetComponent<ShopOffer>().EventOfferImageReady += OnOfferImageReady;
            go.GetComponent<ShopOffer>().holder = holder[item.idPackage];
            go.GetComponent<ShopOffer>().data = item;
            _view.buttons.Add(go);
            // Only limited-runtime offers join the per-second countdown.
            if( item.runtimeType == OFFER_RUNTIME_TYPE.OFFER_RUNTIME_TYPE_LIMITED ) {
                _offersWithTimer.Add(go.GetComponent<ShopOffer>());
            }
		}
        
        ((VerticalLayoutGroup)_layoutGroup).childForceExpandHeight = true;

        // Cancelled first so rebuilding the view doesn't stack a second repeating tick.
        CancelInvoke("DecreaseTime");

        if( _offersWithTimer.Count > 0 ) {
            // First tick after one second, then once a second.
            InvokeRepeating("DecreaseTime",1f,1f);
        }
        
		yield return null;
	}

    public IEnumerator CreateBoxView(List<ShopBase> items)
    {
        GameObject offerSlotAsset = null;
        yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("shop.core","HardCurrencyButton", delegate(GameObject result) {
            offerSlotAsset = result;
        }));
        
        ObjectPool.CreateObjectPool(offerSlotAsset, "HardCurrencyButton", true, transform, items.Count);
        
        _maxSlots = items.Count;
        _amountImagesReady = 0;
        
        Dictionary<int, SpriteHolderOffers> holder = new Dictionary<int, SpriteHolderOffers>();
        
        for (int i = 0; i < _maxSlots; i++) {
            SpriteHolderOffers offerHolder;
            //IF THE PACKAGE ID IS A KEY THEN WE HAVE THIS PACKAGETHUMPS PREFAB
            if( !holder.TryGetValue(items[i].idPackage, out offerHolder)) {
                yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("shopofferthumbspackage"+items[i].idPackage.ToString()+".core", "ShopOfferThumbsPackage"+items[i].idPackage.ToString()+".prefab", delegate(GameObject value) {
                    offerHolder = value.GetComponent<SpriteHolderOffers>();
                    holder.Add(items[i].idPackage, offerHolder);
                }));
            }
        }
        
        // Box style needs a GridLayoutGroup and stripe style a VerticalLayoutGroup, as each casts
        // _layoutGroup to its own type.
        for (int i = 0; i < _maxSlots; i++) {
            GameObject go = ObjectPool.GetPooledObject("HardCurrencyButton");
            go.transform.localScale = Vector3.one;
            go.transform.SetParent(_layoutGroup.transform);
            go.transform.localPosition = new Vector3( go.transform.localPosition.x,go.transform.localPosition.y,0f );
            go.GetComponent<HardCurrencyPackageButton>().EventOfferImageReady += OnOfferImageReady;
            go.GetComponent<HardCurrencyPackageButton>().holder = holder[items[i].idPackage];
            go.GetComponent<HardCurrencyPackageButton>().data = items[i];
            _view.buttons.Add(go);
        }
        
        ((GridLayoutGroup)_layoutGroup).CalculateLayoutInputVertical();
        
        yield return null;
    }
	#endregion

	#region custom update

	/// <summary>
	/// Styles other than STRIPE and BOX create no slots, yet Android prices are still applied to
	/// whatever the view already holds.
	/// </summary>
	public IEnumerator UpdateViewController(SHOP_CATEGORY_STYLE style, List<ShopBase> items, List<GoogleProductTemplate> googleProducts, List<Product> iosProducts) {
		if (items.Count == 0) {
			EventViewReady();
			yield break;
		}
				
		switch (style) {
			case SHOP_CATEGORY_STYLE.STRIPE : {
				yield return StartCoroutine(CreateStripeView(items));
				break;
			}

            case SHOP_CATEGORY_STYLE.BOX:
            {
                yield return StartCoroutine(CreateBoxView(items));
                break;
            }

            default :{
				break;
			}
		}
		
		UpdatePricesAnroid(googleProducts);
		yield return null;
	}
	
	public void UpdatePricesAnroid(List<GoogleProductTemplate> products){
		if( _view != null ){
			foreach(GameObject obj in _view.buttons)
			{
				if( obj != null )
				{
					// Stripe slots match only real-money offers, on currencyValue. Box slots match
					// a HardCurrencyPackage on iapID, or a real-money offer on currencyValue.
					ShopOffer so = obj.GetComponent<ShopOffer>();
					HardCurrencyPackageButton hcpb = obj.GetComponent<HardCurrencyPackageButton>();
					if( so != null)
					{
						if(so.data != null && so.data.currency == SHOP_CURRENCY.SHOP_CURRENCY_REAL_MONEY)
						{
							foreach(GoogleProductTemplate gpt in products)
							{
								string sku = gpt.SKU;
								int id = System.Convert.ToInt32(sku.Substring(4));
								
								if(id == so.data.currencyValue){
									so.UpdatePrice(gpt.LocalizedPrice);
									break;
								}
							}
						}
					}
					else if(hcpb != null && hcpb.data != null){
						foreach(GoogleProductTemplate gpt in products)
						{
							string sku = gpt.SKU;
							int id = System.Convert.ToInt32(sku.Substring(4));
							int productNumber = 0;
							
							// An exact type check, not a subclass test.
							if( hcpb.data.GetType() == typeof (HardCurrencyPackage)){
								productNumber = ((HardCurrencyPackage)hcpb.data).iapID;
							}
							else if( ((ShopOfferBase)hcpb.data).currency == SHOP_CURRENCY.SHOP_CURRENCY_REAL_MONEY)
							{
								productNumber = ((ShopOfferBase)hcpb.data).currencyValue;
							}
							else{
								// Any other box item stops scanning products for that slot.
								break;
							}
							
							if(id == productNumber){
								hcpb.UpdatePrice(gpt.LocalizedPrice);
								break;
							}
						}
					}
				}
			}
		}
	}

    /// <summary>
    /// Searches only ShopOffer slots and returns the first real-money offer whose currencyValue
    /// equals the id; box slots never match.
    /// </summary>
    public PackageItem GetPackageItemByIapId( int iapId ) {

        if (_view != null) {
            for (int i = 0; i < _view.buttons.Count; i++) {

                ShopOffer offer = _view.buttons[i].GetComponent<ShopOffer>();
                ShopOfferBase o = offer != null ? offer.data : null;
                if( o != null && o.currency == SHOP_CURRENCY.SHOP_CURRENCY_REAL_MONEY && o.currencyValue == iapId) {
                    return (PackageItem) o;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Forwards the one-second tick to each tracked limited offer.
    /// </summary>
    private void DecreaseTime() {
        foreach(ShopOffer o in _offersWithTimer) {
            o.DecreaseTime();
        }
    }
    #endregion

    /// <summary>
    /// Both pools are removed whichever style was built.
    /// </summary>
    private void OnDestroy() {
		ObjectPool.RemoveObjectPool("shopOfferSlots");
        ObjectPool.RemoveObjectPool("HardCurrencyButton");
	}
}
