/*
 * Matchmaking connection component. Awake sets serverType to the matchmaking server, and every
 * Send call starts its own ConnectAndSendRPCs coroutine.
 */
using UnityEngine;

public class Base_TCP_Connection_MMS : Base_TCP_Connection
{
    //variables
    public RPC_Data_ServerConnection autoConnectTo = new RPC_Data_ServerConnection();

    //API-methods
    public Base_TCP_Connection_MMS()
        : base()
    {
    }

    protected new void Awake()
    {
        // serverType is assigned before base.Awake(), so the value is already in place when the
        // inherited setup runs.
        serverType = FL_SERVER.FL_SERVER_MACHTMAKING;
        base.Awake();
    }

    public void Send(FL_RPCBase rpcToSend, bool waitForResponse = false)
    {
        SendToMMS(rpcToSend, waitForResponse);
    }

    void SendToMMS(FL_RPCBase rpcToSend, bool waitForResponse)
    {
        StartCoroutine(ConnectAndSendRPCs(rpcToSend, waitForResponse));
    }
}
