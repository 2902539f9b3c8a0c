/*
 * Keeps a serialized list of recipe tiles for other code to fill or read.
 */
using System.Collections.Generic;
using UnityEngine;

public class CraftingRecipeHolder : MonoBehaviour
{
	public List<CraftingRecipe> receipts = new List<CraftingRecipe>();
}
