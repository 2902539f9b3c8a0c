/*
 * Decodes a request to show one or more GUIDs in a given mode. After the base receiver header it
 * reads a one-byte mode, a one-byte count, and then that many RPC_Data_DS_ShowGUID entries from
 * the shared builder.
 */
using System.Collections.Generic;

public class RPC_DS_Action_ShowGUID : RPC_DS_Action_BaseReceiver
{
	/// <summary>
	/// The cast from the wire byte does not check the range, so values beyond COUNT still come
	/// through as undefined enum values.
	/// </summary>
	public enum SHOW_MODE
	{
		INVALID,
		DEFAULT,
		PEEK,
		COUNT
	}

	public List<RPC_Data_DS_ShowGUID> mData = new List<RPC_Data_DS_ShowGUID>();
	public SHOW_MODE mShowMode;

	public RPC_DS_Action_ShowGUID() :
		base(0, FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_SHOWGUID, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_SHOWGUID, 0)
	{
	}

	public RPC_DS_Action_ShowGUID(byte[] stream) :
		base(stream)
	{

		// The mode is read before the count, so it is taken from the first payload byte.
		this.mShowMode = (SHOW_MODE)builder.Read_UINT1 ();

		int monsterCount = builder.Read_UINT1 ();

		for (int i = 0; i < monsterCount; ++i) {
			this.mData.Add (new RPC_Data_DS_ShowGUID(builder));
		}
	}

	public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_ShowGUID:\n";
		str += base.getDataForDebugging ();

		str += "mShowMode: " + mShowMode + "\n";
		// The entries are joined with commas and no index, unlike the move list, which numbers its
		// entries.
		for (int i = 0; i < mData.Count; i++) {
			str += mData[i].getDataForDebugging ();
			if (i != mData.Count - 1) {
				str += ",";
			}
		}
		str += "\n";

		return str;
	}
}
