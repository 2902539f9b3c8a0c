/// <summary>
/// Image sizes SMALL, MEDIUM and BIG; INVALID is zero, the default.
/// </summary>
public enum IMAGE_SIZE
{
	INVALID = 0,
	SMALL = 1,
	MEDIUM = 2,
	BIG = 3
}
