/*
 * Decodes a batch of GUID moves. After the base header a one-byte count gives how many
 * RPC_Data_DS_MoveAction entries follow.
 */
using System.Collections.Generic;
using UnityEngine;

public class RPC_DS_Action_MoveGUID : RPC_DS_Action
{
	public List<RPC_Data_DS_MoveAction> transitions = new List<RPC_Data_DS_MoveAction>();

	public RPC_DS_Action_MoveGUID() :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_MOVEGUID, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MOVEGUID)
	{
	}

	public RPC_DS_Action_MoveGUID(byte[] stream) : base(stream)
	{
		int monsterCount = builder.Read_UINT1 ();

		for (int i = 0; i < monsterCount; ++i) {
			// Each entry reads its own fields from the shared builder, so the entries have to be
			// decoded in sequence.
			this.transitions.Add (new RPC_Data_DS_MoveAction(builder));
		}
	}

	/// <summary>
	/// Overrides priorityBlock with 1, while the turn-end action returns 0.
	/// </summary>
	public override int priorityBlock
	{
		get
		{
			return 1;
		}
	}
	
	public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_MoveGUID:\n";
		str += base.getDataForDebugging ();

		str += "transitions: " + transitions.Count + "\n";
		for (int i=0; i < transitions.Count; i++) {
			str += i + ")" + transitions[i].getDataForDebugging ();
		}

		return str;
	}
}
