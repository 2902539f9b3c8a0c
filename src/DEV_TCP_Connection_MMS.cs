/*
 * Development matchmaking connection. Awake sets the static instance, and Start subscribes to
 * received-state RPCs, which are logged. Start then immediately sends one client-connect request
 * with waitForResponse set.
 */
using UnityEngine;
using System.Collections;

public class DEV_TCP_Connection_MMS : Base_TCP_Connection_MMS
{
    public static DEV_TCP_Connection_MMS instance;

    public DEV_TCP_Connection_MMS()
    {
    }

    private void Awake()
    {
        base.Awake();
        instance = this;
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
        base.Start();

        // The subscription happens in Start, not Awake. OnDestroy removes it either way, and
        // removing a handler that was never added leaves the event unchanged.
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += this.OnRpcReceived;

        RPC_MMS_Client_Connect rpc = new RPC_MMS_Client_Connect(12, DECK_TYPE.FIGHTLINGS, 17);
        instance.Send(rpc, true);
        yield return 0;
    }
}
