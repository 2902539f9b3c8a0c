/// <summary>
/// Builds the client's request for the time left in a turn and turns it into bytes. The base header
/// goes in first through AddTo, then the action as one byte, the performer id and the turn as four
/// bytes each. FillSizePlaceholder runs only after all fields are written.
/// </summary>
public class RPC_DS_Action_TimeLeft_Request : RPC_DS_Action
{
	public uint mTurn;

	public RPC_DS_Action_TimeLeft_Request() :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_TIMELEFT_REQUEST, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TIMELEFT_REQUEST)
	{
	}

	public RPC_DS_Action_TimeLeft_Request(uint performer, uint turn) :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_TIMELEFT_REQUEST, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TIMELEFT_REQUEST)
	{

		IDPerformer = performer;
		mTurn = turn;
	}

	public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_TimeLeft_Request: ";
		str += base.getDataForDebugging ();

		str += "mTurn=" + mTurn + "\n";

		return str;
	}

	public override byte [] getByteArray ()
	{
		RPC_Builder builder = new RPC_Builder ();

		this.AddTo (builder);

		builder.Write_UINT1 ((byte)action);
		builder.Write_UINT4 (IDPerformer);

		builder.Write_UINT4 (mTurn);

		builder.FillSizePlaceholder ();
		return builder.GetStream ();
	}
}
