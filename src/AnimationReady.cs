/// <summary>
/// Parameterless callback returning nothing; any void method without arguments fits it.
/// </summary>
public delegate void AnimationReady();
