/// <summary>
/// Holds an ingredient's id, type and requested count, plus its client-database count, read once at
/// construction, with a -1 result stored as 0.
/// </summary>
public class IngredientValues
{
	public int id;
	public CRAFTING_INGREDIENT_TYPE ingredientType;
	public int count;
	public int clientDatabaseCount;

	public IngredientValues(int id, CRAFTING_INGREDIENT_TYPE ingredientType, int count = 1)
	{
		this.count = count;
		var resCount = RPC_LS_ClientDatabaseInit.instance.getResourceCountFromID(id, ingredientType);
		resCount = resCount == -1 ? 0 : resCount;
		clientDatabaseCount = resCount;
		this.id = id;
		this.ingredientType = ingredientType;
	}
}
