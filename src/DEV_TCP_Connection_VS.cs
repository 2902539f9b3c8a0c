/*
 * Development connection to the VS server that adds debug hooks on top of the base class. Awake
 * publishes this object as the static instance, Start subscribes two logging handlers for
 * current-version responses and received-state RPCs and then sends an in-game version check, and
 * OnDestroy removes the same two subscriptions. disconnect_simulation waits three seconds and then
 * asks for the current PC asset bundle version.
 */
using UnityEngine;
using System.Collections;

public class DEV_TCP_Connection_VS : Base_TCP_Connection_VS
{
    public static DEV_TCP_Connection_VS instance;

    // Use this for initialization
    new void Awake()
    {
        base.Awake();
        // Set after base.Awake, so code inside base.Awake that reads this instance still sees the
        // previous value.
        instance = this;
    }

    // Clean up event registrations
    new void OnDestroy()
    {
        base.OnDestroy();

        // Removes the handlers Start added; each event picks the OnRpcReceived overload that
        // matches its RPC type.
        NetworkResponseManager.GetRPCEvent<RPC_VS_CurrentVersion_Response>(FL_RPCTYPE.FL_RPCTYPE_VS_CURRENTVERSION_RESPONSE).GenericRPCEvent -= OnRpcReceived;
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= OnRpcReceived;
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
        base.Start();

        // Initialize debugging strings to display in networking console
        NetworkResponseManager.GetRPCEvent<RPC_VS_CurrentVersion_Response>(FL_RPCTYPE.FL_RPCTYPE_VS_CURRENTVERSION_RESPONSE).GenericRPCEvent += OnRpcReceived;
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += OnRpcReceived;

        {
            RPC_VS_IngameVersionCheck rpc = new RPC_VS_IngameVersionCheck(new RPC_Data_VersionNumber(0, 23), Config.clientType, GAME_PAGES.INVALIDE);
            // Goes through the static instance, which Awake already pointed at this object.
            DEV_TCP_Connection_VS.instance.SendToVS(rpc, true);
        }

        yield return 0;
    }

    IEnumerator disconnect_simulation()
    {
        yield return new WaitForSeconds(3);

        {
            RPC_VS_CurrentVersion_Get rpc = new RPC_VS_CurrentVersion_Get(ASSETBUNDLE_TYPE.ASSETBUNDLE_TYPE_PC);
            DEV_TCP_Connection_VS.instance.SendToVS(rpc, true);
        }
    }
}
