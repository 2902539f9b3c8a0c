/*
 * Tracking-server connection: Awake sets the server type and narrows the kept RPC types, and
 * SendToTS queues each RPC through the base connect-and-send coroutine.
 */
using UnityEngine;


public class Base_TCP_Connection_TS : Base_TCP_Connection
{
	// Use this for initialization
	protected void Awake () 
	{
		serverType = FL_SERVER.FL_SERVER_TRACKING;
		base.Awake();

		// Cleared after base.Awake, so only tracking events stay in the list, whatever base.Awake
		// put there.
		RpcToKeep.Clear();
		RpcToKeep.Add(FL_RPCTYPE.RPCTYPE_TS_EVENT);
	}

	protected void Start()
	{
		base.Start();
	}

	void OnDestroy()
	{
		base.OnDestroy();
	}

	public void SendToTS(FL_RPCBase rpcToSend, bool waitForResponse = false)
	{
        RPC_TS_Event _rpc = rpcToSend as RPC_TS_Event;
		// Radar map-tile requests are dropped unless the account is a tester; if no client
		// database instance exists, they are still sent.
		if (_rpc!=null && RPC_LS_ClientDatabaseInit.instance!=null && RPC_LS_ClientDatabaseInit.instance.playerData.accountType != USERTYPE.TESTER && _rpc.mSubType == TrackingEventSubType.RADAR_MAPTILE_REQUEST)
		{
			return;
		}
		this.StartCoroutine(ConnectAndSendRPCs(rpcToSend, waitForResponse)); 
	}
}
