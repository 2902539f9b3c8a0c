/// <summary>
/// Board layout, square grid (QUADRADIC, zero, so the default) or hexagonal.
/// </summary>
public enum BOARDVISUALIZATION
{
	QUADRADIC = 0,
	HEXAGONAL = 1
}
