/*
 * Crafting recipes are decoded from an RPC_Builder stream, and Recipe can also be written back
 * with AddTo in the same field order. Recipe holds a ranking, one result ingredient and a list of
 * ingredient entries, each parsed by RPC_DATA_RecipeIngredient from the same stream.
 * GetIngredientForSlot gives slot-based access that falls back to an empty ingredient.
 * RecipeResource and ReciptCard are flat id records with ingredient slots 0 to 3.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class RecipeResource
{
    public int id;
    public int idResourceResult;
    public int idIngredient0;
    public int idIngredient1;
    public int idIngredient2;
    public int idIngredient3;
    public int ranking;

    public RecipeResource()
    {
        id = 0;
        idResourceResult = 0;
        idIngredient0 = 0;
        idIngredient1 = 0;
        idIngredient2 = 0;
        idIngredient3 = 0;
        ranking = 0;
    }

    public RecipeResource(RPC_Builder b)
    {
        // Six 2-byte ids and a 1-byte ranking, 13 bytes in total.
        id = b.Read_UINT2();
        idResourceResult = b.Read_UINT2();
        idIngredient0 = b.Read_UINT2();
        idIngredient1 = b.Read_UINT2();
        idIngredient2 = b.Read_UINT2();
        idIngredient3 = b.Read_UINT2();
        ranking = b.Read_UINT1();
    }
}

[Serializable]
public class Recipe
{
    public int mID;
    public int mRanking;
    public RPC_DATA_RecipeIngredient mResult;

    //Faster crafting on first crafting:
    public int mFirstTimeCount;

    //A recipe/magic potion has a maximum of 4 items as ingredients, no more.
    public List<RPC_DATA_RecipeIngredient> mIngredients = new List<RPC_DATA_RecipeIngredient>(); //Max 4 Items, no more!

    public Recipe()
    {
    }

    public Recipe(RPC_Builder b)
    {
        mID = b.Read_UINT2();
        mRanking = b.Read_UINT1();
        mResult = new RPC_DATA_RecipeIngredient(b);
        // The ingredient count is a single byte, and the loop reads as many entries as that byte
        // says.
        var count = b.Read_UINT1();
        for (int i = 0; i < count; i++)
        {
            mIngredients.Add(new RPC_DATA_RecipeIngredient(b));
        }
        mFirstTimeCount = b.Read_UINT2();
    }

    public void AddTo(RPC_Builder b)
    {
        // Mirrors the constructor's order exactly, so a buffer written here can be read back by
        // Recipe(RPC_Builder).
        b.Write_UINT2((ushort)mID);
        b.Write_UINT1((byte)mRanking);
        mResult.AddTo(b);

        //Note: Max 4 Items, no more!
        b.Write_UINT1((byte)mIngredients.Count); //max 4 items in recipe, no more
        for (int i = 0; i < mIngredients.Count; i++)
        {
            mIngredients[i].AddTo(b);
        }
        b.Write_UINT2((ushort)mFirstTimeCount);
    }

    public string getDataForDebugging()
    {
        string retVal = string.Empty;
        retVal += "mID=" + mID + "\n";
        retVal += "mRanking=" + mRanking + "\n";
        retVal += "mResult=" + mResult.getDataForDebugging() + "\n";
        for (int i = 0; i < mIngredients.Count; i++)
        {
            retVal += "mIngredients[" + i + "]=" + mIngredients[i].getDataForDebugging() + "\n";
        }
        retVal += "mFirstTimeCount=" + mFirstTimeCount + "\n";

        return retVal;
    }

    public RPC_DATA_RecipeIngredient GetIngredientForSlot(int idSlot)
    {
        try
        {
            // An index below zero, or at or above the ingredient count, throws from the list
            // indexer and is handled below. For example, slot 3 on a two-ingredient recipe yields
            // a fresh default ingredient after a warning.
            return mIngredients[idSlot];
        }
        catch (ArgumentOutOfRangeException e)
        {
            Debug.LogWarning(e + "\nReturn empty RPC_DATA_RecipeIngredient");
            return new RPC_DATA_RecipeIngredient();
        }
    }
}

[Serializable]
public class ReciptCard
{
    public int id;
    public int idCardResult;
    public int idIngredient0;
    public int idIngredient1;
    public int idIngredient2;
    public int idIngredient3;

    public ReciptCard()
    {
        id = 0;
        idCardResult = 0;
        idIngredient0 = 0;
        idIngredient1 = 0;
        idIngredient2 = 0;
        idIngredient3 = 0;
    }
}
