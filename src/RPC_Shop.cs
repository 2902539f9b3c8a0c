/*
 * Holds the shop messages: requests to fetch the shop, buy an offer and check a store receipt,
 * plus the server's shop contents and purchase result. Outgoing messages write the base header
 * with base.AddTo, then their fields, then fill the size before GetStream. Incoming ones read
 * their fields after base(stream). RPC_SS_Buy's three fields are written by its own AddTo, which
 * RPC_SS_ValidateReceipe reuses so that a receipt check carries the same purchase data without a
 * second header.
 */
using System.Collections.Generic;
using UnityEngine;

public class RPC_SS_Buy : RPCDirection_to_Server
{
    public uint idPlayer = 0;
    public uint idOffer = 0;
    public SHOP_OFFER_TYPE offerType = SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_INVALIDE;

    public RPC_SS_Buy() : base (FL_RPCTYPE.FL_RPCTYPE_SS_BUY, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
    }

    public RPC_SS_Buy(uint idPlayer, uint idOffer, SHOP_OFFER_TYPE offerType) : base(FL_RPCTYPE.FL_RPCTYPE_SS_BUY, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        this.idPlayer = idPlayer;
        this.idOffer = idOffer;
        this.offerType = offerType;
    }

    /// <summary>
    /// Copies the offer's id and type into this message, so later changes to the offer are not
    /// sent. A null offer throws on the first read.
    /// </summary>
    public RPC_SS_Buy(uint idPlayer, ShopOfferBase offer) : base(FL_RPCTYPE.FL_RPCTYPE_SS_BUY, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        this.idPlayer = idPlayer;
        this.idOffer = offer.ID;
        this.offerType = offer.offerType;
    }

    /// <summary>
    /// Copy constructor that RPC_SS_ValidateReceipe uses to hold its own purchase data instead of
    /// the caller's instance.
    /// </summary>
    public RPC_SS_Buy( RPC_SS_Buy other ) : base(FL_RPCTYPE.FL_RPCTYPE_SS_BUY, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        this.idPlayer = other.idPlayer;
        this.idOffer = other.idOffer;
        this.offerType = other.offerType;
    }

    /// <summary>
    /// Writes only the payload, 4 + 4 + 1 = 9 bytes. This method hides the inherited AddTo, so
    /// calls through an RPC_SS_Buy reference reach this one, and base.AddTo is needed to write the
    /// header.
    /// </summary>
    public void AddTo(RPC_Builder b)
    {
        b.Write_UINT4(idPlayer);
        b.Write_UINT4(idOffer);
        b.Write_UINT1((byte)offerType);
    }

    public override byte[] getByteArray()
    {
        RPC_Builder b = new RPC_Builder();
        base.AddTo(b);

        AddTo(b);

        b.FillSizePlaceholder();

        return b.GetStream();
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_SS_Buy:\n";
        strResult += "RPC_SIZE=" + RPC_SIZE + "\n";
        strResult += "idPlayer=" + idPlayer + "\n";
        strResult += "idOffer=" + idOffer + "\n";
        strResult += "offerType=" + offerType + "\n";

        return strResult;
    }
}


public class RPC_SS_Buyed : RPCDirection_to_Client
{
    // Data
    public FL_SHOP_DATA_TYPE mRewardForShopData = FL_SHOP_DATA_TYPE.SHOP_DATA_RESOURCE;
    public List<RewardItem> rewards = new List<RewardItem>();

    public RPC_SS_Buyed() : base(FL_RPCTYPE.FL_RPCTYPE_SS_BUYED)
    {
    }

    public RPC_SS_Buyed(byte[] stream) : base(stream)
    {
        InitFrom(builder);
    }

