/*
 * Holds one global max-level value read from an RPC_Builder with Read_UINT1; getDataForDebugging
 * prints it.
 */
using UnityEngine;

/* 
 * CODE WITH PARSER - DONT TOUCH THIS FILE MANUALLY
 */
public class RPC_DATA_FusionCore_Config {

	private int global_maxLevel = 1;
		
public RPC_DATA_FusionCore_Config()
{
}

public RPC_DATA_FusionCore_Config(RPC_Builder b)
{
	global_maxLevel	= b.Read_UINT1();
	
}

public string getDataForDebugging()
{
	string result = "RPC_DATA_FusionCore_Config:\n";

	result +=" global_maxLevel = "+global_maxLevel+"\n";

	return result;
}
}
