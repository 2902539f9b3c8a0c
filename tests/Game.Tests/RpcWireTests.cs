/*
 * Writes RPCs into byte arrays, reads them back through RPCFabrik.createFromStream and compares
 * the values, once after a Caesar round trip through StreamCoder.
 */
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
        // The Caesar shift adds 26 to the bytes checked here; bytes 1 and 2 hold the message
        // length, low byte first.
        Assert.Equal((byte)(plain[0] + 26), wire[0]);
        Assert.Equal(plain.Length, wire[1] - 26 + ((wire[2] - 26) << 8));

        StreamCoder.Decrypt(ref wire, wire.Length, SC_CRYPT_TECH.SC_CRYP_CAESAR);
        // Decrypting first restores the plain bytes that the parser reads.
        FL_RPCBase received = RPCFabrik.createFromStream(wire);

        Assert.IsType<RPC_VS_CurrentVersion_Get>(received);
        Assert.Equal(Fields(sent), Fields(received));
        Assert.Contains("appVersion=23\nassetbundle_type=ASSETBUNDLE_TYPE_ANDROID", Fields(received));
    }

    [Fact]
    public void ADuelInputResponseAndABoolReadBackAsTheyWereWritten()
    {
        var sent = new RPC_DS_Action_InputResponse { mTurn = 3, IDPerformer = 1001, responseType = CLIENT_RESPONSE_TYPE.SELECT };
        sent.targets.Add(7);
        var received = Assert.IsType<RPC_DS_Action_InputResponse>(RPCFabrik.createFromStream(sent.getByteArray()));
        // action is not set on sent; the type itself reads back as INPUTRESPONSE.
        Assert.Equal((3, 1001u, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTRESPONSE, CLIENT_RESPONSE_TYPE.SELECT, 7),
            (received.mTurn, received.IDPerformer, received.action, received.responseType, received.targets[0]));

        var b = new RPC_Builder();
        b.Write_BOOL(true);
        // 513 has two different bytes, so a swapped byte order would read back another number.
        b.Write_UINT2(513);
        var r = new RPC_Builder(b.GetStream(), b.GetStream().Length, RPC_BUILDER_STATE.READ);
        Assert.Equal((true, 513), (r.Read_BOOL(), (int)r.Read_UINT2()));
    }

    private static string Fields(FL_RPCBase rpc)
    {
        string all = rpc.getDataForDebugging();
        // Compares only the text from appVersion= on.
        return all.Substring(all.IndexOf("appVersion="));
    }
}
