/*
 * Client-to-server report that a portal was caught: player id, portal id, catch time, resource
 * counts and currency amounts, written after the base header. The catch time is taken when the
 * object is constructed, not when it is serialized.
 */
using System;
using System.Collections.Generic;

public class RPC_WS_Portal_Catched : RPCDirection_to_Server
{
	uint playerID;
	uint portalID;
	uint timestampCatched;

	List<RPC_Data_Ressource_Count> ressource = new List< RPC_Data_Ressource_Count >();
    Dictionary<int,int> mCurrency = new Dictionary<int, int>();

	public RPC_WS_Portal_Catched() :base( FL_RPCTYPE.FL_RPCTYPE_WS_PORTAL_CATCHED, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT )	
	{
	}
	
	public RPC_WS_Portal_Catched(uint playerID,uint portalID) :base( FL_RPCTYPE.FL_RPCTYPE_WS_PORTAL_CATCHED, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT )
	{
		this.playerID = playerID;
		this.portalID = portalID;
        // Unix time in whole seconds, truncated into a uint.
        this.timestampCatched = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
    }

	public override string getDataForDebugging()
	{
		string s = base.getDataForDebugging();
		
		s += "playerID=" + this.playerID + "\n";
		s += "portalID=" + this.portalID + "\n";
		s +=  "timestampCatched=" +timestampCatched + "\n";
		s += "countRessources=" + ressource.Count + "\n";
		

		for(int i=0 ; i < ressource.Count ; i++)
		{
			s += i + ") " + ressource[i].getDataForDebugging();
		}

        s += "countCurrencys=" + this.mCurrency.Count + "\n";
        foreach (KeyValuePair<int,int> tt in this.mCurrency)
        {
            s += tt.Key + ") " + tt.Value +"\n";
        }

		return s;
	}
	
	public override byte[] getByteArray()
	{
		RPC_Builder b = new RPC_Builder();
		
		AddTo(b);
		
		b.Write_UINT4(playerID);
		b.Write_UINT4(portalID);
		b.Write_UINT4(timestampCatched);
		
		// Each list is prefixed with a one-byte count. Currency keys go out as one byte and values
		// as two, so keys above 255 or values above 65535 wrap.
		b.Write_UINT1( (byte)ressource.Count );
		
		for(int i=0 ; i < ressource.Count ; i++)
		{
			ressource[i].AddTo(b);
		}

        b.Write_UINT1((byte)this.mCurrency.Count);
        foreach (KeyValuePair<int, int> t in this.mCurrency)
        {
            b.Write_UINT1((byte)t.Key);
            b.Write_UINT2((ushort)t.Value);
        }
        

        b.FillSizePlaceholder();
		return b.GetStream();
	}
}
