/*
 * Holds minigame reroll settings decoded from an RPC_Builder: a list of reroll costs, a maximum
 * reroll count and a list of reroll bonuses, each exposed through a getter.
 */
using System;
using System.Collections.Generic;

public class RPC_DATA_Config_Minigame {
	private uint mRerollCountMax;
	private List<uint> mRerollCosts = new List<uint> ();
	private List<uint> mRerollBonus = new List<uint> ();

	public RPC_DATA_Config_Minigame(){}
	public RPC_DATA_Config_Minigame (RPC_Builder b){
		

		// Read order must match the sender: cost count and costs (Read_UINT2 each), then the
		// maximum, then bonus count and bonuses (Read_UINT1 each).
		int length=b.Read_UINT1 ();
		for (int i = 0; i < length; i++) {
			mRerollCosts.Add ((uint) b.Read_UINT2 ());
		}
		mRerollCountMax = b.Read_UINT1 ();

		length=b.Read_UINT1 ();
		for (int i = 0; i < length; i++) {
			mRerollBonus.Add ((uint) b.Read_UINT1 ());
		}




	}

	public string getDataForDebugging(){
		string result = string.Empty;
		result += "RPC_DATA_Config_Minigame:\n";
		result += " RerollCosts:\n";
		for (int i = 0; i < mRerollCosts.Count; i++) {
			result += "  " + i  + ") = " + mRerollCosts[i] + "\n";
		}
		result += " RerollCountMax=" + mRerollCountMax +"\n";
		result += " RerollBonus:\n" ;
		for (int i = 0; i < mRerollBonus.Count; i++) {
			result += "  " + i + ") = " + mRerollBonus [i] +"\n";
		}

		return result;
	}

	/// <summary>
	/// Returns 0 for an index at or past the end; for example, reroll 3 with three stored costs
	/// gives 0.
	/// </summary>
	public uint RerollCosts(int reroll){
		if (reroll  >= mRerollCosts.Count) {
			return 0;
		}
		return mRerollCosts [reroll];
	}
	public uint RerollCountMax(){
		return mRerollCountMax;
	}
	/// <summary>
	/// Same bound rule as RerollCosts, applied to the bonus list.
	/// </summary>
	public uint RerollBonus(int reroll){
		if (reroll  >= mRerollBonus.Count) {
			return 0;
		}
		return mRerollBonus [reroll];
	}
}
