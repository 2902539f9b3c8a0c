/*
 * World-server connection: Awake sets the world server type before base.Awake runs, and SendToWS
 * starts the base connect-and-send coroutine for one RPC, without waiting by default.
 */
using UnityEngine;


public class Base_TCP_Connection_WS : Base_TCP_Connection
{
	protected void Awake()
	{
		serverType = FL_SERVER.FL_SERVER_WORLD;
		base.Awake();
	}

	void OnDestroy()
	{
		base.OnDestroy();
	}
	
	public void SendToWS(FL_RPCBase rpcToSend, bool waitForResponse = false)
	{
		StartCoroutine(ConnectAndSendRPCs(rpcToSend, waitForResponse)); 
	}
	
}
