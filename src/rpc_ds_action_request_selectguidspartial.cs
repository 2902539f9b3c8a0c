/// <summary>
/// Adds a group count to the select-GUIDs request. Its stream constructor lets the parent read the
/// header, the selection count and the target list, then reads one more byte as mGroupCount. That
/// byte therefore has to follow the targets on the wire.
/// </summary>
public class RPC_DS_Action_Request_SelectGUIDsPartial : RPC_DS_Action_Request_SelectGUIDs
{
    public int mGroupCount;

	public RPC_DS_Action_Request_SelectGUIDsPartial() : 
		base (FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_INPUTREQUEST_SELECTGUIDSPARTIAL, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_SELECTGUIDSPARTIAL)
	{
	}

    public RPC_DS_Action_Request_SelectGUIDsPartial (byte[] stream) : base (stream)
	{
        this.mGroupCount = (int)this.builder.Read_UINT1();
    }

    public override string getDataForDebugging ()
	{
		string str = "RPC_DS_Action_Request_SelectGUIDsPartial:\n";
		str += base.getDataForDebugging ();

        str += "mGroupCount: " + this.mGroupCount + ")\n";

        return str;
	}
}
