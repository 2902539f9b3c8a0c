using System.Collections.Generic;

/// <summary>
/// The player's quests (one per filled slot), the number of quest slots, and whether the quest
/// tutorial is running (1) or done (0).
/// Wire: u8 InTutorial | u8 mAmountSlots | u8 n × RPC_DATA_Questdata.
/// </summary>
public class RPC_DATA_Questdata_Collection
{
    public int InTutorial;
    public int mAmountSlots;
    public List<RPC_DATA_Questdata> mQuestData = new List<RPC_DATA_Questdata>();

    public RPC_DATA_Questdata_Collection()
    {
    }

    public RPC_DATA_Questdata_Collection(RPC_Builder b)
    {
        InTutorial = b.Read_UINT1();
        mAmountSlots = b.Read_UINT1();
        var count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            mQuestData.Add(new RPC_DATA_Questdata(b));
        }
    }

    public string getDataForDebugging()
    {
        string retVal = "RPC_DATA_Questdata_Collection:\n";
        retVal += " InTutorial=" + InTutorial + "\n";
        retVal += " mAmountSlots=" + mAmountSlots + "\n";
        for (int i = 0; i < mQuestData.Count; i++)
        {
            retVal += " mQuestData[" + i + "]=" + mQuestData[i].getDataForDebugging() + "\n";
        }
        return retVal;
    }
}
