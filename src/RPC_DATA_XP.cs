/// <summary>
/// The player's level and the XP gathered towards the next one.
/// Wire: u8 mCurrentLevel | u32 mCurrentXP | u32 mNeededXpToLevelUp.
/// </summary>
public class RPC_DATA_XP
{
    public int mCurrentLevel;
    public uint mCurrentXP;
    public uint mNeededXpToLevelUp;

    public RPC_DATA_XP()
    {
    }

    public RPC_DATA_XP(RPC_Builder b)
    {
        mCurrentLevel = b.Read_UINT1();
        mCurrentXP = b.Read_UINT4();
        mNeededXpToLevelUp = b.Read_UINT4();
    }

    public virtual string getDataForDebugging()
    {
        string retVal = "RPC_DATA_XP:\n";
        retVal += " mCurrentLevel=" + mCurrentLevel + "\n";
        retVal += " mCurrentXP=" + mCurrentXP + "\n";
        retVal += " mNeededXpToLevelUp=" + mNeededXpToLevelUp + "\n";
        return retVal;
    }
}
