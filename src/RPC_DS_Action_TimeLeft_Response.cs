/*
 * Decodes the server's answer giving the time left in a turn. The stream constructor reads the
 * base header with ReadFrom, then the turn, then a four-byte value that it reinterprets as a
 * signed number of time units.
 */
using System;

public class RPC_DS_Action_TimeLeft_Response : RPC_DS_Action
{
	public uint mTurn;

	public int mTimeLeft;

	public RPC_DS_Action_TimeLeft_Response() :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_TIMELEFT_RESPONSE, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TIMELEFT_RESPONSE)
	{
	}

	/// <summary>
	/// Only mTimeLeft is set here, so mTurn stays 0 unless it is assigned afterwards.
	/// </summary>
	public RPC_DS_Action_TimeLeft_Response(int timeLeft) :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_TIMELEFT_RESPONSE, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TIMELEFT_RESPONSE)
	{
		mTimeLeft = timeLeft;

	}

	public RPC_DS_Action_TimeLeft_Response(byte[] stream) :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_TIMELEFT_RESPONSE, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TIMELEFT_RESPONSE)
	{
		RPC_Builder builder = new RPC_Builder (stream, stream.Length, RPC_BUILDER_STATE.READ);
		// ReadFrom has to consume the shared header first, so the two reads below start at the
		// turn field.
		this.ReadFrom (builder);

		this.mTurn = builder.Read_UINT4 ();

		// The unsigned four bytes are reinterpreted bit for bit as signed, so 0xFFFFFFFF becomes
		// -1 and not 4294967295.
		byte[] timeLeftBytes = BitConverter.GetBytes (builder.Read_UINT4 ());
		this.mTimeLeft = BitConverter.ToInt32 (timeLeftBytes, 0);
	}

	/// <summary>
	/// A fixed priority of 2, higher than the value 1 used by the other actions shown here.
	/// </summary>
	public override int priority
	{
		get
		{
			return 2;
		}
	}
	
	public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_TimeLeft_Response: ";
		str += base.getDataForDebugging ();

		str += "mTurn=" + mTurn + "\n";
		str += "mTimeLeft=" + mTimeLeft + "\n";

		return str;
	}
}
