using System;

/// <summary>
/// Raw receive hook for debug tools: EventRPCReceived fires for every RPC that arrives on any
/// connection, before the typed events of NetworkResponseManager.
/// </summary>
public static class TCP_Client
{
    public static event Action<FL_RPCBase> EventRPCReceived = delegate { };

    public static void OnRPCReceived(FL_RPCBase rpc)
    {
        EventRPCReceived(rpc);
    }
}
