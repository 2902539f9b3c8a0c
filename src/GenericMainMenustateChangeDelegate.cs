/// <summary>
/// Parameterless void callback for main menu state changes, without any arguments.
/// </summary>
public delegate void GenericMainMenustateChangeDelegate();
