/// <summary>
/// A move action read as four single bytes, in this order: behaviour, GUID, start GUID and end
/// GUID.
/// </summary>
public class RPC_Data_DS_MoveAction
{
	public MOVE_GUID_BEHAVIOUR moveBehaviour;
	public int GUID;
	public int startGUID;
	public int endGUID;

	public RPC_Data_DS_MoveAction()
	{
	
	}

	public RPC_Data_DS_MoveAction(RPC_Builder b)
	{
		moveBehaviour = (MOVE_GUID_BEHAVIOUR)b.Read_UINT1();
		GUID = b.Read_UINT1();
		startGUID = b.Read_UINT1();
		endGUID = b.Read_UINT1();
	}

	public string getDataForDebugging()
	{
		return "RPC_Data_DS_MoveAction: moveBehaviour=" + moveBehaviour + " GUID=" + GUID + " startGUID=" + startGUID + " endGUID=" + endGUID + "\n";
	}
}
