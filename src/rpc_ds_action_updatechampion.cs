/*
 * Decodes a list of attribute changes for one champion. After the base header it reads a one-byte
 * champion GUID and a one-byte count, then a pair for each entry: a one-byte attribute followed by
 * a two-byte value.
 */
using System.Collections.Generic;

/// <summary>
/// Holds one attribute and its new value. It is created only as part of the list in
/// RPC_DS_Action_UpdateChampion.
/// </summary>
public class RPC_DS_Action_UpdateChampionData
{
	public CHAMPION_UPDATE_ATTRIBUTE attribute;
	public int value;

	public RPC_DS_Action_UpdateChampionData(CHAMPION_UPDATE_ATTRIBUTE attr, int val)
	{
		attribute = attr;
		value = val;
	}
}

public class RPC_DS_Action_UpdateChampion : RPC_DS_Action
{
	public int guidChampion;
	public List<RPC_DS_Action_UpdateChampionData> data = new List<RPC_DS_Action_UpdateChampionData>();

	public RPC_DS_Action_UpdateChampion() :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_UPDATECHAMPION, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_UPDATECHAMPION)
	{
	}

	public RPC_DS_Action_UpdateChampion(byte[] stream) :
		base(stream)
	{
		this.guidChampion = (int)this.builder.Read_UINT1 ();

		int dataCount = this.builder.Read_UINT1();
		for (int i = 0; i < dataCount; i++) {
			CHAMPION_UPDATE_ATTRIBUTE attr = (CHAMPION_UPDATE_ATTRIBUTE)this.builder.Read_UINT1();
			// The value comes from an unsigned two-byte field, so it ranges from 0 to 65535 and is
			// never negative.
			int val = (int)this.builder.Read_UINT2();
			this.data.Add(new RPC_DS_Action_UpdateChampionData(attr, val));
		}
	}

	public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_UpdateChampion:\n";
		str += base.getDataForDebugging ();

		str += "guidChampion: " + guidChampion + "\n{\n";
		for (int i=0; i < data.Count; i++) {
			str += "\t[" + i + "] attribute = " + data[i].attribute + " value = " + data[i].value + "\n";
		}
		str += "}\n";

		return str;
	}
}
