using System;

/// <summary>
/// Common part of a crafting catalogue entry, resource or creature. The constructor reads, in this
/// order: u16 id | u8 SET_COLOR idSetColor | u8 RESSOURCE_RARITY idQualityLevel; the derived
/// classes read their own fields after these.
/// </summary>
[Serializable]
public abstract class CraftingBase
{
    public int id;
    public SET_COLOR idSetColor;
    public RESSOURCE_RARITY idQualityLevel;

    protected CraftingBase()
    {
    }

    protected CraftingBase(RPC_Builder b)
    {
        id = b.Read_UINT2();
        idSetColor = (SET_COLOR)b.Read_UINT1();
        idQualityLevel = (RESSOURCE_RARITY)b.Read_UINT1();
    }

    public virtual string getDataForDebugging()
    {
        string retVal = GetType().Name + ":\n";
        retVal += " id = " + id + "\n";
        retVal += " idSetColor = " + idSetColor + "\n";
        retVal += " idQualityLevel = " + idQualityLevel + "\n";
        return retVal;
    }
}
