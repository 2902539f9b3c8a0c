/*
 * Opens the crafting page for the assigned recipe. Before switching state, it records the result's
 * ingredient type and colour on DeckSelectionPage. It then finds which crafting set of that colour
 * contains the recipe and stores the set and its index on CraftResourcePage.
 */
using UnityEngine;

public class CraftingRecipeButton : MonoBehaviour
{
    [HideInInspector]
    public Recipe recipe;

    public void OnInitNewRecipe()
    {
        DeckSelectionPage.activeCraftingType = recipe.mResult.mIngredientType;
        DeckSelectionPage.activeCraftingColor = RPC_LS_ClientDatabaseInit.instance.laborData.GetColorFromResourceID(recipe.mResult.mIdResult, recipe.mResult.mIngredientType);
        CraftingSetColor _resourceValues = RPC_LS_ClientDatabaseInit.instance.laborData.GetColorValuesWithID((int)DeckSelectionPage.activeCraftingColor, DeckSelectionPage.activeCraftingType);
        // Checks every set by recipe id without stopping early, so the last matching set wins. If
        // nothing matches, activeSet and activeSetID keep their earlier values.
        for (int i = 0; i < _resourceValues.craftingSets.Count; i++)
            for (int j = 0; j < _resourceValues.craftingSets[i].receipts.Count; j++)
                if (_resourceValues.craftingSets[i].receipts[j].mID == recipe.mID)
                {
                    CraftResourcePage.activeSet = _resourceValues.craftingSets[i];
                    CraftResourcePage.activeSetID = i;
                }
        // Creature results open CRAFTCREATURES and all others open CRAFTRESOURCES, with the recipe
        // stored either way.
        if (recipe.mResult.mIngredientType == CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE)
        {
            CraftingCreatures.activeRecipe = recipe;
            BaseManager<CRAFTINGMENUSTATE>.ChangeStateTo(CRAFTINGMENUSTATE.CRAFTCREATURES);
        }
        else
        {
            CraftingCreatures.activeRecipe = recipe;
            BaseManager<CRAFTINGMENUSTATE>.ChangeStateTo(CRAFTINGMENUSTATE.CRAFTRESOURCES);
        }
    }
}
