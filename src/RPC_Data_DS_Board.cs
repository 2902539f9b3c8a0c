/// <summary>
/// The duel board: the seed with which both clients shuffle the monsters onto the board.
/// Wire: u64 mShuffleID.
/// </summary>
public class RPC_Data_DS_Board
{
    public ulong mShuffleID;

    public RPC_Data_DS_Board()
    {
    }

    public RPC_Data_DS_Board(RPC_Builder b)
    {
        mShuffleID = b.Read_UINT8();
    }

    public string getDataForDebugging()
    {
        return "mShuffleID=" + mShuffleID + "\n";
    }
}
