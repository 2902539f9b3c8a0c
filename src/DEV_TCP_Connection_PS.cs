/*
 * Development profile connection. It logs daily-login RPCs received through
 * NetworkResponseManager, and in Start it sends one updates request built with 10 to the profile
 * server through the static instance.
 */
using UnityEngine;

public class DEV_TCP_Connection_PS : Base_TCP_Connection_PS
{
    public static DEV_TCP_Connection_PS instance;

    public DEV_TCP_Connection_PS()
    {
    }

    private void Awake()
    {
        base.Awake();
        instance = this;
        NetworkResponseManager.GetRPCEvent<RPC_PS_DailyLogin_Received>(FL_RPCTYPE.FL_RPCTYPE_PS_DAILYLOGIN_RECEIVED).GenericRPCEvent += this.OnRpcReceived;
    }
    private void OnDestroy()
    {
        // Here base.OnDestroy() runs before the handler is removed, the reverse of the order used
        // by the other DEV connection classes.
        base.OnDestroy();
        NetworkResponseManager.GetRPCEvent<RPC_PS_DailyLogin_Received>(FL_RPCTYPE.FL_RPCTYPE_PS_DAILYLOGIN_RECEIVED).GenericRPCEvent -= this.OnRpcReceived;
    }
    private void OnRpcReceived(RPC_PS_DailyLogin_Received rpc)
    {
        Debug.Log(rpc.getDataForDebugging());
    }

    /// <summary>
    /// Start here is public and not a coroutine, and it calls base.Start() before sending.
    /// </summary>
    public void Start()
    {
        base.Start();

        RPC_PS_Updates_Get rpc = new RPC_PS_Updates_Get(10);
        instance.SendToPS(rpc, true);
    }
}
