/// <summary>
/// The free booster stock: how many are waiting, how many can wait at most, the cooldown between
/// two and the seconds until the next one.
/// Wire: u32 mID | u16 mCooldown | u16 mNextAvailableInSec | u8 mAvailableCount | u8 mMaxCount.
/// </summary>
public class RPC_DATA_HourlyBooster
{
    public uint mID;
    public uint mCooldown;
    public uint mNextAvailableInSec;
    public int mAvailableCount;
    public int mMaxCount;

    public RPC_DATA_HourlyBooster()
    {
    }

    public RPC_DATA_HourlyBooster(RPC_Builder b)
    {
        mID = b.Read_UINT4();
        mCooldown = b.Read_UINT2();
        mNextAvailableInSec = b.Read_UINT2();
        mAvailableCount = b.Read_UINT1();
        mMaxCount = b.Read_UINT1();
    }

    public string getDataForDebugging()
    {
        string retVal = "RPC_DATA_HourlyBooster:\n";
        retVal += " mID=" + mID + "\n";
        retVal += " mCooldown=" + mCooldown + "\n";
        retVal += " mNextAvailableInSec=" + mNextAvailableInSec + "\n";
        retVal += " mAvailableCount=" + mAvailableCount + "\n";
        retVal += " mMaxCount=" + mMaxCount + "\n";
        return retVal;
    }
}
