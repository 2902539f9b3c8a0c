/*
 * Decodes a list of monster GUIDs that form a pair. The list is a one-byte count followed by one
 * byte per GUID, read after the base header.
 */
using System.Collections.Generic;

public class RPC_DS_Action_MonsterPair : RPC_DS_Action
{

	public List<int> mMonsters = new List<int>();

	public RPC_DS_Action_MonsterPair() :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_MONSTERPAIR, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MONSTERPAIR)
	{
	}

	public RPC_DS_Action_MonsterPair(byte[] stream) : base(stream)
	{
		// Because the count is a single byte, the list holds at most 255 entries, and a count of 0
		// leaves it empty.
		int monsterCount = builder.Read_UINT1 ();

		for (int i = 0; i < monsterCount; ++i) {
			this.mMonsters.Add ((int)builder.Read_UINT1 ());
		}
	}

	public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_MonsterPair:\n";
		str += base.getDataForDebugging ();

		// Produces text such as "mMonsters: 2) 4,7".
		str += "mMonsters: " + mMonsters.Count + ") ";
		for (int i = 0; i < mMonsters.Count; i++) {
			str += mMonsters[i];
			if (i != mMonsters.Count - 1) {
				str += ",";
			}
		}
		str += "\n";

		return str;
	}
}
