using System;

/// <summary>
/// A single monster on the board, read as three bytes: GUID, board state and board ID. Its creature
/// ID and level are not stored here; they come from the pair it belongs to.
/// </summary>
public class RPC_Data_DS_Monster : IIdentifiable, ICreature
{
	public MONSTER_BOARD_STATE BoardState;
	public int BoardID;

	public RPC_Data_DS_MonsterPair Pair;

	public RPC_Data_DS_Monster()
	{
		
	}
	public RPC_Data_DS_Monster(RPC_Builder b)
	{
		GUID = (byte)b.Read_UINT1();
		BoardState = (MONSTER_BOARD_STATE)b.Read_UINT1();
		BoardID = (int)b.Read_UINT1();
	}
	
	public byte GUID { get; set; }

    /// <summary>
    /// CreatureID and Level need Pair to be set, which RPC_Data_DS_MonsterPair does for each
    /// monster it reads.
    /// </summary>
    public int CreatureID
    {
        get { return Pair.CreatureID; }
    }
    
    public int Level {
        get { return Pair.Level; }
    }

    public CREATURE_TYPE Type
	{
		get
		{
            return CREATURE_TYPE.CREATURE_TYPE_MONSTER;
		}
	}
    
    /// <summary>
    /// ID returns the board ID, not the GUID.
    /// </summary>
    public int ID
    {
        get { return BoardID; }
    }

    public string getDataForDebugging()		
	{
		var s = "RPC_Data_DS_Monster:\n";
		s += "GUID=" + GUID + "\n BoardState= " + BoardState + "\n BoardID= " + BoardID + "\n";
        return s;
	}
}
