/*
 * Holds the client-to-server tracking messages: one that reports a logged Unity exception and one
 * that reports a typed event with optional extra data entries. Both write the base header with
 * AddTo, then their fields, then fill the size. RPC_TS_Event can also be rebuilt from raw bytes,
 * reading back exactly the layout its getByteArray writes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RPC_TS_Client_Exception : RPCDirection_to_Server
{
    private uint mPlayerID = 0;
    private LogType mExceptionType = LogType.Error;
    private string mException = string.Empty; 

    public RPC_TS_Client_Exception() : base(FL_RPCTYPE.RPCTYPE_TS_CLIENT_EXCEPTION, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
    }

    public RPC_TS_Client_Exception(uint IDPlayer, LogType ExceptionType, string Exception) :
        base(FL_RPCTYPE.RPCTYPE_TS_CLIENT_EXCEPTION, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        mPlayerID = IDPlayer;
        mExceptionType = ExceptionType;
        mException = Exception;
    }

    public override byte[] getByteArray()
    {
        RPC_Builder b = new RPC_Builder();
        AddTo(b);

        b.Write_UINT4(mPlayerID);
        // LogType goes out as a single byte, and the text uses the extended string writer.
        b.Write_UINT1((byte)mExceptionType);
        b.Write_EXTENDET_STRING(mException);

        b.FillSizePlaceholder();

        return b.GetStream();
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_TS_Client_Exception:\n";
        strResult += "PlayerID:" + mPlayerID + "\n";
        strResult += "mExceptionType:" + mExceptionType + "\n";
        strResult += "mException:" + mException + "\n";
        return strResult;
    }
}

public class RPC_TS_Event : RPCDirection_to_Server
{
    // Data
    public TrackingEventType mType = TrackingEventType.INVALIDE;
    public TrackingEventSubType mSubType = TrackingEventSubType.INVALIDE;
    public uint mPlayerID = 0;
    public List<RPC_Data_TS_EventData> mData = new List<RPC_Data_TS_EventData>();

    public RPC_TS_Event() : base(FL_RPCTYPE.RPCTYPE_TS_EVENT, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
    }

    public RPC_TS_Event(TrackingEventType type, TrackingEventSubType subType, uint playerID) :
        base(FL_RPCTYPE.RPCTYPE_TS_EVENT, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        mType = type;
        mSubType = subType;
        mPlayerID = playerID;
    }

    /// <summary>
    /// With no trailing arguments, values is an empty array and mData stays empty.
    /// </summary>
    public RPC_TS_Event(TrackingEventType type, TrackingEventSubType subType, uint playerID, params RPC_Data_TS_EventData[] values) :
    base(FL_RPCTYPE.RPCTYPE_TS_EVENT, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        mType = type;
        mSubType = subType;
        mPlayerID = playerID;
        mData.AddRange(values);
    }

    /// <summary>
    /// Unlike the server-to-client messages, this type sets up its own builder in READ mode and
    /// calls ReadFrom to consume the header before reading the payload fields.
    /// </summary>
    public RPC_TS_Event(byte[] stream) : base(FL_RPCTYPE.RPCTYPE_TS_EVENT, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.STREAM)
    {
        builder = new RPC_Builder(stream, stream.Length, RPC_BUILDER_STATE.READ);
        ReadFrom(builder);

        // Type and subtype take two bytes each here, matching the ushort casts in getByteArray.
        mType = (TrackingEventType)builder.Read_UINT2();
        mSubType = (TrackingEventSubType)builder.Read_UINT2();
        mPlayerID = builder.Read_UINT4();

        // One count byte comes first, then each RPC_Data_TS_EventData reads its own entry from the
        // same builder in order.
        int count = builder.Read_UINT1();
        for (int i = 0; i < count; ++i)
        {
            mData.Add( new RPC_Data_TS_EventData(builder));
        }
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_TS_Event:\n";
        strResult += base.getDataForDebugging();

        if (mData.Count > 0)
        {
            strResult += "Data: \n";
            for (int i = 0; i < mData.Count; ++i)
            {
                strResult += mData[i].getDataForDebugging();
            }
        }
        return strResult;
    }

    public override byte[] getByteArray()
    {
        RPC_Builder b = new RPC_Builder();
        AddTo(b);

        b.Write_UINT2((ushort)mType);
        b.Write_UINT2((ushort)mSubType);
        b.Write_UINT4(mPlayerID);

        // additional Data
        int count = mData.Count;
        // The count is sent as one byte, so mData must hold at most 255 entries for the reader's
        // loop to match the entries that follow.
        b.Write_UINT1( (byte) count );
        for (int i = 0; i < count; ++i)
        {
            mData[i].AddTo(b);
        }

        b.FillSizePlaceholder();

        return b.GetStream();
    }
}
