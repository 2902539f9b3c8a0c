/*
 * Stores shop offer sprites in three inspector lists, one for each offer type, and looks up a
 * sprite by offer type and ID.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Container for Sprites
/// </summary>
public class SpriteHolderOffers : MonoBehaviour
{ 
	[HideInInspector]
	public List<Sprite> sprites = new List<Sprite>();
	public List<ShopOfferSpriteValues> shopOffersBoosterSprites = new List<ShopOfferSpriteValues>();
    public List<ShopOfferSpriteValues> shopOffersSpecialSprites = new List<ShopOfferSpriteValues>();
    public List<ShopOfferSpriteValues> shopOffersPackagesSprites = new List<ShopOfferSpriteValues>();

    /// <summary>
    /// Picks the list for the offer type, then returns the first entry whose spriteID matches,
    /// falling back to the list's first sprite.
    /// </summary>
    public Sprite GetShopOfferSpriteWithIdAndOfferType(int id, SHOP_OFFER_TYPE offerType)
    {
        List<ShopOfferSpriteValues> tmpList;

        switch (offerType)
        {
            case SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_BOOSTER:
                tmpList = shopOffersBoosterSprites;
                break;
            case SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_PACKAGE:
                tmpList = shopOffersPackagesSprites;
                break;
            case SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_SPECIAL:
                tmpList = shopOffersSpecialSprites;
                break;
            // Any offer type other than these three returns null without searching.
            default:
                return null;
        }
        
        foreach (ShopOfferSpriteValues sV in tmpList)
        {
            if (sV.spriteID == id)
                return sV.sprite;
        }

        // For example, ID 7 missing from a three-entry booster list returns that list's first
        // sprite. An empty list returns null.
        return tmpList.Count > 0 ? tmpList[0].sprite : null;
    }
}

[System.Serializable]
public class ShopOfferSpriteValues
{
	public Sprite sprite;
	public string info;

    public int spriteID;
	
	public ShopOfferSpriteValues ()
	{
		// Both constructors give new entries the same default info text.
		info = "Info";
	}
	public ShopOfferSpriteValues(Sprite s)
	{
		sprite = s;
		info = "Info";
	}
}
