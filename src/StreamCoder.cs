/*
 * Encrypts or decrypts a byte buffer in place with the method chosen by crypt_tech, using the
 * caller's array through ref. SC_CRYP_NONE, and any value not listed, leave the buffer unchanged.
 * Print has an empty body.
 */
using UnityEngine;

public static class StreamCoder
{
    public static void Encrypt(ref byte[] stream, int streamLength, SC_CRYPT_TECH crypt_tech)
    {
        switch (crypt_tech)
        {
            case SC_CRYPT_TECH.SC_CRYP_CAESAR: Caesar.Encrypt(ref stream, streamLength); break;
            case SC_CRYPT_TECH.SC_CRYP_NONE: break;
        }
    }

    public static void Decrypt(ref byte[] stream, int streamLength, SC_CRYPT_TECH crypt_tech)
    {
        switch (crypt_tech)
        {
            case SC_CRYPT_TECH.SC_CRYP_CAESAR: Caesar.Decrypt(ref stream, streamLength); break;
            case SC_CRYPT_TECH.SC_CRYP_NONE: break;
        }
    }

    public static void Print(byte[] stream, int streamLength)
    {
    }
}
