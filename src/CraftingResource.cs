using System;

/// <summary>
/// A resource of the crafting catalogue. Wire layout: CraftingBase (u16 id | u8 idSetColor |
/// u8 idQualityLevel) | u16 idResourceComboBonus. The parameterless constructor gives the empty
/// resource that lookups return for an unknown id.
/// </summary>
[Serializable]
public class CraftingResource : CraftingBase
{
    public int idResourceComboBonus;

    public CraftingResource()
    {
    }

    public CraftingResource(RPC_Builder b)
        : base(b)
    {
        idResourceComboBonus = b.Read_UINT2();
    }
}
