/// <summary>
/// Match rules; the only rule is the turn length in seconds, read from a single byte.
/// </summary>
public class RPC_Data_DS_Ruleset
{
	public int SecondsPerTurn = 0;

	public RPC_Data_DS_Ruleset()
	{

	}

	public RPC_Data_DS_Ruleset(RPC_Builder b)
	{
		SecondsPerTurn = b.Read_UINT1();
	}

	public string getDataForDebugging()
	{
		string s = string.Empty;
		s += "SecondsPerTurn=" + SecondsPerTurn + "\n";
		return s;
	}
}
