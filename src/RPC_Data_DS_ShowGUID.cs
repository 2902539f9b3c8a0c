/// <summary>
/// Visibility change for a GUID; any non-zero visibility byte counts as visible.
/// </summary>
public class RPC_Data_DS_ShowGUID
{
	public int mGUID = 0;
	public bool mVisible = false;

	public RPC_Data_DS_ShowGUID()
	{
	}

	public RPC_Data_DS_ShowGUID(RPC_Builder b)
	{
		mGUID = b.Read_UINT1();
		mVisible = (b.Read_UINT1() == 0 ? false : true);
	}

	public string getDataForDebugging()
	{
		return "RPC_Data_DS_ShowGUID: GUID=" + mGUID + " visible=" + mVisible + " \n";
	}
}
