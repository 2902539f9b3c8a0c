/*
 * Parses a server-to-client status window. After base(stream) it reads a one-byte version status,
 * then the head text and the body text as two strings. This read order differs from the order in
 * which the fields are declared.
 */
using UnityEngine;

public class RPC_Statuswindow : RPCDirection_to_Client
{
    public string headManuel = string.Empty;
    public string bodyManuel = string.Empty;
    public VERSION_STATUS status;

    public RPC_Statuswindow() : base(FL_RPCTYPE.FL_RPCTYPE_STATUSWINDOW)
    {

    }

    public RPC_Statuswindow( byte[] stream ) : base(stream)
    {
        status = (VERSION_STATUS)builder.Read_UINT1();
        headManuel = builder.Read_STRING();
        bodyManuel = builder.Read_STRING();
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_Statuswindow:\n";
        strResult += "status=" + status + "\n";
        strResult += "headManuel=" + headManuel + "\n";
        strResult += "bodyManuel=" + bodyManuel + "\n";

        return strResult;
    }
}
