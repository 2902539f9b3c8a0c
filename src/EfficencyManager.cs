/*
 * Tracks when the player's efficiency may regenerate and keeps the local efficiency value in step
 * with the server. After the client database init arrives, UpdateEfficency runs once a second.
 * While efficiency is below its maximum and the next update time has passed, it sets the static
 * UpdatePossible flag and schedules the next time one interval later. SendMoveToServer clears the
 * flag and sends the player's position; server efficiency updates are written into the player data
 * and forwarded to EfficiencyUpdated listeners.
 */
using System;
using UnityEngine;

public class EfficencyManager : SingletonMonobehaviour<EfficencyManager>
{
    private static DateTime _lastEfficencyRegain;
    /// <summary>
    /// Earliest time the next update may be flagged; with an interval of 60 s, a tick at or after
    /// this time sets UpdatePossible and moves the time 60 s further on.
    /// </summary>
    private static DateTime _efficencyUpdateDateTime;
    public static Action<uint> EfficiencyUpdated;

    protected override void Init()
    {
        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent += OnClientDatabaseInit;
        NetworkResponseManager.GetRPCEvent<RPC_WS_Efficency_Update>(FL_RPCTYPE.FL_RPCTYPE_WS_EFFICENCY_UPDATE).GenericRPCEvent += OnEfficencyUpdate;
        _lastEfficencyRegain = DateTime.Now;
    }

    void UpdateEfficency()
    {
        bool effciencyIsFull =
            RPC_LS_ClientDatabaseInit.instance.playerData.mEfficency >= RPC_LS_ClientDatabaseInit.instance.playerData.mEfficencyMax;
        if (effciencyIsFull)
        {
            return;
        }

        var updateCanBePerformed = DateTime.Now.Subtract(_efficencyUpdateDateTime).TotalSeconds >= 0;
        if (updateCanBePerformed)
        {
            _efficencyUpdateDateTime = DateTime.Now.AddSeconds(RPC_LS_ClientDatabaseInit.instance.playerData.mEfficencyUpdateRateInSeconds);
            UpdatePossible = true;
        }
    }

    public static void SendMoveToServer(double lon, double lat)
    {
        UpdatePossible = false;
        LIVE_TCP_Connection_WS.instance.SendToWS(new RPC_WS_Player_Move(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, lon, lat));
    }

    void OnEfficencyUpdate(RPC_WS_Efficency_Update rpc)
    {
        RPC_LS_ClientDatabaseInit.instance.playerData.mEfficency = rpc.newEfficency;
        if( EfficiencyUpdated != null )
        {
            EfficiencyUpdated(rpc.newEfficency);
        }
    }

    void OnClientDatabaseInit(RPC_LS_ClientDatabaseInit rpc)
    {
        this.CancelInvoke("UpdateEfficency");
        // Cancelling first keeps a repeated init from stacking a second once-per-second schedule;
        // the method is found by its name string, so renaming UpdateEfficency breaks it.
        base.InvokeRepeating("UpdateEfficency", 0f, 1f);
        _lastEfficencyRegain = DateTime.Now;
        _efficencyUpdateDateTime = DateTime.Now.AddSeconds(rpc.playerData.mEfficencyUpdateRateInSeconds);
    }

    protected override void CleanUp()
    {
        CancelInvoke();
        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent -= OnClientDatabaseInit;
        NetworkResponseManager.GetRPCEvent<RPC_WS_Efficency_Update>(FL_RPCTYPE.FL_RPCTYPE_WS_EFFICENCY_UPDATE).GenericRPCEvent -= OnEfficencyUpdate;
    }

    public static bool UpdatePossible = false;
}
