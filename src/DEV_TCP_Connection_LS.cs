/*
 * Development login connection. It logs received-state and client-database-init RPCs and, as soon
 * as Start runs, sends one device-switch request to the login server with waitForResponse set.
 */
using UnityEngine;
using System.Collections;

public class DEV_TCP_Connection_LS : Base_TCP_Connection_LS
{
    public static DEV_TCP_Connection_LS instance;

    public DEV_TCP_Connection_LS()
    {
    }

    private void Awake()
    {
        base.Awake();
        instance = this;
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += this.OnRpcReceived;
        // Both events bind to a method named OnRpcReceived; the overload is chosen by each event's
        // parameter type.
        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent += this.OnRpcReceived;
    }

    private void OnDestroy()
    {
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= this.OnRpcReceived;
        // Both subscriptions made in Awake are removed here, before the base teardown.
        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent -= this.OnRpcReceived;
        base.OnDestroy();
    }

    public void OnRpcReceived(RPC_Received_State rpc)
    {
        Debug.Log(rpc.getDataForDebugging());
    }

    public void OnRpcReceived(RPC_LS_ClientDatabaseInit rpc)
    {
        Debug.Log(rpc.getDataForDebugging());
    }

    private IEnumerator Start()
    {
        RPC_LS_Device_Switch rpc = new RPC_LS_Device_Switch("DEVICE_USER_PLACEHOLDER", "SWITCH_CODE_PLACEHOLDER");
        // Goes through the static instance, which is the last component of this type whose Awake
        // ran. Unity calls Awake before Start, so the instance is set by this point.
        instance.SendToLS(rpc, true);
        yield return 0;
    }
}
