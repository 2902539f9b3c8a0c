/*
 * Development wrapper for the CS connection. Awake publishes the component through the static
 * instance and subscribes to received-state RPCs from NetworkResponseManager, and each one is
 * logged. Start does nothing.
 */
using UnityEngine;
using System.Collections;

public class DEV_TCP_Connection_CS : Base_TCP_Connection_CS 
{
    public static DEV_TCP_Connection_CS instance;

    public DEV_TCP_Connection_CS()
    {
    }

    private void Awake()
    {
        // This Awake hides the base one, so the base setup runs only through this explicit call.
        base.Awake();
        instance = this;
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += this.OnRpcReceived;
    }

    private void OnDestroy()
    {
        // Removing the handler added in Awake keeps a destroyed component from staying subscribed
        // to the event.
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= this.OnRpcReceived;
        base.OnDestroy();
    }

    private void OnRpcReceived(RPC_Received_State rpc)
    {
        Debug.Log(rpc.getDataForDebugging());
    }

    private IEnumerator Start()
    {
        yield break;
    }
}
