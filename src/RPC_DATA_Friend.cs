/// <summary>
/// Holds one friend record decoded from an RPC_Builder stream, and formats it as a debug string;
/// the empty constructor leaves numbers at zero and the name empty.
/// </summary>
public class RPC_DATA_Friend {
    public uint id;
    public int level;
    public int maxElo;
    public int wins;
    public uint timestampNextGiftSendAvailable;
    public string name = string.Empty;
    public RPC_DATA_Friend() {
    }
    public RPC_DATA_Friend(RPC_Builder b) {
        // Reads follow the stream's fixed field order, so reordering these lines would misread
        // every later field.
        id = b.Read_UINT4();
        name = b.Read_STRING();
        // Level uses the UINT1 reader, while maxElo and wins use UINT2, and each value is stored
        // in an int field.
        level = b.Read_UINT1();
        maxElo = b.Read_UINT2();
        wins = b.Read_UINT2();
        timestampNextGiftSendAvailable = b.Read_UINT4();
    }
    public string getDataForDebugging() {
        string text = string.Concat(new object[]{"RPC_DATA_Friend: id=", id, " name=", name, " level=", level, " maxElo=", maxElo, " wins=", wins, " timestampNextGiftSendAvailable=", timestampNextGiftSendAvailable});
        return text;
    }
}
