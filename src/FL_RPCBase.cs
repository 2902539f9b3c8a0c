/*
 * Builds and parses the common RPC message header: a one-byte type, a four-byte size and a
 * four-byte Unix-seconds timestamp. The typed constructor stamps the current time and writes the
 * header into a new RPC_Builder, while the byte-array constructor reads it back. AddTo and
 * ReadFrom must keep the same field order.
 */
using System;
using System.Text;
using System.Security.Cryptography;

[Serializable]
public class FL_RPCBase
{
    public bool mWaitForResponse;

    protected RPC_Builder builder;
    
    public FL_RPCTYPE typ;

    public int RPC_SIZE;

    public uint Timestamp;

    public FL_RPCBase()
    {
        typ = FL_RPCTYPE.FL_RPC_TYPE_INVALIDE;
        RPC_SIZE = 0;
        Timestamp = 0;
    }

    public FL_RPCBase(byte[] stream)
    {
        builder = new RPC_Builder(stream, stream.Length, RPC_BUILDER_STATE.READ);
        ReadFrom(builder);
    }

    public FL_RPCBase(FL_RPCTYPE typ)
    {
        this.typ = typ;
        RPC_SIZE = 0;
        // Whole seconds since 1970-01-01 UTC, truncated to uint.
        Timestamp = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

        builder = new RPC_Builder();
        AddTo(builder);
    }

    protected void FL_RPCBaseInit(byte[] stream)
    {
        builder = new RPC_Builder(stream, stream.Length, RPC_BUILDER_STATE.READ);
        ReadFrom(builder);
    }

    public int getTimezoneOffset()
    {
        // Only whole hours are returned, so a +5:30 zone gives 5.
        return TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).Hours;
    }

	public string generateHashValueForPassword (string player_password)
	{
		// Wraps the password in a fixed prefix and suffix before hashing its UTF-16 bytes.
		player_password = "gdf_" + player_password + "f?34";
		SHA512Managed sha512 = new SHA512Managed ();
		var hashedData = sha512.ComputeHash (Encoding.Unicode.GetBytes (player_password));
		var asString = BitConverter.ToString (hashedData); 
		// BitConverter gives pairs like "0A-FF", so removing dashes leaves 128 uppercase hex
		// characters.
		string asString2 = asString.Replace ("-", string.Empty); // NO '-' !!
		return asString2;
	}

    public void AddTo(RPC_Builder b)
    {
        b.Write_UINT1((byte)typ);
        // Reserves four bytes, which ReadFrom reads back as RPC_SIZE.
        b.Write_SIZEPLACEHOLDER_4Byte();

        b.Write_UINT4(Timestamp);
    }

    public void ReadFrom(RPC_Builder b)
    {
        typ = (FL_RPCTYPE)b.Read_UINT1();
        RPC_SIZE = (int)b.Read_UINT4();
        Timestamp = b.Read_UINT4();
    }

    public virtual string getDataForDebugging()
    {
        string str = string.Empty;

        str += "typ=" + typ + "\n";
        str += "RPC_SIZE=" + RPC_SIZE + "\n";
        str += "Timestamp=" + Timestamp + "\n";

        return str;
    }

	public virtual byte[] getByteArray()
	{
		return null;
	}
}
