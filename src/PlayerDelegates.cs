/// <summary>
/// Two callback signatures: one passes an integer player value, the other passes a USERTYPE.
/// </summary>
public delegate void UpdatePlayerValue(int value);
public delegate void UserTypeChangeDelegate(USERTYPE userType);
