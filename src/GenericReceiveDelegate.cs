/// <summary>
/// Callback receiving a single int value and returning nothing.
/// </summary>
public delegate void GenericReceiveDelegate(int value);
