/// <summary>
/// Callback that receives one message string and returns nothing.
/// </summary>
public delegate void AnimationMessageDelegate(string message);
