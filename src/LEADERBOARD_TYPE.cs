/// <summary>
/// Lists leaderboard kinds, with only combat between the invalid and count markers.
/// </summary>
internal enum LEADERBOARD_TYPE
{
    LEADERBOARD_TYPE_INVALIDE,
    LEADERBOARD_TYPE_COMBAT,
    LEADERBOARD_TYPE_COUNT
}
