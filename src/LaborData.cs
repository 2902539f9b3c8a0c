/*
 * Crafting data for the labor feature is decoded from an RPC_Builder stream and then searched by
 * several lookups. The constructor reads a 2-byte count of resources, a 2-byte count of creatures
 * and a 1-byte count of creature color groups, each followed by its entries. Every lookup walks
 * the same three-level nesting of creature color groups, their crafting sets and each set's
 * recipes in list order, so the first match wins unless noted. Lookups that take an ingredient
 * type handle only the creature type and throw NotImplementedException for any other. Set
 * completion is judged by a progress percentage from RPC_LS_ClientDatabaseInit.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class LaborData
{
    /// <summary>
    /// These counts mirror the lengths read from the stream and are hidden from the Unity
    /// inspector, which still shows the lists.
    /// </summary>
    [HideInInspector]
    public int countResources;  
    [HideInInspector]
    public int countSetColorsResource;
    [HideInInspector]
    public int countCreatures;
    [HideInInspector]
    public int countSetColorsCreatures;

    public List<CraftingResource> resources = new List<CraftingResource>();
    public List<CraftingSetColor> craftingSetsResources = new List<CraftingSetColor>();

    public List<CraftingCreature> creatures = new List<CraftingCreature>();
    public List<CraftingSetColor> craftingSetsCreatures = new List<CraftingSetColor>();

    public LaborData()
    {
    }

    public LaborData(RPC_Builder b)
    {
        countResources = b.Read_UINT2();

        for (int x = 0; x < countResources; x++)
        {
            CraftingResource res = new CraftingResource(b);
            resources.Add(res);
        }

        countCreatures = b.Read_UINT2();

        for (int x = 0; x < countCreatures; x++)
        {
            CraftingCreature res = new CraftingCreature(b);
            creatures.Add(res);
        }

        // Only creature color groups are read here, with a one-byte count.
        countSetColorsCreatures = b.Read_UINT1();

        for (int x = 0; x < countSetColorsCreatures; x++)
        {
            CraftingSetColor res = new CraftingSetColor(b);
            craftingSetsCreatures.Add(res);
        }
    }

    //#Labor: Gets the color to a creature the player needs to craft
    //Get the color for a creature: CRAFTING_INGREDIENT_TYPE_CREATURE, Recipe.mID
    public SET_COLOR GetColorFromResourceID(int ID, CRAFTING_INGREDIENT_TYPE ingredientType)
    {
        // The search key is a recipe's mID, not its result id; the first recipe found decides the
        // color group.
        switch (ingredientType)
        {
            case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE:
                //Creature colors
                for (int x = 0; x < craftingSetsCreatures.Count; x++)
                {
                    for (int y = 0; y < craftingSetsCreatures[x].craftingSets.Count; y++)
                    {
                        for (int z = 0; z < craftingSetsCreatures[x].craftingSets[y].receipts.Count; z++)
                        {
                            if (craftingSetsCreatures[x].craftingSets[y].receipts[z].mID == ID)
                            {
                                return (SET_COLOR)craftingSetsCreatures[x].craftingColorID;
                            }
                        }
                    }
                }
                break;
            default:
                throw new NotImplementedException("GetColorFromResourceID(" + ID + "," + ingredientType + ")\nUnknown CRAFTING_INGREDIENT_TYPE");
        }

        // Reached when no recipe matches. Only the creature branch gets here, since other types
        // have already thrown.
        return SET_COLOR.SET_COLOR_INVALIDE;
    }

    //#Labor: Gets the recipe whose result matches the given id
    //Get the recipe for a result of a creature: CRAFTING_INGREDIENT_TYPE_CREATURE, Recipe::mResult.mIdResult
    public Recipe GetRecipeFromResultID(int ID, CRAFTING_INGREDIENT_TYPE ingredientType = CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE)
    {
        switch (ingredientType)
        {
            case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE:
                //Creatures
                for (int x = 0; x < craftingSetsCreatures.Count; x++)
                {
                    for (int y = 0; y < craftingSetsCreatures[x].craftingSets.Count; y++)
                    {
                        for (int z = 0; z < craftingSetsCreatures[x].craftingSets[y].receipts.Count; z++)
                        {
                            // Matches on the recipe's result id, so with the default argument a
                            // creature id finds the recipe that produces it, or returns null.
                            if (craftingSetsCreatures[x].craftingSets[y].receipts[z].mResult.mIdResult == ID)
                            {
                                return craftingSetsCreatures[x].craftingSets[y].receipts[z];
                            }
                        }
                    }
                }
                break;
            default:
                throw new NotImplementedException("GetRecipeFromResultID(" + ID + "," + ingredientType + ")\nUnknown CRAFTING_INGREDIENT_TYPE");
        }

        return null;
    }

    //#Labor: Gets the CraftingSetColor for a creature
    public CraftingSetColor GetColorValuesWithID(int ID, CRAFTING_INGREDIENT_TYPE ingredientType = CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE)
    {
        switch (ingredientType)
        {
            case CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE:
                for (int y = 0; y < craftingSetsCreatures.Count; y++)
                {
                    // Compares against the group's own color id, not a set or recipe id. If
                    // nothing matches, a message is logged and null is returned.
                    if (ID == craftingSetsCreatures[y].craftingColorID)
                    {
                        return craftingSetsCreatures[y];
                    }
                }
                break;
            default:
                throw new NotImplementedException("GetColorValuesWithID(" + ID + "," + ingredientType + ")\nUnknown CRAFTING_INGREDIENT_TYPE");
        }
        Utility.Debug("Color with ID: " + ID + " not found.");
        return null;
    }

    //#Labor: Return all CraftingSet that have been crafted by the user
    //A set counts as complete when its progress is 100 percent
    public List<CraftingSet> GetAllCompleteCreatureSets()
    {
        List<CraftingSet> completedSets = new List<CraftingSet>();
        for (int y = 0; y < craftingSetsCreatures.Count; y++)
        {
            for (int set = 0; set < craftingSetsCreatures[y].craftingSets.Count; set++)
            {
                // Progress comes from the client database singleton, per set id. Only exactly 100
                // counts, so 99 or any other value leaves the set out.
                var currentProgress = RPC_LS_ClientDatabaseInit.instance.getPercentForSetId(craftingSetsCreatures[y].craftingSets[set].setID);
                if (currentProgress == 100)
                {
                    completedSets.Add(craftingSetsCreatures[y].craftingSets[set]);
                }
            }
        }
        return completedSets;
    }

    public int GetColorIdBySetId(int setId)
    {
        int colorId = 0;
        // There is no early return, so if several groups hold the set id the last one wins; 0 is
        // returned when none does.
        for (int y = 0; y < craftingSetsCreatures.Count; y++)
        {
            for (int set = 0; set < craftingSetsCreatures[y].craftingSets.Count; set++)
            {
                if (craftingSetsCreatures[y].craftingSets[set].setID == setId)
                {
                    colorId = craftingSetsCreatures[y].craftingColorID;
                }
            }
        }
        return colorId;
    }

    public CraftingSet GetSetBy(int setId)
    {
        for (int y = 0; y < craftingSetsCreatures.Count; y++)
        {
            for (int set = 0; set < craftingSetsCreatures[y].craftingSets.Count; set++)
            {
                CraftingSet mySet = craftingSetsCreatures[y].craftingSets[set];
  
                if (mySet.setID == setId)
                {
                    return mySet;
                }
            }
        }
        // Unlike the other lookups, a missing set throws instead of returning null.
        throw new NullReferenceException("LaborData::GetSetBy(" + setId + ") not found!");
    }

    public CraftingSet GetSetBy(CraftingCreature c)
    {
        for (int y = 0; y < craftingSetsCreatures.Count; y++)
        {
            for (int set = 0; set < craftingSetsCreatures[y].craftingSets.Count; set++)
            {
                CraftingSet mySet = craftingSetsCreatures[y].craftingSets[set];

                foreach(var r in mySet.receipts)
                {
                    // A set matches when any of its recipes produces a creature with this
                    // creature's id; other result types are skipped.
                    if (r.mResult.mIngredientType == CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE && r.mResult.mIdResult == c.id)
                    {
                        return mySet;
                    }
                }
            }
        }
        throw new NullReferenceException("LaborData::GetSetBy(" + c.getDataForDebugging() + ") not found!");
    }

    public string DEBUG_specificRecipteID(int reciptId)
    {
        string ret = string.Empty;
        return ret;
    }
}
