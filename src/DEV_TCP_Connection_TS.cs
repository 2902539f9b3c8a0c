using UnityEngine;
using System.Collections;

public class DEV_TCP_Connection_TS : Base_TCP_Connection_TS
{
    public static DEV_TCP_Connection_TS instance;

    // Use this for initialization
    new void Awake()
    {
        base.Awake();
        // Set after base.Awake runs, so a later instance overwrites this reference.
        instance = this;
    }

    // Clean up event registrations
    new void OnDestroy()
    {
        base.OnDestroy();
    }

    // Log incoming messages for debugging
    void OnRpcReceived(RPC_Received_State rpc)
    {
        Debug.Log(rpc.getDataForDebugging());
    }

    void OnRpcReceived(RPC_VS_CurrentVersion_Response rpc)
    {
        Debug.Log(rpc.getDataForDebugging());
    }

    // Use this for initialization
    new IEnumerator Start()
    {
        // This is hidden by "new", so the base Start logic runs only through this call.
        base.Start();

        yield return 0;
    }
}
