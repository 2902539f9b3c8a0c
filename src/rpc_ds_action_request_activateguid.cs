/*
 * Decodes a server request for the player to activate one GUID, with the allowed targets given as
 * a one-byte count and one byte per GUID.
 */
using System.Collections.Generic;

public class RPC_DS_Action_Request_ActivateGUID : RPC_DS_Action_BaseReceiver
{
    public List<int> possibleTargets = new List<int>();

	public RPC_DS_Action_Request_ActivateGUID() :
		base(0, FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_INPUTREQUEST_ACTIVATEGUID, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_ACTIVATEGUID, 0)
	{
	}

	public RPC_DS_Action_Request_ActivateGUID(byte[] stream) :
		base(stream)
	{
        // A count of 0 leaves possibleTargets empty. At most 255 targets can be listed.
        var possibleTargetsCount = this.builder.Read_UINT1();
        for (int i = 0; i < possibleTargetsCount; i++) {
            this.possibleTargets.Add((int)this.builder.Read_UINT1());
        }

	}

	/// <summary>
	/// A fixed priority of 1.
	/// </summary>
	public override int priority
	{
		get
		{
			return 1;
		}
	}

	public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_Request_ActivateGUID:\n";
		str += base.getDataForDebugging ();

		// Produces text such as "possibleTargets: 3) 5,9,12".
		str += "possibleTargets: " + possibleTargets.Count + ") ";
		for (int i = 0; i < possibleTargets.Count; i++) {
			str += possibleTargets[i];
			if (i != possibleTargets.Count - 1) {
				str += ",";
			}
		}
		str += "\n";

		return str;
	}

}
