/*
 * Parses two fusion tables from an RPC_Builder stream: duplicates keyed by level, and costSC keyed
 * by creature type and then level. FusionMaster reads both when it builds level data. The read
 * order must match the stream layout exactly.
 */
using UnityEngine;
using System.Collections.Generic;
/* 
 * CODE WITH PARSER - DONT TOUCH THIS FILE MANUALLY
 */
public class RPC_DATA_FusionCore_GlobalCreatureLevel {

	public Dictionary<int,   int> duplicates = new Dictionary<int, int>();
	public Dictionary<CREATURE_TYPE, Dictionary<int, int>> costSC = new Dictionary<CREATURE_TYPE, Dictionary<int, int>>();

public RPC_DATA_FusionCore_GlobalCreatureLevel()
{
}

public RPC_DATA_FusionCore_GlobalCreatureLevel(RPC_Builder b)
{
// map size
	int mapSize = b.Read_UINT1();

	for ( int i=0; i<mapSize; i++ )
	{
		int key_ = b.Read_UINT1();
		int value_ = b.Read_UINT2();
			duplicates[key_] = value_;
	

	}

// map size
	int mapSize2 = b.Read_UINT1();

	for ( int i=0; i<mapSize2; i++ )
	{
		CREATURE_TYPE key_ = (CREATURE_TYPE) b.Read_UINT1();
		// Each type gets a new inner map, so a repeated type in the stream drops the costs read
		// for it before.
		costSC[key_]=new Dictionary<int, int>();

		// map size
			int mapSize3 = b.Read_UINT1();

			for ( int c=0; c<mapSize3; c++ )
			{
				int key3_ = b.Read_UINT1();
				int value3_ = b.Read_UINT2();
				
				{
					costSC[key_][key3_]=value3_;
				}
				
			}
	}
}

public string getDataForDebugging()
{
	string result = "RPC_DATA_FusionCore_GlobalCreatureLevel:\n";

//map duplicates
	foreach( KeyValuePair<int, int> kvp in duplicates)
	{
		result +=" duplicates["+kvp.Key+"] = "+kvp.Value+"\n";
	}
//map costSC
	foreach( KeyValuePair<CREATURE_TYPE, Dictionary<int, int>> kvp in costSC)
	{
		CREATURE_TYPE key = kvp.Key;
		Dictionary<int, int> value = kvp.Value;
		
		
		foreach( KeyValuePair<int, int> kvp2 in value)
		{
			result +=" costSC["+key+"]["+kvp2.Key+"] = "+kvp2.Value+"\n";
		}
	}

	return result;
}
}
