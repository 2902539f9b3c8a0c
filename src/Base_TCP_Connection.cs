/*
 * Manages a TCP connection that sends RPCs either directly or through RPCKeeper, depending on
 * whether their type is listed in RpcToKeep. Listed types are stored in RPCKeeper first, and then
 * SendThroughKeeper starts SenderForKeeper, which sends the stored entries one at a time and
 * starts itself again until the keeper holds nothing for this server. Other types go through Send,
 * which waits for a connection and then hands the RPC to _Send. The sendDataFromKeeper flag is
 * shared by these coroutines and lets only one keeper sender run at a time. The GUI lock counter
 * is raised for direct sends that wait for a response and lowered when the state turns to
 * DATAS_RECEIVED.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Base_TCP_Connection : TCP_Base
{
    /// <summary>
    /// RPC types in this list are stored in RPCKeeper before sending instead of being sent
    /// directly.
    /// </summary>
    public List<FL_RPCTYPE> RpcToKeep = new List<FL_RPCTYPE>();

    /// <summary>
    /// True while a SenderForKeeper run is active; SendThroughKeeper and SenderForKeeper return at
    /// once while it is set.
    /// </summary>
    protected bool sendDataFromKeeper = false;

    //needed to compare if the received responses are for the RPCs we send
    private List<FL_RPCBase> list_RPCsToSend = new List<FL_RPCBase>();
    public bool debugRpcsFromKeeper = false;

    /// <summary>
    /// base.Awake runs first, so the inherited connection setup exists before the connection data
    /// is replaced and the handlers are attached.
    /// </summary>
    protected new void Awake()
    {
        base.Awake();
        // Any mode other than AUTO takes the IP from ConnectionManager for that mode and the port
        // for this serverType and mode, replacing the scene's values.
        if (connectionMode != CONNECTION_MODE.AUTO) // we are using the ConnectionMode settings, so ingnore the ip/port setting in the scene (those values are like fallback only)        
        {
            var ip = ConnectionManager.getIP(connectionMode);
            var port = ConnectionManager.getPort(this.serverType, connectionMode);
            RPC_Data_ServerConnection serverProvider = new RPC_Data_ServerConnection(serverType, ip, port);
            setConnectionData(serverProvider);
        }
        // Both subscriptions are undone in OnDestroy; keep the two lists matched so no handler
        // stays attached to a destroyed object.
        eventConnectionState += OnConnectionStateChanged;
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += OnRpcReceived;
    }

    protected new void Start()
    {
        base.Start();
    }

    protected void OnDestroy()
    {
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= OnRpcReceived;
        eventConnectionState -= OnConnectionStateChanged;
        base.OnDestroy();
    }

    /// <summary>
    /// Balances the increaseGuiLockCounter call in ConnectAndSendRPCs: every DATAS_RECEIVED state
    /// queues one decrement, which runs later through ScheduleCallback rather than inside this
    /// handler.
    /// </summary>
    private void OnConnectionStateChanged(TCP_CONNECTION_STATE newState)
    {
        if (newState == TCP_CONNECTION_STATE.DATAS_RECEIVED)
        {
            ScheduleCallback(() =>
            {
                NetworkResponseManager.decreaseGuiLockCounter();
            });
        }
    }

    /// <summary>
    /// Clears the pending entries that a received-state RPC acknowledges, matching them by RPC type
    /// only.
    /// </summary>
    private void OnRpcReceived(RPC_Received_State rpc)
    {
        if (debugRpcsFromKeeper)
        {
            Debug.LogError(serverType + ": Base_TCP_Connection OnRpcReceived: " + rpc.getDataForDebugging());
        }

        //We received an RPC, check if we send this RPC before
        for (int i = list_RPCsToSend.Count - 1; i >= 0; i--)
        {
            if (list_RPCsToSend[i].typ == rpc.received_rpc)
            {
                if (debug)
                {
                    Debug.Log("Base_TCP_Connection remove sended RPC: " + list_RPCsToSend[i].typ);
                }
                //we received an answer to a message we sent
                list_RPCsToSend.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Returns true if any pending entry has the same RPC type, whatever its payload.
    /// </summary>
    private bool RPCAlreadyInSendingList(FL_RPCBase rpcToCheck)
    {
        foreach (FL_RPCBase rpc in list_RPCsToSend)
        {
            if (rpc.typ == rpcToCheck.typ)
            {
                return true;
            }
        }
        return false;
    }

	//Check if RPC should be sent now or saved in RPCKeeper for later delivery
	protected IEnumerator ConnectAndSendRPCs(FL_RPCBase rpcToSend, bool waitForResponse)
    {
        // For a kept type, the keeper send is started even when Store fails; the Store result is
        // only logged.
        if (RpcToKeep.Contains(rpcToSend.typ))
        {
            if (debugRpcsFromKeeper)
            {
                Debug.LogWarning(serverType + ": (befor store) RPCKeeper.getDataForDebugging:\n" + RPCKeeper.getDataForDebugging());
            }
            if (RPCKeeper.Store(serverType, rpcToSend))
            {
                if (debugRpcsFromKeeper)
                {
                    Debug.Log(serverType + ": RPCKeeper.Store success for " + rpcToSend.getDataForDebugging());
                }
            }
            else
            {
                if (debugRpcsFromKeeper)
                {
                    Debug.Log(serverType + ": RPCKeeper.Store failed for " + rpcToSend.getDataForDebugging());
                }
            }
            if (debugRpcsFromKeeper)
            {
                Debug.LogWarning(serverType + ": (after store) RPCKeeper.getDataForDebugging:\n" + RPCKeeper.getDataForDebugging());
            }

            StartCoroutine(SendThroughKeeper(rpcToSend, waitForResponse));
            yield break;
        }

        // This counter is lowered again in OnConnectionStateChanged when the state reaches
        // DATAS_RECEIVED.
        if (waitForResponse)
        {
            NetworkResponseManager.increaseGuiLockCounter();
        }
        StartCoroutine(Send(rpcToSend, waitForResponse));

        yield return 0;
    }

    /// <summary>
    /// Waits until a connection exists and then starts _Send. mWaitForResponse and
    /// LastRPCUnableToSend are set before connecting, so the RPC is recorded even if this coroutine
    /// gives up.
    /// </summary>
    public IEnumerator Send(FL_RPCBase rpcToSend, bool waitForResponse)
    {
        rpcToSend.mWaitForResponse = waitForResponse;
        LastRPCUnableToSend = rpcToSend;
        Connect(TCPBASE_MODE.HOLD_CONNECTION);
        while (!isConnected())
        {
            yield return new WaitForFixedUpdate();
            if (debug)
            {
                Debug.Log(serverType + " Base_TCP_Connection Send: Waiting for Connect() ...");
            }
            // While still CONNECTING, it waits one more frame on top of the fixed-update wait and
            // polls again.
            if (ConnectionState == TCP_CONNECTION_STATE.CONNECTING)
            {
                yield return null;
            }
            else if (ConnectionState == TCP_CONNECTION_STATE.CONNECTED || ConnectionState == TCP_CONNECTION_STATE.DATAS_RECEIVED
                || ConnectionState == TCP_CONNECTION_STATE.DATAS_SEND || ConnectionState == TCP_CONNECTION_STATE.WAITING_FOR_DATA)
            {
                if (debug)
                {
                    Debug.Log(serverType + ": Base_TCP_Connection Send: now connected.");
                }
                break;
            }
            else if (TimeToReconnect > 0f)
            {
                if (debug)
                {
                    Debug.Log(serverType + ": Base_TCP_Connection Send: Server offline, try reconnect in " + TimeToReconnect + " sec ...");
                }
                yield return new WaitForSeconds(TimeToReconnect);

                //Connection Manager can sent us to ANOTHER SERVER, so make sure we don't start sending old server rpcs
                if (ConnectionState == TCP_CONNECTION_STATE.WAIT_FOR_RECONNECT || ConnectionState == TCP_CONNECTION_STATE.CANT_CONNECT_SERVER_OFFLINE || ConnectionState == TCP_CONNECTION_STATE.DISCONNECTED)
                {
                    if (debug)
                    {
                        Debug.Log(serverType + ": Base_TCP_Connection Send: reconnect now");
                    }
                    StartCoroutine(Send(rpcToSend, rpcToSend.mWaitForResponse));
                }
                else
                {
                    if (debug)
                    {
                        Debug.Log(serverType + ": Base_TCP_Connection Send: reconnect canceled by " + ConnectionState);
                    }
                }
                yield break;
            }
        }
        if (debug)
        {
            Debug.Log(serverType + ": Base_TCP_Connection Send: end of while.");
        }

        StartCoroutine(_Send(rpcToSend));
    }

    /// <summary>
    /// Unless a keeper sender is already active, this queues the start of SenderForKeeper through
    /// ScheduleCallback. The caller's waitForResponse is passed on as SenderForKeeper's
    /// sendSavedRPCs flag.
    /// </summary>
    protected IEnumerator SendThroughKeeper(FL_RPCBase rpc, bool waitForResponse = false)
    {
        if (debugRpcsFromKeeper)
        {
            Debug.LogError(serverType + ": start SendThroughKeeper(rpc=" + rpc.typ + ",waitForResponse=" + waitForResponse + ")");
        }

        if (sendDataFromKeeper)
        {
            if (debugRpcsFromKeeper)
            {
                Debug.Log(serverType + ": SendThroughKeeper: already sendDataFromKeeper");
            }
            yield break;
        }

        //Send all RPCs schedulded to sendet to the server, blocking sendign anything until RPCKeeper is empty
        ScheduleCallback(() => StartCoroutine(SenderForKeeper(waitForResponse)));

        yield return 0;
    }

    /// <summary>
    /// Each run sends only the first keeper entry for this server, removes it once it has been
    /// sent, and starts a new run while entries remain. For example, three stored entries lead to
    /// three runs; the third run finds the keeper empty afterwards and starts no further run.
    /// </summary>
    protected IEnumerator SenderForKeeper(bool sendSavedRPCs = false)
    {
        if (debugRpcsFromKeeper)
        {
            Debug.LogError(Time.time + " )" + serverType + ": start SenderForKeeper(sendSavedRPCs=" + sendSavedRPCs + ")  sendDataFromKeeper=" + sendDataFromKeeper);
        }
        //blocking onlyone SenderForKeeper coroutine
        if (sendDataFromKeeper)
        {
            if (debugRpcsFromKeeper)
            {
                Debug.LogError(serverType + " SenderForKeeper: Already sending from Keeper, yield break!");
            }
            yield break;
        }

        // Set before the first yield, so a second run started in the meantime sees the flag and
        // exits.
        sendDataFromKeeper = true;

        List<RPCKeeperLoadedData> datasFromKeeper = RPCKeeper.GetAllForServer(serverType);
        if (debugRpcsFromKeeper)
        {
            Debug.LogWarning(serverType + " SenderForKeeper: RPCKeeper gave " + datasFromKeeper.Count + " rpcs to send:\n" + RPCKeeper.getDataForDebugging());
        }
        if (datasFromKeeper.Count == 0)
        {
            if (debugRpcsFromKeeper)
            {
                Debug.Log(serverType + " SenderForKeeper: Nothing to send, yield break!");
            }
            sendDataFromKeeper = false;
            yield break;
        }
        if (debugRpcsFromKeeper)
        {
            Debug.LogError(Time.time + ") datasFromKeeper.Count=" + datasFromKeeper.Count);
        }

        // Unlike Send, only CONNECTED ends the wait here. CONNECTING and the data states keep
        // polling on every fixed update.
        Connect(TCPBASE_MODE.HOLD_CONNECTION);
        while (!isConnected())
        {
            yield return new WaitForFixedUpdate();
            if (debugRpcsFromKeeper)
            {
                Debug.Log(serverType + " SenderForKeeper: Waiting for Connect() ...");
            }
            if (ConnectionState == TCP_CONNECTION_STATE.CONNECTING)
            {
            }
            else if (ConnectionState == TCP_CONNECTION_STATE.CONNECTED)
            {
                if (debug)
                {
                    Debug.Log(serverType + " SenderForKeeper: now connected.");
                }
                break;
            }
            else if (TimeToReconnect > 0f)
            {
                // Forcing WAIT_FOR_RECONNECT before waiting keeps the next poll from landing in
                // this branch again right away.
                ConnectionState = TCP_CONNECTION_STATE.WAIT_FOR_RECONNECT;//dont want to com in here frequently, prevent si in keeper
                if (debugRpcsFromKeeper)
                {
                    Debug.Log(serverType + " SenderForKeeper: Server offline, try reconnect in " + TimeToReconnect + " sec ...");
                }
                yield return new WaitForSeconds(TimeToReconnect);
                if (debugRpcsFromKeeper)
                {
                    Debug.Log(serverType + " SenderForKeeper: reconnect now");
                }

                // The flag has to be cleared before the restart. StartCoroutine runs the new
                // coroutine up to its first yield at once, and its guard would otherwise end it
                // immediately.
                sendDataFromKeeper = false;
                StartCoroutine(SenderForKeeper(sendSavedRPCs));
                yield break;
            }
        }

        //BLOCKING: send RPC directly, all further RPCs are expected to be saved in the RPCKeeper and wait until this one was delivered
        if (BlockingSend(datasFromKeeper[0].b.GetStream()))
        {
            if (debugRpcsFromKeeper)
            {
                Debug.Log(serverType + " SenderForKeeper: BlockingSend success");
            }
			
            if (RPCKeeper.Remove(datasFromKeeper[0]))
            {
                if (debugRpcsFromKeeper)
                {
                    Debug.Log(serverType + " SenderForKeeper: RPCKeeper.Remove success for " + datasFromKeeper[0].rpc.getDataForDebugging());
                }
            }
            else
            {
                if (debugRpcsFromKeeper)
                {
                    Debug.Log(serverType + " SenderForKeeper: RPCKeeper.Remove failed for " + datasFromKeeper[0].rpc.getDataForDebugging());
                }
            }
        }
        else
        {
            if (debugRpcsFromKeeper)
            {
                Debug.Log(serverType + " SenderForKeeper: BlockingSend failed, restart");
            }
            // On failure the same first entry is retried, keeping the order, after a short wait so
            // that the retry does not run again in this same call.
            yield return new WaitForSeconds(0.1f);
            sendDataFromKeeper = false;
            StartCoroutine(SenderForKeeper(sendSavedRPCs));
            yield break;
        }

        // This polls the member waitForResponse, not this method's sendSavedRPCs parameter, every
        // 0.1 seconds until it turns false.
        while (waitForResponse)
        {
            if (debugRpcsFromKeeper)
            {
                Debug.Log(serverType + " SenderForKeeper: waitForResponse ...");
            }
            yield return new WaitForSeconds(0.1f);
        }
        if (debugRpcsFromKeeper)
        {
            Debug.Log(serverType + " SenderForKeeper: waitForResponse done");
        }

        if (sendSavedRPCs)
        {
            UpdateClientData(datasFromKeeper[0]);
            if (debugRpcsFromKeeper)
            {
                Debug.Log(serverType + " SenderForKeeper: UpdateClientData done");
            }
        }
        if (debugRpcsFromKeeper)
        {
            Debug.Log(serverType + " SenderForKeeper: Sending done.");
        }

        // The flag is cleared before the keeper is read again and the next run is started, for the
        // same reason as in the reconnect branch.
        sendDataFromKeeper = false;
        datasFromKeeper = RPCKeeper.GetAllForServer(serverType);
        if (datasFromKeeper.Count > 0)
            StartCoroutine(SenderForKeeper(sendSavedRPCs));

        yield return 0;
    }

    /**
	 * Called when saved data from keeper was send succesfully.
	 * Updates all/some ClientData to fit it to data set send via saved RPCs
	 */
    private void UpdateClientData(RPCKeeperLoadedData data)
    {
        switch (data.rpc.typ)
        {
			case FL_RPCTYPE.FL_RPCTYPE_CS_CRAFT:
				RPC_LS_ClientDatabaseInit.instance.ChangeCount((RPC_CS_Craft)data.rpc);
				break;

        default:
            Debug.Log(serverType + " UpdateClientDataIfNecessary: " + data.rpc.getDataForDebugging());
            break;
        }
    }
}
