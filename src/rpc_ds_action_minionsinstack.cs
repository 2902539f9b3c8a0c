/// <summary>
/// Decodes a server action that reports how many minions are left in a deck's stack. After the base
/// header it reads three single bytes in order: deck GUID, minion count and an animate flag. Any
/// nonzero flag byte means true. Priority is fixed at 1.
/// </summary>
public class RPC_DS_Action_MinionsInStack : RPC_DS_Action
{
	public int mDeckGUID;
	public uint mMinionsInStack;
	public bool mAnimate;

	public RPC_DS_Action_MinionsInStack() :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_MINIONSINSTACK, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MINIONSINSTACK)
	{
	}

	public RPC_DS_Action_MinionsInStack(byte[] stream) :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_MINIONSINSTACK, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MINIONSINSTACK)
	{
		
		RPC_Builder builder = new RPC_Builder (stream, stream.Length, RPC_BUILDER_STATE.READ);
		this.ReadFrom (builder);

		mDeckGUID = (int)builder.Read_UINT1 ();
		mMinionsInStack = builder.Read_UINT1 ();

		mAnimate = builder.Read_UINT1 () == 0 ? false : true;
	}

	public override int priority
	{
		get
		{
			return 1;
		}
	}

	public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_MinionsInStack: ";
		str += base.getDataForDebugging ();

		str += "mDeckGUID=" + mDeckGUID + "\n";
		str += "mMinionsInStack=" + mMinionsInStack + "\n";
		str += "mAnimate=" + mAnimate + "\n";

		return str;
	}
}
