/// <summary>
/// Parameterless void callback for game state changes; takes any argument-free void method.
/// </summary>
public delegate void GenerericGamestateChangeDelegate();
