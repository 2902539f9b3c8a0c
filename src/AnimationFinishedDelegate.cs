/// <summary>
/// Callback receiving the AnimationManager animation value it is called with.
/// </summary>
public delegate void AnimationFinishedDelegate(AnimationManager.ANIMATIONS animation);
