/*
 * Decodes a batch of board-element state changes. After the base header a one-byte count gives how
 * many RPC_Data_DS_UpdateMonster entries follow, and each entry reads its fields from the shared
 * builder.
 */
using System.Collections.Generic;

public class RPC_DS_Action_Update_BoardElement : RPC_DS_Action
{
	public List<RPC_Data_DS_UpdateMonster> stateChanges = new List<RPC_Data_DS_UpdateMonster>();

	public RPC_DS_Action_Update_BoardElement() :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_UPDATE_BOARDELEMENT, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_UPDATE_BOARDELEMENT)
	{
	}

	public RPC_DS_Action_Update_BoardElement(byte[] stream) :
		base(stream)
	{
		int stateChangeCount = this.builder.Read_UINT1 ();

		for (int i = 0; i < stateChangeCount; ++i) {
			this.stateChanges.Add (new RPC_Data_DS_UpdateMonster (builder));
		}
	}

	public override int priority
	{
		get
		{
			// Returns priority 1 when the performer is the locally stored player. For example,
			// with playerId 7, an update from performer 7 gets 1 and one from performer 9 gets 0.
			// This reads the global client database instance on every access.
			return (IDPerformer == RPC_LS_ClientDatabaseInit.instance.playerData.playerId) ? 1 : 0;
		}
	}
	
	public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_Update_BoardElement:\n";
		str += base.getDataForDebugging ();

		str += "stateChanges: " + stateChanges.Count + "\n";
		for (int i=0; i < stateChanges.Count; i++) {
			str += i + ")" + stateChanges[i].getDataForDebugging ();
		}

		return str;
	}
}
