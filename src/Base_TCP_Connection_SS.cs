/*
 * Sets the server type to shop before base setup runs, and sends each RPC through the base
 * connect-and-send coroutine.
 */
using UnityEngine;

public class Base_TCP_Connection_SS : Base_TCP_Connection
{
    protected void Awake()
    {
        serverType = FL_SERVER.FL_SERVER_SHOP;
        base.Awake();
    }

    private void OnDestroy()
    {
        base.OnDestroy();
    }

    public void SendRpc(FL_RPCBase rpcToSend, bool waitForResponse = false)
    {
        StartCoroutine(ConnectAndSendRPCs(rpcToSend, waitForResponse));
    }

}
