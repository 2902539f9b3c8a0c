/*
 * Version-server connection: Awake sets the version server type before base.Awake runs, and
 * SendToVS starts the base connect-and-send coroutine for one RPC.
 */
using UnityEngine;

public class Base_TCP_Connection_VS : Base_TCP_Connection
{
	// Use this for initialization
	protected void Awake () 
	{
		serverType = FL_SERVER.FL_SERVER_VERSION;
		base.Awake();
	}

	protected void Start()
	{
		base.Start();
	}

	void OnDestroy()
	{
		base.OnDestroy();
	}

	public void SendToVS(FL_RPCBase rpcToSend, bool waitForResponse)
	{
		this.StartCoroutine(ConnectAndSendRPCs(rpcToSend, waitForResponse)); 
	}
}
