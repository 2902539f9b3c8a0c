/*
 * A development connection to the shop server that exposes itself through a static instance, logs
 * the debug data of three incoming RPC types, and on start sends a single get request that waits
 * for a response.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DEV_TCP_Connection_SS : Base_TCP_Connection_SS
{
    public static DEV_TCP_Connection_SS instance;

    private void Awake()
    {
        base.Awake();
        instance = this;
        // Each RPC type is matched to its own OnRpcReceived overload by the generic event's
        // parameter type.
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>( FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_RESPOND ).GenericRPCEvent += OnRpcReceived;

        NetworkResponseManager.GetRPCEvent<RPC_SS_Init>( FL_RPCTYPE.FL_RPCTYPE_SS_INIT ).GenericRPCEvent += OnRpcReceived;
        NetworkResponseManager.GetRPCEvent<RPC_SS_Buyed>( FL_RPCTYPE.FL_RPCTYPE_SS_BUYED ).GenericRPCEvent += OnRpcReceived;
    }

    private void OnDestroy()
    {
        base.OnDestroy();
        // Handlers are detached with the same overloads so the response manager no longer calls
        // into this destroyed object.
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>( FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_RESPOND ).GenericRPCEvent -= OnRpcReceived;

        NetworkResponseManager.GetRPCEvent<RPC_SS_Init>( FL_RPCTYPE.FL_RPCTYPE_SS_INIT ).GenericRPCEvent -= OnRpcReceived;
        NetworkResponseManager.GetRPCEvent<RPC_SS_Buyed>( FL_RPCTYPE.FL_RPCTYPE_SS_BUYED ).GenericRPCEvent -= OnRpcReceived;
    }

    private void OnRpcReceived(RPC_Received_State rpc)
    {
        Debug.Log(rpc.getDataForDebugging());
    }

    private void OnRpcReceived(RPC_SS_Init rpc)
    {
        Debug.Log(rpc.getDataForDebugging());
    }

    private void OnRpcReceived(RPC_SS_Buyed rpc)
    {
        Debug.Log(rpc.getDataForDebugging());
    }

    IEnumerator Start()
    {
        RPC_SS_Get rpc = new RPC_SS_Get(69);
        instance.SendRpc(rpc, true);
        yield return 0;
    }

}
