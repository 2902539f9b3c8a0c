/// <summary>
/// Parameterless void callback for game menu changes, without any arguments.
/// </summary>
public delegate void GenericGameMenuChangeDelegate();
