/*
 * Parses the maximum fusion level for each creature type from an RPC_Builder stream.
 * FusionMaster's GetMaxLevel reads this map by creature type.
 */
using UnityEngine;
using System.Collections.Generic;
/* 
 * CODE WITH PARSER - DONT TOUCH THIS FILE MANUALLY
 */
public class RPC_DATA_FusionCore_MaxCreatureLevel {

	public Dictionary<CREATURE_TYPE, int> maxLevel = new Dictionary<CREATURE_TYPE, int>();

public RPC_DATA_FusionCore_MaxCreatureLevel()
{
}

public RPC_DATA_FusionCore_MaxCreatureLevel(RPC_Builder b)
{
// map size
	int mapSize = b.Read_UINT1();

	for ( int i=0; i<mapSize; i++ )
	{
		CREATURE_TYPE key_ = (CREATURE_TYPE) b.Read_UINT1();
		int value_ = b.Read_UINT1();
			maxLevel[key_] = value_;
	

	}
}

public string getDataForDebugging()
{
	string result = "RPC_DATA_FusionCore_MaxCreatureLevel:\n";

//map maxLevel
	foreach( KeyValuePair<CREATURE_TYPE, int> kvp in maxLevel)
	{
		result +=" maxLevel["+kvp.Key+"] = "+kvp.Value+"\n";
	}

	return result;
}
}
