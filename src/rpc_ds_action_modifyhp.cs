/*
 * Decodes a change to a creature's hit points, with a particle effect and a signed amount. After
 * the base header the fields come in wire order: a one-byte GUID, a two-byte effect, a four-byte
 * delta and a one-byte flag.
 */
using System;

public class RPC_DS_Action_ModifyHP : RPC_DS_Action
{
	public int mGUID;
	public DUEL_PARTICEL_EFFECT mEffect;
	public int mDelta;
	public bool mAllowMultipleEffects;

	public RPC_DS_Action_ModifyHP() :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_MODIFY_HP, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MODIFY_HP)
	{
	}

	/// <summary>
	/// The base constructor reads the header into builder, so the reads here continue from the
	/// first payload byte.
	/// </summary>
	public RPC_DS_Action_ModifyHP(byte[] stream) :
		base(stream)
	{
		mGUID = (int)builder.Read_UINT1 ();
		mEffect = (DUEL_PARTICEL_EFFECT)builder.Read_UINT2 ();

		// A raw 0xFFFFFFF6 comes out as a delta of -10, so the delta can be negative as well as
		// positive.
		byte[] deltaBytes = BitConverter.GetBytes (builder.Read_UINT4 ());
		mDelta = BitConverter.ToInt32 (deltaBytes, 0);

		mAllowMultipleEffects = builder.Read_UINT1 () == 0 ? false : true;
	}

	public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_ModifyHP:\n";
		str += base.getDataForDebugging ();

		str += "mGUID: " + mGUID + "\n";
		str += "mEffect: " + mEffect + "\n";
		str += "mDelta: " + mDelta + "\n";
		str += "mAllowMultipleEffects: " + mAllowMultipleEffects + "\n";

		return str;
	}
}
