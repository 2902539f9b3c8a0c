using System;

/// <summary>
/// Static shop data read from a builder: one offer, then the tutorial values.
/// </summary>
public class RPC_Data_StaticShopOffers
{
    public ShopOfferBase shopOfferRestorePortalEnergy = new ShopOfferBase();
	public RPC_Data_TutorialValues tutorialValues = new RPC_Data_TutorialValues();

    public RPC_Data_StaticShopOffers()
    {

    }
	/// <summary>
	/// Only the booster type is accepted, and it is read as BoosterData. Any other type byte throws
	/// before the tutorial values are read.
	/// </summary>
	public RPC_Data_StaticShopOffers(RPC_Builder b)
	{
		SHOP_OFFER_TYPE type = (SHOP_OFFER_TYPE)b.Read_UINT1();
		switch (type)
		{
			case SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_BOOSTER:
				shopOfferRestorePortalEnergy = new BoosterData(b);
				break;
			default:
				throw new NullReferenceException("RPC_DATA_StaticShopOffers: Unsupportet SHOP_OFFER_TYPE=" + type);
		}
		tutorialValues = new RPC_Data_TutorialValues(b);
	}

    public string getDataForDebugging()
    {
        var s = "RPC_Data_StaticShopOffers:\n";
		s += "-> shopOfferRestorePortalEnergy:\n" + shopOfferRestorePortalEnergy.getDataForDebugging();
		s += tutorialValues.getDataForDebugging();
        s += "\n";
        return s;
    }
}
