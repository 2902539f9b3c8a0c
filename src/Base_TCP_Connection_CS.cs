/*
 * Sets up a connection for the crafting server: it picks the server type, keeps craft and fusion
 * RPCs, and listens for the main-menu gamestate change. On that change it schedules a
 * SenderForKeeper coroutine, unless sending from the keeper is already under way.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Base_TCP_Connection_CS : Base_TCP_Connection
{
    #region overrides
    protected new void Awake()
    {
        // Assigned ahead of base.Awake, so any use of serverType inside it sees the crafting
        // value.
        serverType = FL_SERVER.FL_SERVER_CRAFTING;
        base.Awake();

        GamestateManager.GetGamestateEvent( GAMESTATE.MAINMENU ).EventGamestateChange += OnGameStateChange;

        RpcToKeep.Add( FL_RPCTYPE.FL_RPCTYPE_CS_CRAFT );
        RpcToKeep.Add( FL_RPCTYPE.FL_RPCTYPE_CS_FUSION );
    }
    private void OnDestroy()
    {
        // Removes the handler added in Awake, so the gamestate event no longer holds this
        // destroyed component.
        GamestateManager.GetGamestateEvent( GAMESTATE.MAINMENU ).EventGamestateChange -= OnGameStateChange;
        base.OnDestroy();
    }
    #endregion

    #region Inital Keep State

    private void OnGameStateChange()
    {
        if( debugRpcsFromKeeper == true )
        {
            Debug.Log( "Base_TCP_Connection_CS OnGameStateChange detected!" );
        }

        // When sendDataFromKeeper is already true, no further sender coroutine is scheduled.
        if( sendDataFromKeeper == true )
        {
            if( debugRpcsFromKeeper == true )
            {
                Debug.Log( "Base_TCP_Connection_CS OnGameStateChange: Already sending from Keeper, return" );
            }
            return;
        }

        ScheduleCallback( () =>
        {
            StartCoroutine( SenderForKeeper( true ) );
        } );
    }
    #endregion

    #region Public Api

    public void SendToCS( FL_RPCBase rpcToSend, bool waitForResponse = false )
    {
        // Each call starts its own coroutine, so nothing here queues or orders concurrent sends.
        StartCoroutine( ConnectAndSendRPCs( rpcToSend, waitForResponse ) );
    }
    #endregion
}
