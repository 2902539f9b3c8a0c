/*
 * Reads a shop category from an RPC_Builder: its category, its style and a list of offers. Each
 * offer starts with a type byte that picks the concrete type, which then reads its own data.
 * getDataForDebugging lists the category and then each offer's debug text.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopCategory
{
    public VISIBLE_IN_SHOP_SCENE mCategory;
    public SHOP_CATEGORY_STYLE mCategoryStyle;
    public List<ShopBase> mOffers = new List<ShopBase>();

    public ShopCategory() { }
    /// <summary>
    /// The constructor only calls InitFrom. InitFrom is protected, so a derived type can call it as
    /// well.
    /// </summary>
    public ShopCategory(RPC_Builder b)
    {
        InitFrom( b );
    }

    protected void InitFrom( RPC_Builder b )
    {
        mCategory = (VISIBLE_IN_SHOP_SCENE)b.Read_UINT1();
        mCategoryStyle = (SHOP_CATEGORY_STYLE)b.Read_UINT1();
        // The offer count is a single byte, so a category can hold at most 255 offers.
        int offerCount = b.Read_UINT1();
        for( int i=0; i<offerCount; i++ )
        {
            SHOP_OFFER_TYPE offerType = (SHOP_OFFER_TYPE)b.Read_UINT1();
            switch( offerType )
            {
                case SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_HARDCURRENCY_PACKAGE:
                    mOffers.Add( new HardCurrencyPackage( b ) );
                    break;
                case SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_BOOSTER:
                    mOffers.Add( new BoosterData( b ) );
                    break;
                // An unknown type logs an error and stops reading. Offers read so far stay in
                // mOffers, and the builder is left just after the unknown type byte.
                default:
                    Debug.LogError( "Error @ ShopCategory::InitFrom( RPC_Builder b ): unknown offerType=" + offerType );
                    return;
            }
        }
    }

    public string getDataForDebugging()
    {
        string s = "ShopCategory:\n";
        s += "mCategory=" + mCategory + "\n";
        s += "mCategoryStyle=" + mCategoryStyle + "\n";
        s += "Offers in categorie: " + mOffers.Count + "\n";
        for ( int i = 0; i < mOffers.Count; i++ )
        {
            s += "mOffers[" + i + "]\n" + mOffers[i].getDataForDebugging();
        }
        return s;
    }
}
