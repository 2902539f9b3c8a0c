/// <summary>
/// Basic interface for duel based tutorial restrictions
/// </summary>
public interface ITutorialDuelBase
{
    /// <summary>
    /// strength is a plain int; this interface enforces no range on it.
    /// </summary>
    void ScreenShakeActivation(int strength);
    void ChampionGetBothMaxDmg();
    void FadeoutDeadChampions();
}
