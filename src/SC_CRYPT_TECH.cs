/// <summary>
/// Crypt techniques, either none, which is the zero default, or Caesar.
/// </summary>
public enum SC_CRYPT_TECH
{
    SC_CRYP_NONE,
    SC_CRYP_CAESAR
}
