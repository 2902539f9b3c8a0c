using System;
using System.Collections.Generic;

/// <summary>
/// A player in a match, read from a builder in wire order. It also offers a lookup of any of the
/// player's creatures by GUID.
/// </summary>
public class RPC_Data_DS_Player
{
	public UInt32 id = 0;
	public string name = string.Empty;
	public RPC_Data_DS_Champion champion = new RPC_Data_DS_Champion();
	public List<RPC_Data_DS_MonsterPair> monsters = new List<RPC_Data_DS_MonsterPair>();
	public List<RPC_Data_DS_Minion> minions = new List<RPC_Data_DS_Minion>();
	public int elo = 0;
	public int level = 0;

	public RPC_Data_DS_Player()
	{

	}
	/// <summary>
	/// Wire order: a UINT4 id, a string name, the champion, a one-byte count of monster pairs with
	/// their data, a one-byte count of minions with their data, then a UINT2 elo and a UINT1 level.
	/// </summary>
	public RPC_Data_DS_Player(RPC_Builder b)
	{
		id = b.Read_UINT4();
		name = b.Read_STRING();
		champion = new RPC_Data_DS_Champion(b);

		int monster_count = b.Read_UINT1();
		for (int i = 0; i < monster_count; i++)
			monsters.Add(new RPC_Data_DS_MonsterPair(b));

		int minion_count = b.Read_UINT1();
		for (int i = 0; i < minion_count; i++)
			minions.Add(new RPC_Data_DS_Minion(b));

		elo = b.Read_UINT2();
		level = b.Read_UINT1();
	}

	public string getDataForDebugging()
	{
		var s = "RPC_Data_DS_Player: ";
		s += "id=" + id + " name=\"" + name + "\"\n";
		s += champion.getDataForDebugging();
		s += "monsters: " + monsters.Count + ") ";
		for (int i = 0; i < monsters.Count; i++)
		{
			s += monsters[i].getDataForDebugging();
		}
		s += "\n";
		s += "minions: " + minions.Count + ") ";
		for (int i = 0; i < minions.Count; i++)
		{
			s += minions[i].getDataForDebugging();
		}
		s += "\n";
		s += "elo=" + elo + " level=" + level + "\n";
		return s;
	}

	/// <summary>
	/// Searches the monsters of every pair first, then the minions, then the champion, and returns
	/// the first creature whose GUID matches. For example, if GUID 5 belongs to both a monster and
	/// a minion, the monster is returned. If nothing matches, the result is null.
	/// </summary>
	public ICreature GetCreatureValues(int GUID)
	{
		for (int i = 0; i < monsters.Count; ++i)
		{
			RPC_Data_DS_MonsterPair monsterPair = monsters[i];
			for (int j = 0; j < monsterPair.Monsters.Count; ++j)
			{
				if (monsterPair.Monsters[j].GUID == GUID)
				{
					return monsterPair.Monsters[j];
				}
			}
		}
		for (int i = 0; i < minions.Count; ++i)
		{
			if (minions[i].GUID == GUID)
				return minions[i];
		}
		if (champion.GUID == GUID)
			return champion;
		return null;
	}
}
