/*
 * Decodes a server request to select GUIDs from a set of possible targets. After the base receiver
 * header it reads how many to select, then a one-byte target count and one byte per target.
 */
using System.Collections.Generic;

public class RPC_DS_Action_Request_SelectGUIDs : RPC_DS_Action_BaseReceiver
{
    public int count;

    public List<int> possibleTargets = new List<int>();

    public RPC_DS_Action_Request_SelectGUIDs () : 
        base (0, FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_INPUTREQUEST_SELECTGUIDS, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_SELECTGUIDS, 0)
    {
    }

	/// <summary>
	/// Lets a subclass pass its own RPC and action types while keeping the same layout and list.
	/// </summary>
	public RPC_DS_Action_Request_SelectGUIDs(FL_RPCTYPE rpcType, RPC_DATA_DS_ACTION actionType) : 
		base (0, rpcType, actionType, 0)
	{
	}

    public RPC_DS_Action_Request_SelectGUIDs (byte[] stream) : base (stream)
	{
        // The selection count comes before the target list on the wire. It is one byte, so it
        // ranges from 0 to 255 and is not checked against the number of targets.
        this.count = (int)this.builder.Read_UINT1();
        var possibleTargetsCount = this.builder.Read_UINT1();
        for (int i = 0; i < possibleTargetsCount; i++) {
            this.possibleTargets.Add ((int)this.builder.Read_UINT1());
        }
    }

    public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_Request_SelectGUIDs:\n";
		str += base.getDataForDebugging ();

        str += "possibleTargets: " + this.possibleTargets.Count + ") ";
        // The target count is printed before the selection count, and the target GUIDs follow with
        // no label of their own.
        str += "count: " + this.count + ") ";
        for (int i = 0; i < this.possibleTargets.Count; i++) {
			str += this.possibleTargets[i];
            if (i != this.possibleTargets.Count - 1) {
                str += ",";
            }
		}
		str += "\n";

		return str;
	}
}
