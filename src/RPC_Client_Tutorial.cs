/*
 * Builds the client-to-server message that reports a player's tutorial progress. The constructors
 * fill the player id, tutorial and state, and getByteArray writes the base header, then those
 * three fields, then fills the size. Both constructors give the same message type and CLIENT
 * creation kind. The no-argument constructor leaves every field at 0 or INVALIDE.
 */
using UnityEngine;

public class RPC_Client_Tutorial : RPCDirection_to_Server
{
    public uint idPlayer;
    public RPC_CLIENT_TUTORIAL_TYPE tutorial;
    public RPC_CLIENT_TUTORIAL_STATE state;

    public RPC_Client_Tutorial() : base (FL_RPCTYPE.FL_RPCTYPE_CLIENT_TUTORIAL, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        idPlayer = 0;
        tutorial = RPC_CLIENT_TUTORIAL_TYPE.INVALIDE;
        state = RPC_CLIENT_TUTORIAL_STATE.INVALIDE;
    }

    public RPC_Client_Tutorial(uint idPlayer, RPC_CLIENT_TUTORIAL_TYPE tutorial, RPC_CLIENT_TUTORIAL_STATE state) : base(FL_RPCTYPE.FL_RPCTYPE_CLIENT_TUTORIAL, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        this.idPlayer = idPlayer;
        this.tutorial = tutorial;
        this.state = state;
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_Client_Tutorial:\n";
        strResult += "idPlayer=" + idPlayer + "\n";
        strResult += "tutorial=" + tutorial + "\n";
        strResult += "state=" + state + "\n";
        return strResult;
    }

    public override byte[] getByteArray()
    {
        RPC_Builder b = new RPC_Builder();
        base.AddTo(b);

        b.Write_UINT4(idPlayer);
        // Both enums go out as one byte each, so only values 0–255 survive. The payload after the
        // header is 4 + 1 + 1 = 6 bytes.
        b.Write_UINT1((byte)tutorial);
        b.Write_UINT1((byte)state);
        b.FillSizePlaceholder();

        return b.GetStream();
    }
}
