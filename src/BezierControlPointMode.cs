/// <summary>
/// Bezier control point modes Free, Aligned and Mirrored; Free is zero, the default.
/// </summary>
public enum BezierControlPointMode
{
	Free = 0,
	Aligned = 1,
	Mirrored = 2
}
