/// <summary>
/// Encodes and decodes a turn-end action. The (playerID, turn) constructor marks the end as a user
/// skip, and getByteArray writes the base header, the action byte, the performer, mIDReceiver, a
/// four-byte turn and a one-byte end type. The stream constructor reads back only the turn and the
/// type after the base header. priorityBlock is 0, while the other actions shown here that override
/// it return 1.
/// </summary>
public class RPC_DS_Action_TurnEnd : RPC_DS_Action_BaseReceiver
{
    public uint mTurn;
    public TurnEndType mTurnEndType;

    public RPC_DS_Action_TurnEnd() : base(0, FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_TURN_END, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_END, 0)
    {
    }

    public RPC_DS_Action_TurnEnd(uint playerID, uint turn) : base(playerID, FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_TURN_END, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_END, 0)
    {
        mTurn = turn;
		mTurnEndType = TurnEndType.USER_SKIP;
    }

    public RPC_DS_Action_TurnEnd(byte[] stream) :
        base(stream)
    {
        this.mTurn = this.builder.Read_UINT4();
		this.mTurnEndType = (TurnEndType)this.builder.Read_UINT1 ();
    }

	public override int priorityBlock
	{
		get
		{
			return 0;
		}
	}

    public override byte[] getByteArray() {
        var builder = new RPC_Builder();

		this.AddTo (builder);

        builder.Write_UINT1((byte)this.action);
        builder.Write_UINT4(this.IDPerformer);

        builder.Write_UINT4(this.mIDReceiver);
        builder.Write_UINT4(this.mTurn);
		builder.Write_UINT1 ((byte)this.mTurnEndType);

		builder.FillSizePlaceholder ();
        return builder.GetStream();
    }

	public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_TurnEnd:\n";
		str += base.getDataForDebugging ();

        str += "mTurn: " + mTurn + ") \n";
        str += "mTurnEndType: " + mTurnEndType + ") ";

		return str;
	}
}
