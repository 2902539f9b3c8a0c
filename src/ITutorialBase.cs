/// <summary>
/// Basic interface for every state-based tutorial part (most plain tutorials in the game come from this)
/// </summary>
public interface ITutorialBase
{
    /// <summary>
    /// Neither method takes arguments, so the current state lives in the implementer.
    /// </summary>
    void NextState();
    void Execute();
}
