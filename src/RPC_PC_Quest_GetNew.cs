/*
 * Builds the client-to-server request for a new quest in a given slot. getByteArray writes the
 * base header, a four-byte player id and a two-byte slot id, then fills the size, giving 6 payload
 * bytes.
 */
using UnityEngine;

[System.Serializable]
public class RPC_PC_Quest_GetNew : RPCDirection_to_Server
{
    private uint playerId;
    private ushort slotID;

    public RPC_PC_Quest_GetNew() : base(FL_RPCTYPE.FL_RPCTYPE_PS_QUEST_GETNEW, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        playerId = 0;
        slotID = 0;
    }

    public RPC_PC_Quest_GetNew(uint IDPlayer, ushort IDSlot) : base(FL_RPCTYPE.FL_RPCTYPE_PS_QUEST_GETNEW, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
    {
        playerId = IDPlayer;
        slotID = IDSlot;
    }

    public override byte[] getByteArray()
    {
        RPC_Builder b = new RPC_Builder();
        AddTo(b);

        b.Write_UINT4(playerId);
        b.Write_UINT2(slotID);

        b.FillSizePlaceholder();

        return b.GetStream();
    }
}
