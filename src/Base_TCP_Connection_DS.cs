/*
 * Duel-server connection component. Awake fixes serverType to the duel server, and each send is
 * handed to the shared ConnectAndSendRPCs coroutine unless DuelManager reports a disconnect.
 */
using UnityEngine;

public class Base_TCP_Connection_DS : Base_TCP_Connection
{
    //variables
    public RPC_Data_ServerConnection autoConnectTo = new RPC_Data_ServerConnection();

    //API-methods
    public Base_TCP_Connection_DS()
        : base()
    {
    }

    protected new void Awake()
    {
        // serverType is assigned first, so it already holds the duel value when the shared
        // Base_TCP_Connection.Awake runs.
        serverType = FL_SERVER.FL_SERVER_DUELL;
        base.Awake();
    }

    public void Send(FL_RPCBase rpcToSend, bool waitForResponse = false)
    {
		SendToDS(rpcToSend, waitForResponse);
    }

    void SendToDS(FL_RPCBase rpcToSend, bool waitForResponse)
    {
        // After DuelManager.gotDisconnect is set, each RPC passed to Send is discarded: no
        // coroutine is started and nothing is queued.
        if (DuelManager.gotDisconnect)
            return;
        else
            StartCoroutine(ConnectAndSendRPCs(rpcToSend, waitForResponse));
    }
}
