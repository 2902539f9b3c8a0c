/*
 * Holds the version-service messages: a startup version request and its response, which lists
 * asset bundles and a localisation version, and an in-game version check with its response. The
 * two version checks share RPC_Data_VersionNumber for the two-part version. Requests write the
 * base header with AddTo, then their fields, then fill the size. The request types also have
 * stream constructors that create a READ builder, call ReadFrom for the header and read the same
 * fields back in the same order. Responses read their fields after base(stream), and GetAllBundles
 * is the only way to reach the parsed bundle list.
 */
using System.Collections.Generic;
using UnityEngine;

public class RPC_VS_CurrentVersion_Get : RPCDirection_to_Server
{
    public RPC_VS_CurrentVersion_Get() : base(FL_RPCTYPE.FL_RPCTYPE_VS_CURRENTVERSION_GET, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        // The app version comes from Config.version at construction time. The bundle type stays
        // INVALIDE unless the other constructor sets it.
        appVersion = Config.version;
        assetbundle_type = ASSETBUNDLE_TYPE.ASSETBUNDLE_TYPE_INVALIDE;
    }

    private int appVersion;
    private ASSETBUNDLE_TYPE assetbundle_type;

    public RPC_VS_CurrentVersion_Get(byte[] stream) : base(FL_RPCTYPE.FL_RPCTYPE_VS_CURRENTVERSION_GET, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.STREAM)
    {
        builder = new RPC_Builder(stream, stream.Length, RPC_BUILDER_STATE.READ);
        ReadFrom(builder);

        // Read as one byte, matching the byte cast in getByteArray, so only versions 0–255
        // round-trip.
        appVersion = builder.Read_UINT1();
        assetbundle_type = (ASSETBUNDLE_TYPE)builder.Read_UINT1();
    }

    public RPC_VS_CurrentVersion_Get( ASSETBUNDLE_TYPE assetbundle_type ) : base(FL_RPCTYPE.FL_RPCTYPE_VS_CURRENTVERSION_GET, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        appVersion = Config.version;
        this.assetbundle_type = assetbundle_type;
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_VS_CurrentVersion_Get:\n";
        strResult += base.getDataForDebugging();

        strResult += "appVersion=" + appVersion + "\n";
        strResult += "assetbundle_type=" + assetbundle_type + "\n";
        return strResult;
    }

    public override byte[] getByteArray()
    {
        RPC_Builder b = new RPC_Builder();
        AddTo(b);

        b.Write_UINT1((byte)appVersion);
        b.Write_UINT1((byte)this.assetbundle_type);
        b.FillSizePlaceholder();

        return b.GetStream();
    }
}

/// <summary>
/// Describes one asset bundle entry. The builder constructor reads the path, the name, a four-byte
/// version and a one-byte use, in that order, leaving the shared builder positioned at the next
/// entry.
/// </summary>
[System.Serializable]
public class RPC_Data_AssetBundle
{
    public string path = string.Empty;
    public string bundle_name = string.Empty;
    public int version = 0;
    public ASSETBUNDLE_USED_FOR bundle_use = ASSETBUNDLE_USED_FOR.CORE;

    public RPC_Data_AssetBundle()
    {

    }

    public RPC_Data_AssetBundle( RPC_Builder b )
    {
        path = b.Read_STRING();
        bundle_name = b.Read_STRING();
        version = (int)b.Read_UINT4();
        bundle_use = (ASSETBUNDLE_USED_FOR)b.Read_UINT1();
    }
}



public class RPC_VS_CurrentVersion_Response : RPCDirection_to_Client
{
    public int appVersion;
    public int clientDataVersion;

    /// <summary>
    /// count_bundles is kept alongside bundles. After the stream constructor both agree, and
    /// getDataForDebugging loops on count_bundles.
    /// </summary>
    private int count_bundles = 0;
    private List<RPC_Data_AssetBundle> bundles = new List<RPC_Data_AssetBundle>();

    public uint currentLocaVersion;
    public string linkToLoca;

    /// <summary>
    /// Both constructors overwrite the 10000 initializer: the default one sets 0 and the stream one
    /// reads the value.
    /// </summary>
    public uint totalBundleSizeInByte = 10000;

