/// <summary>
/// Monster update read as three bytes: the GUID, the new board state and the number of blocked
/// turns.
/// </summary>
public class RPC_Data_DS_UpdateMonster
{
	public int GUID;
	public MONSTER_BOARD_STATE newState;
	public int mBlockedTurns;

	public RPC_Data_DS_UpdateMonster()
	{

	}

	public RPC_Data_DS_UpdateMonster(RPC_Builder b)
	{
		GUID = b.Read_UINT1();
		newState = (MONSTER_BOARD_STATE)b.Read_UINT1();
		mBlockedTurns = b.Read_UINT1();
	}

	public string getDataForDebugging()
	{
		return "RPC_Data_DS_UpdateMonster: newState=" + newState + " GUID=" + GUID + " BlockedTurns=" + mBlockedTurns + "\n";
	}
}
