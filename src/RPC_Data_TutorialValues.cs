/// <summary>
/// Holds the minimum soft currency needed for a booster, read as a single UINT2.
/// </summary>
public class RPC_Data_TutorialValues
{
	public int MinSoftCurrencyNeededForBooster;

	public RPC_Data_TutorialValues()
	{
	}

	public RPC_Data_TutorialValues(RPC_Builder b)
	{
		MinSoftCurrencyNeededForBooster = b.Read_UINT2();
	}

	public string getDataForDebugging()
	{
		string s = string.Empty;
		s += "RPC_Data_TutorialValues:\n";

		s += "\tMinSoftCurrencyNeededForBooster=" + MinSoftCurrencyNeededForBooster + ":\n";
		return s;
	}
}
