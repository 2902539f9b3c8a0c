using System;

/// <summary>
/// A recipe's result or one of its ingredients: what (resource, creature or currency id) and how
/// many. AddTo writes the same layout.
/// Wire: u16 mIdResult | u8 mIngredientType | u16 mCount.
/// </summary>
[Serializable]
public class RPC_DATA_RecipeIngredient
{
    public int mIdResult;
    public CRAFTING_INGREDIENT_TYPE mIngredientType;
    public int mCount;

    public RPC_DATA_RecipeIngredient()
    {
    }

    public RPC_DATA_RecipeIngredient(RPC_Builder b)
    {
        mIdResult = b.Read_UINT2();
        mIngredientType = (CRAFTING_INGREDIENT_TYPE)b.Read_UINT1();
        mCount = b.Read_UINT2();
    }

    public void AddTo(RPC_Builder b)
    {
        b.Write_UINT2((ushort)mIdResult);
        b.Write_UINT1((byte)mIngredientType);
        b.Write_UINT2((ushort)mCount);
    }

    public string getDataForDebugging()
    {
        return "RPC_DATA_RecipeIngredient: mIdResult=" + mIdResult + " mIngredientType=" + mIngredientType + " mCount=" + mCount;
    }
}
