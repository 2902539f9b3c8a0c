using Xunit;

public class RpcWireTests
{
    [Fact]
    public void RpcWrittenShiftedAndReadBackThroughFabrikKeepsItsValues()
    {
        var sent = new RPC_VS_CurrentVersion_Get(ASSETBUNDLE_TYPE.ASSETBUNDLE_TYPE_ANDROID);
        byte[] plain = sent.getByteArray();
        byte[] wire = (byte[])plain.Clone();

        StreamCoder.Encrypt(ref wire, wire.Length, SC_CRYPT_TECH.SC_CRYP_CAESAR);
        // The Caesar shift adds 26 to every byte.
        Assert.Equal((byte)(plain[0] + 26), wire[0]);
        // Bytes 1 and 2 hold the length, low byte first, each shifted by 26.
        Assert.Equal(plain.Length, wire[1] - 26 + ((wire[2] - 26) << 8));

        StreamCoder.Decrypt(ref wire, wire.Length, SC_CRYPT_TECH.SC_CRYP_CAESAR);
        FL_RPCBase received = RPCFabrik.createFromStream(wire);

        Assert.IsType<RPC_VS_CurrentVersion_Get>(received);
        Assert.Equal(Fields(sent), Fields(received));
        Assert.Contains("appVersion=23\nassetbundle_type=ASSETBUNDLE_TYPE_ANDROID", Fields(received));
    }

    private static string Fields(FL_RPCBase rpc)
    {
        string all = rpc.getDataForDebugging();
        // Only the fields from appVersion on are compared.
        return all.Substring(all.IndexOf("appVersion="));
    }
}