    /// <summary>
    /// Reads the shop data kind byte, a one-byte reward count and that many RewardItem entries. It
    /// appends to rewards rather than replacing it, so calling it twice on one object keeps the
    /// items from the first call.
    /// </summary>
    public void InitFrom(RPC_Builder b)
    {
        mRewardForShopData = (FL_SHOP_DATA_TYPE)b.Read_UINT1();

        int count_rewards = b.Read_UINT1();
        for (int i = 0; i < count_rewards; ++i)
        {
            rewards.Add(new RewardItem(b));
        }
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_SS_Buyed:\n";
        strResult += base.getDataForDebugging() + "\n";
        strResult += "mRewardForShopData=" + mRewardForShopData + "\n";
        strResult += "countRewards=" + rewards.Count + "\n";
        for(int i = 0; i < rewards.Count; ++i)
        {
            strResult += i + ") " + rewards[i].getDataForDebugging() + "\n";
        }

        return strResult;
    }
}

public class RPC_SS_Get : RPCDirection_to_Server
{
    public uint idPlayer = 0; 

    public RPC_SS_Get() : base(FL_RPCTYPE.FL_RPCTYPE_SS_GET, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
    }

    public RPC_SS_Get(uint idPlayer) : base(FL_RPCTYPE.FL_RPCTYPE_SS_GET, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        this.idPlayer = idPlayer;
    }

    public override byte[] getByteArray()
    {
        RPC_Builder b = new RPC_Builder();
        base.AddTo(b);

        b.Write_UINT4(idPlayer);

        b.FillSizePlaceholder();

        return b.GetStream();
    }
}

public class RPC_SS_Init : RPCDirection_to_Client
{
    public ShopData shopData = new ShopData();

    public RPC_SS_Init() : base(FL_RPCTYPE.FL_RPCTYPE_SS_INIT)
    {

    }

    /// <summary>
    /// ShopData reads its whole layout from the shared builder, replacing the default object set at
    /// the field.
    /// </summary>
    public RPC_SS_Init(byte[] stream) : base(stream)
    {
        shopData = new ShopData(builder);
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_SS_Init:\n";
        strResult += "RPC_SIZE=" + RPC_SIZE + "\n";
        strResult += shopData.getDataForDebugging();

        return strResult;
    }
}

public class RPC_SS_ValidateReceipe : RPCDirection_to_Server
{
    private FL_DEVICE_TYPE deviceType = FL_DEVICE_TYPE.FL_DEVICE_TYPE_INVALIDE;
    private string receipeData = string.Empty;
    private int idIAPBuyed = 0;
    /// <summary>
    /// Starts as an empty purchase, so getByteArray still has buy data to write after the
    /// no-argument constructor.
    /// </summary>
    private RPC_SS_Buy rpc_ss_buy_data = new RPC_SS_Buy();

    public RPC_SS_ValidateReceipe() : base(FL_RPCTYPE.FL_RPCTYPE_SS_VALIDATERECEIPE, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
    }

    public RPC_SS_ValidateReceipe(FL_DEVICE_TYPE deviceType, string receipeData, int idIAPBuyed, RPC_SS_Buy rpc_ss_buy_data) : base(FL_RPCTYPE.FL_RPCTYPE_SS_VALIDATERECEIPE, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        this.deviceType = deviceType;
        this.receipeData = receipeData;
        this.idIAPBuyed = idIAPBuyed;
        // Stored as a copy, so changing the caller's RPC_SS_Buy after construction does not change
        // what this message sends.
        this.rpc_ss_buy_data = new RPC_SS_Buy( rpc_ss_buy_data );
    }

    public override byte[] getByteArray()
    {
        RPC_Builder b = new RPC_Builder();
        base.AddTo(b);

        b.Write_UINT1((byte)this.deviceType);
        b.Write_EXTENDET_STRING(this.receipeData);
        // Only the low 8 bits of the id are sent, so ids must stay in 0–255 to arrive unchanged.
        b.Write_UINT1((byte)this.idIAPBuyed);

        // Buy Data
        this.rpc_ss_buy_data.AddTo(b);

        b.FillSizePlaceholder();

        return b.GetStream();
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_SS_ValidateReceipe:\n";
        strResult += "RPC_SIZE=" + RPC_SIZE + "\n";
        strResult += "deviceType=" + deviceType + "\n";
        // Only the length of the receipt is logged, not its contents.
        strResult += "receipeData.Length=" + receipeData.Length + "\n";
        strResult += "idIAPBuyed=" + idIAPBuyed + "\n";
        strResult += rpc_ss_buy_data.getDataForDebugging();

        return strResult;
    }
}
