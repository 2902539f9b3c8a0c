/// <summary>
/// Carries a shuffle identifier that is read as an eight-byte unsigned value after the base header.
/// The setter is private, so only the stream constructor assigns it. priorityBlock is fixed at 1.
/// </summary>
public class RPC_DS_Action_Shuffle : RPC_DS_Action
{
	public ulong ShuffleID {
		get;
		private set;
	}

	public RPC_DS_Action_Shuffle() :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_SHUFFLE, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_SHUFFLE)
	{
	}

	public RPC_DS_Action_Shuffle(byte[] stream) :
		base(stream)
	{
		ShuffleID = builder.Read_UINT8 ();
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
		string str = "RPC_DS_Action_Shuffle:\n";
		str += base.getDataForDebugging ();

        str += "ShuffleID: " + ShuffleID;

        return str;
	}
}
