/// <summary>
/// Ordering mode for ability targets, SEQUENZ or PARALLEL; zero is INVALIDE.
/// </summary>
public enum ABILITY_TARGET_ORDER
{
	INVALIDE = 0,
	SEQUENZ = 1,
	PARALLEL = 2,
	COUNT = 3
}
