using System;
using System.Collections.Generic;

/// <summary>
/// One set of recipes within a colour; a creature set holds one champion with its monsters and
/// minions. Wire layout: u16 setID | u8 n × Recipe (see Recipe(RPC_Builder)).
/// </summary>
[Serializable]
public class CraftingSet
{
    public int setID;
    public List<Recipe> receipts = new List<Recipe>();

    public CraftingSet()
    {
    }

    public CraftingSet(RPC_Builder b)
    {
        setID = b.Read_UINT2();
        int count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            receipts.Add(new Recipe(b));
        }
    }
}