    public RPC_VS_CurrentVersion_Response() : base(FL_RPCTYPE.FL_RPCTYPE_VS_CURRENTVERSION_RESPONSE)
    {
        appVersion = 0;
        clientDataVersion = 0;
        count_bundles = 0;
        totalBundleSizeInByte = 0;
    }

    /// <summary>
    /// Layout after the header: app version, client data version and total bundle size as four
    /// bytes each, then a one-byte bundle count and that many bundle entries, then the four-byte
    /// localisation version and the link string.
    /// </summary>
    public RPC_VS_CurrentVersion_Response(byte[] stream) : base(stream)
    {
        appVersion = (int)builder.Read_UINT4();
        clientDataVersion = (int)builder.Read_UINT4();
        totalBundleSizeInByte = builder.Read_UINT4();

        count_bundles = builder.Read_UINT1();
        for ( int i = 0; i < count_bundles; ++i) {
            bundles.Add( new RPC_Data_AssetBundle( builder ) );
        }

        currentLocaVersion = builder.Read_UINT4();
        linkToLoca = builder.Read_STRING();
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_VS_CurrentVersion_Response:\n";
        strResult += base.getDataForDebugging();

        strResult += "appVersion=" + appVersion + "\n";
        strResult += "clientDataVersion=" + clientDataVersion + "\n";
        strResult += "totalBundleSizeInByte=" + totalBundleSizeInByte + "\n";

        strResult += "count_paths=" + count_bundles + "\n";
        for( int i = 0; i < count_bundles; ++i)
        {
            strResult += "bundles[" + i + "].path=" + bundles[i].path + "\n";
            strResult += "bundles[" + i + "].bundle_name=" + bundles[i].bundle_name + "\n";
            strResult += "bundles[" + i + "].version=" + bundles[i].version + "\n";
            strResult += "bundles[" + i + "].bundle_use=" + bundles[i].bundle_use + "\n";
        }

        strResult += "currentLocaVersion=" + currentLocaVersion + "\n";
        strResult += "linkToLoca=" + linkToLoca + "\n";
        return strResult;
    }

    /// <summary>
    /// Returns a new list of the bundles whose use equals desiredType, and TUTORIAL always yields
    /// an empty list. For bundles used as CORE, TUTORIAL, CORE, the default call returns the two
    /// CORE entries and a TUTORIAL call returns none. The list is new on each call, but its entries
    /// are the stored objects.
    /// </summary>
    public List<RPC_Data_AssetBundle> GetAllBundles( ASSETBUNDLE_USED_FOR desiredType = ASSETBUNDLE_USED_FOR.CORE)
    {
        if (desiredType == ASSETBUNDLE_USED_FOR.TUTORIAL)
        {
            return new List<RPC_Data_AssetBundle>();
        }

        List<RPC_Data_AssetBundle> resultList = new List<RPC_Data_AssetBundle>();
        for (int i = 0; i < bundles.Count; ++i)
        {
            if( bundles[i].bundle_use == desiredType)
                resultList.Add(bundles[i]);
        }
        return resultList;
    }
}

/// <summary>
/// Two-part version in which major is exposed as AppVersion and minor as ClientDataVersion. Both
/// parts are read and written as two-byte values, so each must stay in 0–65535 to round-trip.
/// </summary>
public class RPC_Data_VersionNumber
{
    private int major;
    private int minor;
    public RPC_Data_VersionNumber()
    {
        this.major = 0;
        this.minor = 0;
    }

    public RPC_Data_VersionNumber( int major, int minor)
    {
        this.major = major;
        this.minor = minor;
    }

    public RPC_Data_VersionNumber(RPC_Data_VersionNumber other)
    {
        this.major = other.major;
        this.minor = other.minor;
    }

    public RPC_Data_VersionNumber( RPC_Builder b )
    {
        major = b.Read_UINT2();
        minor = b.Read_UINT2();
    }

    public int AppVersion
    {
        get
        {
            return major;
        }
    }

    public int ClientDataVersion
    {
        get
        {
            return minor;
        }
    }

    public void AddTo( RPC_Builder b)
    {
        b.Write_UINT2((ushort)major);
        b.Write_UINT2((ushort)minor);
    }

