/*
 * Development duel connection. On Awake it sets the static instance, passes the inherited
 * autoConnectTo data to setConnectionData, and subscribes to received-state RPCs. Each one is
 * logged until the component is destroyed.
 */
using UnityEngine;
using System.Collections;

public class DEV_TCP_Connection_DS : Base_TCP_Connection_DS
{
    public static DEV_TCP_Connection_DS instance;

    public DEV_TCP_Connection_DS()
    {
    }

    private void Awake()
    {
        base.Awake();
        instance = this;
        Debug.Log("Base_TCP_Connection_DS: setConnectionData to directConnectTo");
        // Runs after base.Awake(), so the connection data is applied once serverType and the
        // shared setup are in place.
        setConnectionData(autoConnectTo);

        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += this.OnRpcReceived;
    }

    private void OnDestroy()
    {
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= this.OnRpcReceived;
        base.OnDestroy();
    }

    public void OnRpcReceived(RPC_Received_State rpc)
    {
        Debug.Log(rpc.getDataForDebugging());
    }

    private IEnumerator Start()
    {
        yield return 0;
    }
}
