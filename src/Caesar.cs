/// <summary>
/// Shifts each of the first streamLenght bytes up by a shared static offset to encrypt, and down by
/// it to decrypt, wrapping modulo 256. With the default of 26, byte 250 encrypts to 20 and decrypts
/// back to 250. InitCaesar keeps only the low byte of its offset, so 300 becomes 44.
/// </summary>
public static class Caesar
{
    //variables
    private static byte b_caesarVariable = 26;

    //API-methods
    public static void InitCaesar(int offset)
    {
		b_caesarVariable = (byte) offset;
    }

    public static void Encrypt(ref byte[] stream, int streamLenght)
    {
        for (int i = 0; i < streamLenght; i++)
        {
            stream[i] += b_caesarVariable;
        }
    }

    public static void Decrypt(ref byte[] stream, int streamLenght)
    {
        for (int i = 0; i < streamLenght; i++)
        {
            stream[i] -= b_caesarVariable;
        }
    }
}
