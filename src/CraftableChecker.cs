/*
 * Merges a recipe's ingredients, scaled by a craft count, into one entry per id and type. It then
 * compares each required count with the held amount stored in that entry's clientDatabaseCount, to
 * report availability, how many crafts fit and whether the recipe can be crafted.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CraftableChecker
{
	int _firstTimeCosts;
	List<IngredientValues> recipeValues = new List<IngredientValues>();
	public CraftableChecker(Recipe r, int count = 1)
	{
		foreach(RPC_DATA_RecipeIngredient ing in r.mIngredients)
		{
			// Each amount is multiplied by count, so 2 of an ingredient crafted 3 times needs 6.
			AddIngredientValueToList(ing.mIdResult,ing.mIngredientType,ing.mCount * count);
		}
		_firstTimeCosts = r.mFirstTimeCount;
	}

	/// <summary>
	/// A repeated id and type pair adds to the existing entry instead of adding a second one.
	/// </summary>
	void AddIngredientValueToList(int id, CRAFTING_INGREDIENT_TYPE ingredientType, int count = 1)
	{
		foreach(IngredientValues iv in recipeValues)
		{
			if (iv.id == id && iv.ingredientType == ingredientType)
			{
				iv.count += count;
				return;
			}
		}
		recipeValues.Add(new IngredientValues(id, ingredientType, count));
	}

	public int GetCountFromValues(int id, CRAFTING_INGREDIENT_TYPE ingredientType)
	{
		foreach(IngredientValues iv in recipeValues)
		{
			if (iv.id == id && iv.ingredientType == ingredientType)
			{
				return iv.count;
			}
		}
		return 0;
	}

	public bool IsIngredientAvailable(int id, CRAFTING_INGREDIENT_TYPE ingredientType, bool removeIngredientAfterCheck = false)
	{
		foreach(IngredientValues iv in recipeValues)
		{
			if (iv.id == id && iv.ingredientType == ingredientType)
			{
				// The held amount is only decremented when the caller asks for it and at least one
				// is left.
				if (iv.clientDatabaseCount > 0 && removeIngredientAfterCheck)
				{ 
					iv.clientDatabaseCount --;
					return true;
				}
				return iv.clientDatabaseCount > 0 ? true : false;
			}
		}
		return false;
	}

	/// <summary>
	/// For each entry with id above 0, this counts how many multiples of the required amount fit:
	/// needing 2 with 7 held gives 3. The per-entry counts are added together.
	/// </summary>
	public int HowMuchIsCraftable()
	{
		int result = 0;
		int tmp = 0;
		foreach(IngredientValues iv in recipeValues)
		{
			tmp = iv.count;
			if (iv.id > 0)
			{
				while (tmp <= iv.clientDatabaseCount)
				{
					result ++;
					tmp += iv.count;
				}
			}
		}
		return result;
	}

	//Hier wird wirklich abgefragt, ob das Receipt craftbar ist!!!
	public bool IsRecipeCraftable(int count, bool firstTime = false)
	{
		// In first-time mode, every entry with id above 0 must also cover the first-time cost
		// times count.
		if (firstTime)
		{
			foreach(IngredientValues iv in recipeValues)
			{
				if (_firstTimeCosts * count > iv.clientDatabaseCount && iv.id > 0)
				{
					return false;
				}
			}		
		}
		// Any entry with id above 0 that holds less than it needs makes the recipe uncraftable.
		foreach(IngredientValues iv in recipeValues)
		{
			if (iv.count > iv.clientDatabaseCount && iv.id > 0)
			{
				return false;
			}
		}
		// The result is true only if at least one entry has an id above 0.
		foreach(IngredientValues iv in recipeValues)
		{
			if (iv.id > 0)
			{
				return true;
			}
		}
		return false;
	}
	public List<int> GetIDsOfLastCreatures(int count = 1)
	{
		List<int> ids = new List<int>();

		foreach (IngredientValues iv in recipeValues)
		{
			// Collects creature entries with id above 1 whose held amount exactly equals the
			// amount needed.
			if (iv.id > 1 && iv.clientDatabaseCount == iv.count && iv.ingredientType == CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE)
			{
				ids.Add(iv.id);
			}
		}

		return ids;
	}
}