    /// <summary>
    /// No newline follows minor, so callers add one where they need it.
    /// </summary>
    public string getDataForDebugging()
    {
        string strResult = string.Empty;
        strResult += "major=" + major + "\n";
        strResult += "minor=" + minor;
        return strResult;
    }
}


public class RPC_VS_IngameVersionCheck : RPCDirection_to_Server
{
    public RPC_VS_IngameVersionCheck() : base(FL_RPCTYPE.FL_RPCTYPE_VS_INGAMEVERSIONCHECK, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
    }

    private RPC_Data_VersionNumber currentClientVersion = new RPC_Data_VersionNumber();
    private uint idPlayer;
    private ASSETBUNDLE_TYPE clientType;
    private GAME_PAGES goingTo;

    /// <summary>
    /// The player id is taken from RPC_LS_ClientDatabaseInit.instance, which must already hold
    /// player data when this runs. The version object is stored by reference, so later changes to
    /// it show up in getByteArray.
    /// </summary>
    public RPC_VS_IngameVersionCheck(RPC_Data_VersionNumber currentClientVersion, ASSETBUNDLE_TYPE clientType, GAME_PAGES goingTo = GAME_PAGES.INVALIDE) : base(FL_RPCTYPE.FL_RPCTYPE_VS_INGAMEVERSIONCHECK, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        this.currentClientVersion = currentClientVersion;
        this.idPlayer = RPC_LS_ClientDatabaseInit.instance.playerData.playerId;
        this.clientType = clientType;
        this.goingTo = goingTo;
    }

    /// <summary>
    /// Mirrors getByteArray: the header via ReadFrom, then 2 + 2 version bytes, a four-byte player
    /// id, a one-byte client type and a one-byte page, 10 payload bytes in all.
    /// </summary>
    public RPC_VS_IngameVersionCheck(byte[] stream) : base(FL_RPCTYPE.FL_RPCTYPE_VS_INGAMEVERSIONCHECK, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.STREAM)
    {
        builder = new RPC_Builder(stream, stream.Length, RPC_BUILDER_STATE.READ);
        ReadFrom(builder);

        currentClientVersion = new RPC_Data_VersionNumber(builder);
        idPlayer = builder.Read_UINT4();
        clientType = (ASSETBUNDLE_TYPE)builder.Read_UINT1();
        goingTo = (GAME_PAGES)builder.Read_UINT1();
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_VS_IngameVersionCheck:\n";
        strResult += base.getDataForDebugging();
        strResult += currentClientVersion.getDataForDebugging();
        strResult += "idPlayer=" + idPlayer + "\n";
        strResult += "clientType=" + clientType + "\n";
        strResult += "goingTo=" + goingTo + "\n";
        return strResult;
    }

    public override byte[] getByteArray()
    {
        RPC_Builder b = new RPC_Builder();
        AddTo(b);

        currentClientVersion.AddTo( b );
        b.Write_UINT4(idPlayer);
        b.Write_UINT1((byte)clientType);
        b.Write_UINT1((byte)goingTo);
        b.FillSizePlaceholder();

        return b.GetStream();
    }
}

public class RPC_VS_IngameVersionCheck_Response : RPCDirection_to_Client
{
    public ushort locaVersion;
    public RPC_Data_VersionNumber currentServerVersion = new RPC_Data_VersionNumber();

    public RPC_VS_IngameVersionCheck_Response() : base(FL_RPCTYPE.FL_RPCTYPE_VS_INGAMEVERSIONCHECK_RESPONSE)
    {
    }

    /// <summary>
    /// Reads the server's two-part version first, then a two-byte localisation version.
    /// </summary>
    public RPC_VS_IngameVersionCheck_Response(byte[] stream) : base(stream)
    {
        currentServerVersion = new RPC_Data_VersionNumber(builder);
        locaVersion = builder.Read_UINT2();
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_VS_IngameVersionCheck_Response:\n";
        strResult += base.getDataForDebugging();
        strResult += currentServerVersion.getDataForDebugging() + "\n";
        strResult += "locaVersion=" + locaVersion + "\n";
        return strResult;
    }
}
