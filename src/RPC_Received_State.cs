/*
 * Parses the server's reply about how an earlier message was handled. After base(stream), it reads
 * a one-byte receive state, a one-byte type naming the message it answers, a four-byte extra value
 * and a string, in that order. The no-argument constructor marks both enums INVALIDE and clears
 * the value and the text.
 */
using UnityEngine;

public class RPC_Received_State : RPCDirection_to_Client
{
    public RPC_RECEIVE_STATE receive_state;  
    public FL_RPCTYPE received_rpc;       
    public uint additional_value;
    public string description;

    public RPC_Received_State( byte[] stream ) : base(stream)
    {
        receive_state = (RPC_RECEIVE_STATE)builder.Read_UINT1();
        // Because the type travels in one byte, only FL_RPCTYPE values up to 255 can be named
        // here.
        received_rpc = (FL_RPCTYPE)builder.Read_UINT1();
        additional_value = builder.Read_UINT4();
        description = builder.Read_STRING();
    }

    public RPC_Received_State() : base(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE)
    {
        receive_state = RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_INVALIDE;
        received_rpc = FL_RPCTYPE.FL_RPC_TYPE_INVALIDE;
        additional_value = 0;
        description = string.Empty;
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_Received_State:\n";
        strResult += base.getDataForDebugging() + "\n";
        strResult += "receive_state=" + receive_state + "\n";
        strResult += "received_rpc=" + received_rpc + "\n";
        strResult += "additional_value=" + additional_value + "\n";
        strResult += "description=" + description + "\n";

        return strResult;
    }
}
