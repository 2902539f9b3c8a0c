/// <summary>
/// One row of a leaderboard table.
/// Wire: u32 mPosition | str8 mName | u8 mLevel | u16 mElo | u8 mHightlight.
/// </summary>
public class RPC_DATA_Leaderboard_Element
{
    public uint mPosition;
    public string mName = string.Empty;
    public int mLevel;
    public int mElo;
    public LEADERBOARD_ENTRY_HIGHTLIGHT_COMBAT mHightlight;

    public RPC_DATA_Leaderboard_Element(RPC_Builder b)
    {
        mPosition = b.Read_UINT4();
        mName = b.Read_STRING();
        mLevel = b.Read_UINT1();
        mElo = b.Read_UINT2();
        mHightlight = (LEADERBOARD_ENTRY_HIGHTLIGHT_COMBAT)b.Read_UINT1();
    }

    public string getDataForDebugging()
    {
        return "RPC_DATA_Leaderboard_Element: mPosition=" + mPosition + " mName=" + mName + " mLevel=" + mLevel + " mElo=" + mElo + " mHightlight=" + mHightlight;
    }
}
