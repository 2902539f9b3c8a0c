/// <summary>
/// Set colours take 1 to 7, SET_COLOR_BROWN aliases INVALIDE at 0, and COUNT aliases
/// SET_COLOR_COUNT at 8.
/// </summary>
public enum SET_COLOR
{
    SET_COLOR_INVALIDE,
    SET_COLOR_RED,
    SET_COLOR_GREEN,
    SET_COLOR_BLUE,
    SET_COLOR_YELLOW,
    SET_COLOR_ORANGE,
    SET_COLOR_PURPLE,
    SET_COLOR_RAINBOW,
    SET_COLOR_COUNT,
    SET_COLOR_BROWN = SET_COLOR_INVALIDE,
    COUNT = SET_COLOR_COUNT
}
