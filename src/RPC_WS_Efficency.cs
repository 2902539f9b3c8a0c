/*
 * Holds the efficiency messages: the server's update carrying a new value, and the client's
 * request to use efficiency for a player. The update reads its value as two bytes into a uint, so
 * the value ranges from 0 to 65535. The request writes the header and a four-byte player id, then
 * fills the size.
 */
using UnityEngine;

public class RPC_WS_Efficency_Update : RPCDirection_to_Client
{
    public uint newEfficency;

    public RPC_WS_Efficency_Update() : base(FL_RPCTYPE.FL_RPCTYPE_WS_EFFICENCY_UPDATE)
    {
    }

    public RPC_WS_Efficency_Update(byte[] stream) : base(stream)
    {
        newEfficency = builder.Read_UINT2();
    }

    public override string getDataForDebugging()
    {
        // No newline follows the label, so the base debug text starts on the same line.
        string strResult = "RPC_WS_Efficency_Update:";
        strResult += base.getDataForDebugging();
        strResult += "newEfficency = " + newEfficency + "\n";

        return strResult;
    }
}

public class RPC_WS_Efficency_Use : RPCDirection_to_Server
{
    private uint player_id;

    public RPC_WS_Efficency_Use() : base(FL_RPCTYPE.FL_RPCTYPE_WS_EFFICENCY_USE, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        this.player_id = 0;
    }

    public RPC_WS_Efficency_Use( uint player_id ) : base(FL_RPCTYPE.FL_RPCTYPE_WS_EFFICENCY_USE, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        this.player_id = player_id;
    }

    public override byte[] getByteArray()
    {
        RPC_Builder b = new RPC_Builder();
        AddTo(b);

        b.Write_UINT4(player_id);

        b.FillSizePlaceholder();

        return b.GetStream();
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_WS_Efficency_Use:\n";
        strResult += "player_id=" + player_id + "\n";

        return strResult;
    }
}
