/*
 * Login-server connection component. Awake marks the server type as login before the shared setup
 * runs, and SendToLS starts one ConnectAndSendRPCs coroutine per RPC.
 */
using UnityEngine;

public class Base_TCP_Connection_LS : Base_TCP_Connection
{
    //API-methods
    public Base_TCP_Connection_LS()
        : base()
    {
    }

    protected new void Awake()
    {
        serverType = FL_SERVER.FL_SERVER_LOGIN;
        base.Awake();
    }

    public void SendToLS(FL_RPCBase rpcToSend, bool waitForResponse)
    {
        StartCoroutine(ConnectAndSendRPCs(rpcToSend, waitForResponse));
    }
}
