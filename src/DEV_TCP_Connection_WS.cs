using System.Collections;

public class DEV_TCP_Connection_WS : Base_TCP_Connection_WS
{
	public static DEV_TCP_Connection_WS instance;

	/// <summary>
	/// The world server to use, set in the inspector.
	/// </summary>
	[UnityEngine.SerializeField] private string _host = "world-server.example";
	[UnityEngine.SerializeField] private int _port = 26104;


	void Awake()
	{
		base.Awake();

		// The static instance points at the most recently awakened object.
		instance = this;

		// The connection data is the inspector's world server host and port once Awake has run.
		setConnectionData(new RPC_Data_ServerConnection(FL_SERVER.FL_SERVER_WORLD, _host, _port));
	}
	
	void OnDestroy()
	{
		base.OnDestroy();
	}

	void OnRpcReceived(RPC_WS_Spawnables_Respond rpc)
	{
		UnityEngine.Debug.Log("DEV_TCP_Connection_WS OnRpcReceived RPC_WS_Spawnables_Respond");
		UnityEngine.Debug.Log(rpc.getDataForDebugging());
	}
	
	void OnRpcReceived(RPC_WS_Portal_Catchable rpc)
	{
		UnityEngine.Debug.Log("DEV_TCP_Connection_WS OnRpcReceived RPC_WS_Portal_Catchable");
		UnityEngine.Debug.Log(rpc.getDataForDebugging());
	}

	IEnumerator Start()
	{
		base.Start();
		yield return 0;
	}
}
