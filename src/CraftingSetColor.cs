using System;
using System.Collections.Generic;

/// <summary>
/// The crafting sets of one colour. Wire layout: u8 craftingColorID (a SET_COLOR) | u8 countSets |
/// countSets × CraftingSet (u16 setID | u8 n × Recipe).
/// </summary>
[Serializable]
public class CraftingSetColor
{
    public int craftingColorID;
    public int countSets;
    public List<CraftingSet> craftingSets = new List<CraftingSet>();

    public CraftingSetColor(RPC_Builder b)
    {
        craftingColorID = b.Read_UINT1();
        countSets = b.Read_UINT1();
        for (int i = 0; i < countSets; i++)
        {
            craftingSets.Add(new CraftingSet(b));
        }
    }
}
