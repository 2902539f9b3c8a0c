/*
 * Profile-server connection component. Awake sets serverType to the profile server, and Start and
 * OnDestroy pass straight to the base versions. SendToPS starts one ConnectAndSendRPCs coroutine
 * per RPC.
 */
using UnityEngine;

public class Base_TCP_Connection_PS : Base_TCP_Connection
{
    //API-methods
    public Base_TCP_Connection_PS()
        : base()
    {
    }

    protected new void Awake()
    {
        serverType = FL_SERVER.FL_SERVER_PROFILE;
        base.Awake();
    }

    protected new void Start()
    {
        base.Start();
    }

    protected new void OnDestroy()
    {
        base.OnDestroy();
    }

    public void SendToPS(FL_RPCBase rpcToSend, bool waitForResponse)
    {
        StartCoroutine(ConnectAndSendRPCs(rpcToSend, waitForResponse));
    }
}
