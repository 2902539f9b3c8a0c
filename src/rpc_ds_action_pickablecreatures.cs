/*
 * Decodes how many minions and monsters can currently be picked. The two counts are single bytes
 * read after the base receiver header.
 */
using UnityEngine;

public class RPC_DS_Action_PickableCreatures : RPC_DS_Action_BaseReceiver
{
	public uint mMinions;
	public uint mMonsters;

	public RPC_DS_Action_PickableCreatures() :
		base(0, FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_PICKABLECREATURES, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_PICKABLECREATURES, 0)
	{
	}

	public RPC_DS_Action_PickableCreatures(byte[] stream) :
		base(stream)
	{
		mMinions = builder.Read_UINT1 ();
		// The minion count comes before the monster count on the wire, so swapping these reads
		// would exchange the two values.
		mMonsters = builder.Read_UINT1 ();
	}

	public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_PickableCreatures:\n";
		str += base.getDataForDebugging ();

		str += "mMinions: " + mMinions + " \n ";
		str += "mMonsters: " + mMonsters + "\n ";

		return str;
	}
}
