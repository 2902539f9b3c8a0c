/// <summary>
/// A tracking event entry made of a key and a string value. It can be read from a builder or
/// written to one.
/// </summary>
public class RPC_Data_TS_EventData
{
	TrackingEventDataKey Key = TrackingEventDataKey.TEDK_INVALID;
	string Value = string.Empty;

	public RPC_Data_TS_EventData()
	{
	}

	public RPC_Data_TS_EventData(TrackingEventDataKey key, string value)
	{
		this.Key = key;
		this.Value = value;
	}

	public RPC_Data_TS_EventData(RPC_Builder b)
	{
		Key = (TrackingEventDataKey)b.Read_UINT1();
		Value = b.Read_STRING();
	}

	public string getDataForDebugging()
	{
		var s = "RPC_Data_TS_EventData: ";
		s += Key + ": " + Value + "\n";

		return s;
	}

	/// <summary>
	/// Writes the key byte and then the string, the same order the builder constructor reads them,
	/// so a written entry can be read back.
	/// </summary>
	public void AddTo(RPC_Builder builder)
	{
		builder.Write_UINT1((byte)Key);
		builder.Write_STRING(Value);
	}
}
