/*
 * Parses the per-level upgrade factors for each creature type and upgrade kind from an RPC_Builder
 * stream. FusionMaster reads the HP and DMG factors from these maps to scale stats by level.
 */
using UnityEngine;
using System.Collections.Generic;

/* 
 * CODE WITH PARSER - DONT TOUCH THIS FILE MANUALLY
 */
public class RPC_DATA_FusionCore_UpgradesPerLevel {

	public Dictionary<CREATURE_TYPE, Dictionary<CREATURE_GLOBALUPGRADE_PER_LEVEL, float>> data = new Dictionary<CREATURE_TYPE, Dictionary<CREATURE_GLOBALUPGRADE_PER_LEVEL, float>>();
		
public RPC_DATA_FusionCore_UpgradesPerLevel()
{
}

public RPC_DATA_FusionCore_UpgradesPerLevel(RPC_Builder b)
{
	
{ // map size
	int mapSize = b.Read_UINT1();
	
	for ( int i = 0; i < mapSize; i += 1 )
	{
		CREATURE_TYPE k_key = (CREATURE_TYPE) b.Read_UINT1();
		// Each type gets a new inner map, filled from its own entry count followed by pairs of a
		// kind (Read_UINT1) and a factor (Read_FLOAT4). A repeated type replaces the map read
		// before it.
		data[k_key] = new Dictionary<CREATURE_GLOBALUPGRADE_PER_LEVEL, float>();
		
		{ // k_value
			int v_mapSize = b.Read_UINT1();
			
			for ( int v_i = 0; v_i < v_mapSize; v_i += 1 )
			{
				CREATURE_GLOBALUPGRADE_PER_LEVEL v_key = (CREATURE_GLOBALUPGRADE_PER_LEVEL) b.Read_UINT1();
				float v_value = 	b.Read_FLOAT4();
				data[k_key][v_key] = v_value;
			} // for ( int v_i = 0; v_i < v_mapSize; v_i += 1 )
		} // k_value
	} // for ( int i = 0; i < mapSize; i += 1 )
	
} // map data
} 

public string getDataForDebugging()
{
	string result = "RPC_DATA_FusionCore_UpgradesPerLevel:\n";
	
	foreach ( KeyValuePair<CREATURE_TYPE, Dictionary<CREATURE_GLOBALUPGRADE_PER_LEVEL, float>> kvp in data )
	{
		CREATURE_TYPE key = kvp.Key;
		Dictionary<CREATURE_GLOBALUPGRADE_PER_LEVEL, float> value = kvp.Value;
		
		foreach ( KeyValuePair<CREATURE_GLOBALUPGRADE_PER_LEVEL, float> kvp2 in value )
		{
			result += " data[" + key + "][" + kvp2.Key + "] = " + kvp2.Value + "\n";
		}
	}
	
	return result;
}
}
