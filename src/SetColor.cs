/// <summary>
/// Colours with Invalid at -1, so Red starts at 0, unlike in SET_COLOR.
/// </summary>
public enum SetColor
{
    Invalid = -1,
    Red = 0,
    Green,
    Blue,
    Yellow,
    Orange,
    Purple
}
