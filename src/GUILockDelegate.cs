/// <summary>
/// Callback receiving a single bool, locked, and returning nothing.
/// </summary>
public delegate void GUILockDelegate(bool locked);
