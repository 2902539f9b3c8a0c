/// <summary>
/// Creature fusion status: three NOT_FUSABLE reasons, FUSABLE or MAXED; zero is INVALIDE.
/// </summary>
public enum CREATURE_FUSION_STATUS
{
	INVALIDE = 0,
	NOT_FUSABLE_OBTAIN = 1,
	NOT_FUSABLE_DUPLICATES = 2,
	NOT_FUSABLE_SC = 3,
	FUSABLE = 4,
	MAXED = 5,
	COUNT = 6
}
