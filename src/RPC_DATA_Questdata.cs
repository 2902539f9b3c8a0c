/// <summary>
/// One quest in a quest slot.
/// Wire: u16 mQuestId | u8 mDifficulty | u8 mQuestType | u8 mQuestMode | u32 mAmount |
/// u8 mPortalTier | u16 mSlotID.
/// </summary>
public class RPC_DATA_Questdata
{
    public uint mQuestId;
    public QUEST_DIFFICULTY mDifficulty;
    public QUEST_TYPE mQuestType;
    public QUEST_MODE mQuestMode;
    public uint mAmount;
    public QUEST_PORTAL_TIER mPortalTier;
    public uint mSlotID;

    public RPC_DATA_Questdata(RPC_Builder b)
    {
        mQuestId = b.Read_UINT2();
        mDifficulty = (QUEST_DIFFICULTY)b.Read_UINT1();
        mQuestType = (QUEST_TYPE)b.Read_UINT1();
        mQuestMode = (QUEST_MODE)b.Read_UINT1();
        mAmount = b.Read_UINT4();
        mPortalTier = (QUEST_PORTAL_TIER)b.Read_UINT1();
        mSlotID = b.Read_UINT2();
    }

    public string getDataForDebugging()
    {
        return "RPC_DATA_Questdata: mQuestId=" + mQuestId + " mDifficulty=" + mDifficulty + " mQuestType=" + mQuestType + " mQuestMode=" + mQuestMode + " mAmount=" + mAmount + " mPortalTier=" + mPortalTier + " mSlotID=" + mSlotID;
    }
}
