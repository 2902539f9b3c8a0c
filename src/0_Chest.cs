/*
 * Shop and reward records are decoded from an RPC_Builder stream in a fixed field order and turned
 * into readable debug text. Each offer constructor calls the nearest InitFrom, and that InitFrom
 * first runs its base class's InitFrom. As a result the shared ShopBase fields come first on the
 * wire and subclass fields follow, and package types then read a trailing RewardItem. RewardItem
 * can also write itself back with AddTo, using the same order it reads in. Debug strings are built
 * in the same layered way, with each override adding a header or extra lines around the base text.
 * ShopData reads a category count and hands each entry to ShopCategory.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BoosterData : ShopOfferBase
{
    public BoosterData()
        : base(SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_BOOSTER)
    {

    }

    public BoosterData(RPC_Builder b)
        : base(SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_BOOSTER)
    {
        // This resolves to ShopOfferBase.InitFrom, which reads the ShopBase header and then the
        // runtime and price fields. The offer type is not read from the stream; it is fixed by the
        // base constructor call above.
        InitFrom(b);
    }

    public override string getDataForDebugging()
    {
        string retVal = "#BoosterData:\n";
        retVal += base.getDataForDebugging();
        return retVal;
    }
}

public class HardCurrencyPackage : ShopHardCurrencyBase
{
    public RewardItem reward;
    public HardCurrencyPackage()
    {
    }

    /// <summary>
    /// Both constructors reach ShopHardCurrencyBase's parameterless constructor, which sets the
    /// offer type to the hard currency package type and iapID to 0.
    /// </summary>
    public HardCurrencyPackage(RPC_Builder b)
    {
        // This resolves to ShopHardCurrencyBase.InitFrom, so the stream must hold the ShopBase
        // header and a one-byte iapID before the reward bytes.
        InitFrom(b);
        reward = new RewardItem(b);
    }

    public override string getDataForDebugging()
    {
        string retVal = "#HardCurrencyPackage:\n";
        retVal += base.getDataForDebugging();
        retVal += reward.getDataForDebugging() + "\n";
        return retVal;
    }
}

public class PackageItem : ShopOfferBase
{
    public RewardItem reward;

    public PackageItem()
        : base(SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_PACKAGE)
    {

    }

    public PackageItem(RPC_Builder b)
        : base(SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_PACKAGE)
    {
        // Reads the ShopOfferBase fields; the reward follows directly after them in the same
        // stream.
        InitFrom(b);
        reward = new RewardItem(b);
    }

    public override string getDataForDebugging()
    {
        string retVal = "#PackageItem:\n";
        retVal += base.getDataForDebugging();
        retVal += reward.getDataForDebugging();
        return retVal;
    }
}

/// <summary>
/// One reward entry, 11 bytes on the wire: type (1), subType (2), typeValue (2), count (2) and DBID
/// (4).
/// </summary>
public class RewardItem
{
    public REWARD_TYPE type;
    public int subType;
    public int typeValue;
    public int count;
    public uint DBID; //only used for packages!

    public RewardItem()
    {
        type = REWARD_TYPE.REWARD_TYPE_INVALIDE;
        count = 0;
        subType = 0;
        typeValue = 0;
        DBID = 0;
    }

    public RewardItem(RPC_Builder b)
    {
        // The read order here must match AddTo below; changing one without the other shifts every
        // later field in the stream.
        type = (REWARD_TYPE)b.Read_UINT1();
        subType = b.Read_UINT2();
        typeValue = b.Read_UINT2();
        count = b.Read_UINT2();
        DBID = b.Read_UINT4();
    }

    //manual rewarditem meant for testing only
    public RewardItem(REWARD_TYPE type, int subType, int typeValue, int count)
    {
        this.type = type;
        this.count = count;
        this.subType = subType;
        this.typeValue = typeValue;
        DBID = 0;
    }

    public void AddTo(RPC_Builder b)
    {
        // Values are narrowed before writing. A count of 70000 goes out as 4464 (70000 − 65536),
        // and a type above 255 loses its high bits.
        b.Write_UINT1((byte)type);
        b.Write_UINT2((ushort)subType);
        b.Write_UINT2((ushort)typeValue);
        b.Write_UINT2((ushort)count);
        b.Write_UINT4(DBID);
    }

    public virtual string getDataForDebugging()
    {
        string retVal = "RewardItem: type=" + type + " subType=" + subType + " typeValue=" + typeValue + " count=" + count + " DBID=" + DBID;
        return retVal;
    }
}

/// <summary>
/// Common offer header. InitFrom reads it as ID (4 bytes), style (1), promotion (1), a string, then
/// three 2-byte ids.
/// </summary>
public class ShopBase
{
    public SHOP_OFFER_TYPE offerType;
    public uint ID;
    public OFFER_STYLE offerStyle;
    public PROMOTION_TYPE promotionType;
    public string banderoleContent = string.Empty; //Hardcoded-Text if istValue = LOCA_IST_VALUE.LOCA_IST_VALUE_INVALIDE; else Loca-String

    public int idPackage; //database ID, unique slot ID
    public int idContent;
    public int idLoca;

    public ShopBase()
    {
    }

    public ShopBase(SHOP_OFFER_TYPE offerType)
    {
        this.offerType = offerType;
    }

    /// <summary>
    /// Protected and non-virtual. Subclasses hide it with their own InitFrom that calls this one
    /// first, so which version runs from a constructor depends on the class that constructor is
    /// written in.
    /// </summary>
    protected void InitFrom(RPC_Builder b)
    {
        ID = b.Read_UINT4();
        offerStyle = (OFFER_STYLE)b.Read_UINT1();
        promotionType = (PROMOTION_TYPE)b.Read_UINT1();
        banderoleContent = b.Read_STRING();

        idPackage = b.Read_UINT2();
        idContent = b.Read_UINT2();
        idLoca = b.Read_UINT2();
    }

    public virtual string getDataForDebugging()
    {
        string retVal = string.Empty;
        retVal += " offerType=" + offerType + "\n";
        retVal += " ID=" + ID + "\n";
        retVal += " offerStyle=" + offerStyle + "\n";
        retVal += " promotionType=" + promotionType + "\n";
        retVal += " banderoleContent=" + banderoleContent + "\n";
        retVal += " idPackage=" + idPackage + "\n";
        retVal += " idContent=" + idContent + "\n";
        retVal += " idLoca=" + idLoca + "\n";
        return retVal;
    }
}

public class ShopData
{
    public FL_SHOP_DATA_TYPE mShopDataType;
    public List<ShopCategory> mCategories = new List<ShopCategory>();

    public ShopData()
    {
    }

    /// <summary>
    /// The category count is one byte, so there are at most 255 categories. Each ShopCategory
    /// consumes its own bytes from the same builder, so categories must be read in sequence.
    /// </summary>
    public ShopData(RPC_Builder b)
    {
        mShopDataType = (FL_SHOP_DATA_TYPE)b.Read_UINT1();
        var count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            mCategories.Add(new ShopCategory(b));
        }
    }

    public string getDataForDebugging()
    {
        string retVal = "ShopData: \n";
        retVal += "mShopDataType=" + mShopDataType + "\n";
        retVal += "Count ShopCategory = " + mCategories.Count + "\n";
        for (int i = 0; i < mCategories.Count; i++)
        {
            retVal += mCategories[i].getDataForDebugging() + "\n";
        }
        return retVal;
    }
}

public class ShopHardCurrencyBase : ShopBase
{
    public int iapID;

    public ShopHardCurrencyBase()
        : base(SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_HARDCURRENCY_PACKAGE)
    {
        iapID = 0;
    }

    /// <summary>
    /// Hides ShopBase.InitFrom. It reads the shared header first, then one byte for iapID.
    /// </summary>
    protected void InitFrom(RPC_Builder b)
    {
        base.InitFrom(b);
        iapID = b.Read_UINT1();
    }

    public override string getDataForDebugging()
    {
        string retVal = string.Empty;
        retVal += base.getDataForDebugging();
        retVal += " iapID=" + iapID + "\n";
        return retVal;
    }
}

public class ShopOfferBase : ShopBase
{
    public OFFER_RUNTIME_TYPE runtimeType;
    public uint runtimeValue;
    public SHOP_CURRENCY currency;
    public int currencyValue;

    public ShopOfferBase()
    {
    }

    public ShopOfferBase(SHOP_OFFER_TYPE offerType)
        : base(offerType)
    {
    }

    /// <summary>
    /// Appends runtimeType (1 byte), runtimeValue (4), currency (1) and currencyValue (2) after the
    /// ShopBase header.
    /// </summary>
    protected void InitFrom(RPC_Builder b)
    {
        base.InitFrom(b);
        runtimeType = (OFFER_RUNTIME_TYPE)b.Read_UINT1();
        runtimeValue = b.Read_UINT4();
        currency = (SHOP_CURRENCY)b.Read_UINT1();
        currencyValue = b.Read_UINT2();
    }

    public override string getDataForDebugging()
    {
        string retVal = string.Empty;
        retVal += base.getDataForDebugging();
        retVal += "  runtimeType=" + runtimeType + "\n";
        retVal += "  runtimeValue=" + runtimeValue + "\n";
        retVal += "  currency=" + currency + "\n";
        retVal += "  currencyValue=" + currencyValue + "\n";
        return retVal;
    }
}

public class SpecialItem
{
    public int id;
    public int countMax;
    public int countCurrent;
    public RewardItem reward;

    public SpecialItem()
    {
        id = 0;
        countMax = 0;
        countCurrent = 0;
    }

    /// <summary>
    /// Reads id (2 bytes), countMax (1) and countCurrent (1), then an embedded RewardItem. The
    /// parameterless constructor leaves reward null.
    /// </summary>
    public SpecialItem(RPC_Builder b)
    {
        id = b.Read_UINT2();
        countMax = b.Read_UINT1();
        countCurrent = b.Read_UINT1();
        reward = new RewardItem(b);
    }

    public string getDataForDebugging()
    {
        string retVal = " SpecialItem:\n";
        retVal += " id=" + id + "\n";
        retVal += " countMax=" + countMax + "\n";
        retVal += " countCurrent=" + countCurrent + "\n";
        retVal += reward.getDataForDebugging();
        return retVal;
    }
}
