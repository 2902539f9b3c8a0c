/// <summary>
/// Decodes a turn-start action whose only payload after the base header is the turn number as a
/// single byte, so it can hold turns 0 to 255 only. priorityBlock is fixed at 1.
/// </summary>
public class RPC_DS_Action_TurnStart : RPC_DS_Action_BaseReceiver
{
    public byte mTurn;

    public RPC_DS_Action_TurnStart() : base(0, FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_TURN_START, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_START, 0)
    {
    }

    public RPC_DS_Action_TurnStart(byte[] stream) :
		base(stream)
	{
        this.mTurn = this.builder.Read_UINT1();
	}

	public override int priorityBlock
	{
		get
		{
			return 1;
		}
	}
	
	public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_TurnStart:\n";
		str += base.getDataForDebugging ();

        str += "mTurn: " + mTurn + ") ";

        return str;
	}
}
