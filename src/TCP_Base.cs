/*
 * Keeps one TCP connection to a game server that reconnects on demand, sends encoded RPCs and
 * splits the received byte stream back into RPCs. Connect picks connection data, and a coroutine
 * resolves the host names, opens the socket and enforces a connect timeout. ConnectCallback then
 * starts the receive loop in ReceiveCallback_HOLD_CONNECTION, which re-arms itself after every
 * chunk. Sends go through _Send or BlockingSend, with waitForResponse letting only one request
 * that needs an answer be in flight. Every change of ConnectionState raises eventConnectionState
 * and is passed on to InternetManager, and CloseConnection is the single path that tears the
 * socket down.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Reflection;

public class TCP_Base : AsyncComponent {

	/// <summary>
	/// Read by Awake before the server-type switch there reassigns it, so the LOCALHOST check sees
	/// the inspector value.
	/// </summary>
	public CONNECTION_MODE connectionMode = CONNECTION_MODE.INVALIDE;
	/// <summary>
	/// Set only through setConnectionData; Connect builds a fallback when it is null or has no
	/// server.
	/// </summary>
	private RPC_Data_ServerConnection conectionData = null;
	/// <summary>
	/// Guarded by mMutex; write it only through the ConnectionState setter so the event and the
	/// timer cleanup run.
	/// </summary>
	private TCP_CONNECTION_STATE tcpConnectionState = TCP_CONNECTION_STATE.DISCONNECTED;
	/// <summary>
	/// Set by CloseConnection and by a bad RPC size; ConnectCallback, ReceiveCallback and OnTimer
	/// stop their work while it is true.
	/// </summary>
	public bool stopRecieve = false;

	/// <summary>
	/// Aktiviert einen Timer nach dem Senden. Kommt solange keine Bestätigung 
	/// hereintrudelt, wird die Verbindung geschlossen.
	/// Sollte nur best effort angesehen werden.
	/// gibt es zu wenig/keine bestätigungs-RPCs dann wird die Verindung immer unterbrochen!
	/// </summary>
	public bool enableReceiveTimeout = false;

	/// <summary>
	/// Target of the pending BeginReceive; it is replaced by a new 65536-byte array after every
	/// chunk.
	/// </summary>
	protected byte[] stream_empfangen;
	/// <summary>
	/// Holds decrypted bytes not yet split into whole RPCs, always starting at an RPC boundary.
	/// </summary>
	protected byte[] stream_buffer;
	/// <summary>
	/// Number of valid bytes at the start of stream_buffer, which may be fewer than its length.
	/// </summary>
	private int stream_buffer_length;
	public Socket s;
	/// <summary>
	/// One-shot receive timeout; its callback OnTimer runs on a thread-pool thread.
	/// </summary>
	private System.Threading.Timer timer;
	/// <summary>
	/// Raised by every connect attempt; the connect timeout compares it with the value it captured
	/// so that it never closes a newer socket.
	/// </summary>
	public uint mConnectionID = 0;
	protected FL_SERVER serverType;

	/// <summary>
	/// stopwatch for calcping
	/// </summary>
	protected uint timestampSend = 0;
	/// <summary>
	/// stopwatch for calcping
	/// </summary>
	private uint timestampReceive = 0;
	/// <summary>
	/// list of calculated values
	/// </summary>
	public List<int> calculatedPing = new List<int>();

	/// <summary>
	/// if true, we are waiting on a response after
	/// send rpc which need response.
	/// </summary>
	protected bool waitForResponse = false;

	public bool debug = false;
	public bool mForceIPV4 = false;
	private AddressFamily socketMode = AddressFamily.Unknown;

	private int timeoutAfterSendInSec = 10;
	public int connectTimeoutInSec = 4;

	/// <summary>
	/// Defaults to 3 and is reset to 3 in Awake when it is zero.
	/// </summary>
	public float TimeToReconnect {
		get { return timeToReconnect; }
	}

	public FL_SERVER GetServerType(){
		return serverType;
	}
	/// <summary>
	/// Subscribes CalcPing and BaseOnRpcReceived; OnDestroy removes both, so the two methods must
	/// stay paired.
	/// </summary>
	protected void Awake() {

		if ( connectionMode == CONNECTION_MODE.LOCALHOST ) {
			mForceIPV4 = true;
		}

		if ( timeToReconnect == 0 ) {
			timeToReconnect = 3;
		}


		// Only the version server takes its mode from Utility.connectToServer; every other server
		// type is forced to AUTO.
		switch ( serverType ) {
		case FL_SERVER.FL_SERVER_VERSION:
			connectionMode = Utility.connectToServer;
			Debug.LogError( "ConnectionMode for " + this.GetType().ToString() + " = " + connectionMode );
			break;
		default:
			connectionMode = CONNECTION_MODE.AUTO;
			break;
		}


		this.eventConnectionState += this.CalcPing;

		NetworkResponseManager.GetRPCEvent<RPC_Received_State>( FL_RPCTYPE.RPCTYPE_RECEIVED_STATE ).GenericRPCEvent += BaseOnRpcReceived;
	}


	protected void Start() {
	}

	/// <summary>
	/// Unsubscribes before closing so the state changes from CloseConnection no longer reach
	/// CalcPing.
	/// </summary>
	protected void OnDestroy() {
				this.eventConnectionState -= this.CalcPing;

				NetworkResponseManager.GetRPCEvent<RPC_Received_State>( FL_RPCTYPE.RPCTYPE_RECEIVED_STATE ).GenericRPCEvent -= BaseOnRpcReceived;

				CloseConnection ();
	}

	void OnApplicationPause( bool pauseStatus ) {
	}

	/// <summary>
	/// this field contains the rpc created before network errors occours
	/// then noted in this field
	/// </summary>
	[SerializeField] private FL_RPCBase lastRPCUnableToSend;
	/// <summary>
	/// Set by _Send when there is no internet reachability or when BeginSend throws, so a caller
	/// can resend that RPC.
	/// </summary>
	public FL_RPCBase LastRPCUnableToSend {
		get {
			return lastRPCUnableToSend;
		}
		protected set {
			lastRPCUnableToSend = value;
		}
	}

	/// <summary>
	/// Ends the receive timeout once the server reports that an RPC succeeded, failed validation or
	/// failed to execute; other receive states leave the timer running.
	/// </summary>
	private void BaseOnRpcReceived( RPC_Received_State rpc ) {
		switch ( rpc.receive_state ) {
		case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS:
		case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_VALIDATION_FAILED:
		case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_FAIL:
			//in case of timeout enabled, dispose the timer after last rpc i received
			if ( timer != null ) {
				timer.Dispose ();
			}
			break;
		}
	}

	public bool mDebugOverlayBug = false;
	public bool mDebugConnectionStateChanges = false;

	/// <summary>
	/// Handlers run inside the mMutex lock and may run on a socket or timer thread.
	/// </summary>
	public delegate void ConnectionStateDelegate( TCP_CONNECTION_STATE state );
	//Event, that occours if connectionstate changes:
	public event ConnectionStateDelegate eventConnectionState = ( TCP_CONNECTION_STATE state ) => { };

	/// <summary>
	/// Upload and download byte counters, added to in SendCallback and ReceiveCallback.
	/// </summary>
	[SerializeField] public NetworkTrafic trafic;
	/// <summary>
	/// Guards tcpConnectionState and the parsing of stream_buffer in the receive callback.
	/// </summary>
	private object mMutex = new object();

	public TCP_CONNECTION_STATE ConnectionState {
		get {
			TCP_CONNECTION_STATE state;
			lock( mMutex ) {
				state = tcpConnectionState;
			}
			return state;
		}
		// Disposes the timer for closing states before the equality check, so it happens even when
		// the state is unchanged. A repeated value raises nothing. The InternetManager notice is
		// queued through ScheduleCallback, and a NullReferenceException from it is ignored.
		protected set {
			if ( mDebugConnectionStateChanges ) {
				Debug.Log("TCP_Base " + serverType + ": oldState=" + tcpConnectionState + " newState=" + value);
			}

			switch ( value ) {
			case TCP_CONNECTION_STATE.DISCONNECTED:
			case TCP_CONNECTION_STATE.SOCKET_SHUTTING_DOWN:
			case TCP_CONNECTION_STATE.CANT_CONNECT_SERVER_OFFLINE:
				if ( timer != null ) {
					timer.Dispose ();
				}
				break;
			}

			if ( tcpConnectionState == value ) {
				return;
			}

			lock (mMutex) {
				tcpConnectionState = value;
				eventConnectionState ( value );
			}
			ScheduleCallback(() => {
				try {
					InternetManager.Instance.OnConnectionStateChange (this, value);
				} catch( NullReferenceException ) {
				}
			});
		}
	}
		
	/// <summary>
	/// Returns the field directly, without taking mMutex as the ConnectionState getter does.
	/// </summary>
	public TCP_CONNECTION_STATE getState(){
		return tcpConnectionState;
	}

	/// <summary>
	/// Returns false and keeps the old data when the IP is empty, the server is not set or the port
	/// is 0. In AUTO mode the given data is kept as is. In any other mode only those checks apply,
	/// and ConnectionManager supplies the IP and port for this server type.
	/// </summary>
	public bool setConnectionData( RPC_Data_ServerConnection data ) {
		if ( debug ) {
			Debug.LogWarning( "setConnectionData=" + data );
		}
		//if an invalide conn-data object is set:
		if ( data.ip == string.Empty || data.server == FL_SERVER.FL_SERVER_NOTSET || data.port == 0 ) {
			return false;
		}
	
		switch ( connectionMode ) {
		case CONNECTION_MODE.AUTO:
			//when do use autoconnect, the predefined data can be used:
			conectionData = data;
			break;

		default:
			//override given data with settings from networkconnection
			//manager
			string ip = ConnectionManager.getIP( connectionMode );
			int port = ConnectionManager.getPort( serverType, connectionMode );
			//no rpc request connection data from server, after liking server,
			//or after destroy tcp-connection object. so do here a fallback:
			conectionData = new RPC_Data_ServerConnection( serverType, ip, port );
			break;
		}
		return true;
	}

	/// <summary>
	/// Subscribed to eventConnectionState, so it may run on a socket thread; the work is queued
	/// through ScheduleCallback and Time.time is read there. Each send clears the list, so it only
	/// holds samples since the last send. Example: send at 12.5 s gives 12500, receive at 12.62 s
	/// gives 12620, so 120 ms is added. A receive stamp not above the send stamp adds nothing.
	/// </summary>
	private void CalcPing( TCP_CONNECTION_STATE state ) {
		if ( state == TCP_CONNECTION_STATE.DATAS_SEND ) {
			ScheduleCallback(() => {
				calculatedPing = new List<int>();
				timestampSend = ( uint )( Time.time * 1000.0f );
				if ( debug ) {
					Debug.LogWarning( "timestampSend=" + timestampSend );
				}
			});
		} else if ( state == TCP_CONNECTION_STATE.DATAS_RECEIVED ) {
			ScheduleCallback(() => {
				timestampReceive = ( uint )( Time.time * 1000.0f );
				if ( debug ) {
					Debug.LogWarning( "timestampReceive=" + timestampReceive );
				}
				if ( timestampReceive > timestampSend ) {
					calculatedPing.Add( ( int )( timestampReceive - timestampSend ) );
					if( debug ) {
						Debug.LogWarning( "calculatedPing=" + calculatedPing[calculatedPing.Count - 1] );
					}
				}
			});
		}
	}

	/// <summary>
	/// HOLD_CONNECTION will persist the connect and ReceiveStream to Server
	/// </summary>
	protected void Connect(TCPBASE_MODE mode) {
		switch ( ConnectionState ) {
		case TCP_CONNECTION_STATE.CONNECTING:
		case TCP_CONNECTION_STATE.CONNECTED:
		case TCP_CONNECTION_STATE.DATAS_SEND:
		case TCP_CONNECTION_STATE.WAITING_FOR_DATA:
		case TCP_CONNECTION_STATE.DATAS_RECEIVED:
		case TCP_CONNECTION_STATE.SOCKET_SHUTTING_DOWN:
			return;
		}

		ConnectionState = TCP_CONNECTION_STATE.CONNECTING;

		// Fallback data: the version server asks for the port with the current mode, every other
		// server with INVALIDE. If setConnectionData rejects it, conectionData stays null and the
		// check below closes the connection.
		if ( conectionData == null || conectionData.server == FL_SERVER.FL_SERVER_NOTSET ) {
			string ip = ConnectionManager.getIP(connectionMode);
			int port = 0;
			switch ( serverType ) {
			case FL_SERVER.FL_SERVER_VERSION:
				port = ConnectionManager.getPort( serverType, connectionMode );
				break;
			default:
				port = ConnectionManager.getPort( serverType, CONNECTION_MODE.INVALIDE );
				break;
			}
			setConnectionData(new RPC_Data_ServerConnection( serverType, ip, port ));
		}


		if ( conectionData == null ) {
			string msgError = "TCP_Base " + serverType + ": \n";
			msgError += "this.conectionData cannot be null !\n";
			msgError += "Have you forgot set connectionMode ?\n";
			msgError += "If you have set to AUTO, no RPC_Data_ServerConnection from ClientDatabaseInit found\n";
			Debug.LogError( msgError );
			CloseConnection();
			return;
		}

		if ( debug ) {
			Debug.Log("TCP_Base " + serverType + ": " + mode + ", " + conectionData.ip + ", " + conectionData.port);
		}

		// An already connected socket only restores CONNECTED, and the receive loop keeps running.
		if ( isConnected () ) {
			if ( debug ) {
				Debug.LogError( "TCP_Base " + serverType +":   isConnected() == true, return; " );
			}
			ConnectionState = TCP_CONNECTION_STATE.CONNECTED;
			return;
		}

		stopRecieve = false;

		// Fresh 64 KiB buffers and a zero length drop any partial RPC left from an earlier
		// connection.
		int maxStreamSize = 65536;
		stream_empfangen = new byte[maxStreamSize];
		stream_buffer = new byte[maxStreamSize];
		stream_buffer_length = 0;

		switch ( mode ) {
		case TCPBASE_MODE.HOLD_CONNECTION:
			StartCoroutine( InitWithMode_HOLD_CONNECTION( conectionData.ip , conectionData.port ) );
			break;
		default:
			ConnectionState = TCP_CONNECTION_STATE.DISCONNECTED;
			if ( debug ) {
				Debug.LogError( "TCP_Base " + serverType + ": unknown TCPBASE_MODE=" + mode );
			}
			break;
		}
	}

	/// <summary>
	/// Passed as async state to each DNS lookup so the coroutine can poll for its result.
	/// </summary>
	private class ResultWrapper {
		public object Result;
		// Set once the callback has stored Result; the async result completes before its callback runs.
		public volatile bool Done;
	}

	/// <summary>
	/// Expects one or more host names separated by ';' and starts a DNS lookup for each. It polls
	/// the lookups in order and yields a frame while the current one is not done. Lookups whose
	/// callback failed leave Result null and add nothing, so the list can end up empty. An
	/// exception while starting a lookup sets CANT_CONNECT_SERVER_OFFLINE and stops.
	/// </summary>
	private IEnumerator resolveMultibleAddresses( string multibleAddresse , List<IPAddress> addressHolder ) {
		string[] addresses = multibleAddresse.Split( ';' );
		IAsyncResult[] results = new IAsyncResult[addresses.Length];
		for ( int i = 0; i < addresses.Length; i++ ) {
			try {
				results[i] = Dns.BeginGetHostAddresses( addresses[i], GetHostAddressesCallback, new ResultWrapper() );
			} catch ( System.Exception e ) {
				if ( debug ) {
					Debug.LogError( "TCP_Base : error @ IEnumerator resolveMultibleAddresses(" + multibleAddresse + "," + addressHolder + ")\n" + e );
				}
				ConnectionState = TCP_CONNECTION_STATE.CANT_CONNECT_SERVER_OFFLINE;
				yield break;
			}
		}

		int resultsCount = 0;
		while ( resultsCount < addresses.Length ) {
			if ( ( (ResultWrapper)results[resultsCount].AsyncState ).Done == false ) {
				yield return null;
			} else {
				resultsCount++;
			}
		}

		for ( int i = 0; i < addresses.Length; i++ ) {
			ResultWrapper wrap = (ResultWrapper)results[i].AsyncState;
			IPAddress[] adds = ( ( IPAddress[] )wrap.Result );
			if ( adds != null ) {
				addressHolder.AddRange( adds );
			}
		}
	}

	/// <summary>
	/// Done is set in finally so a failed lookup still ends the polling loop, with Result left
	/// null.
	/// </summary>
	private void GetHostAddressesCallback( IAsyncResult result ) {
		ResultWrapper wrap = (ResultWrapper)result.AsyncState;
		try {
			IPAddress[] adds = Dns.EndGetHostAddresses( result );

			wrap.Result = adds;
		} finally {
			wrap.Done = true;
		}
	}

	/// <summary>
	/// Keeps the source order, so index 0 is the first address of that family returned by the
	/// lookups.
	/// </summary>
	private IPAddress[] filterAddresses( List<IPAddress> src, AddressFamily filterBy ) {
		List<IPAddress> results = new List<IPAddress>();
		foreach ( var address in src ) {
			if ( address.AddressFamily == filterBy ) {
				results.Add( address );
			}
		}
		return results.ToArray();
	}

	/// <summary>
	/// An empty result sets CANT_CONNECT_SERVER_OFFLINE between two fixed-update waits.
	/// </summary>
	private IEnumerator InitWithMode_HOLD_CONNECTION(string serverAddress, int serverPort ) {
		List<IPAddress> foundAddresses = new List<IPAddress>();

		yield return StartCoroutine( resolveMultibleAddresses( serverAddress, foundAddresses) );
		if ( foundAddresses.Count == 0 ) {
			Debug.Log( "TCP_Base " + serverType + ": foundAddresses == null, no internet available" );
			yield return new WaitForFixedUpdate();
			ConnectionState = TCP_CONNECTION_STATE.CANT_CONNECT_SERVER_OFFLINE;
			yield return new WaitForFixedUpdate();
			yield break;
		}

		if ( debug ) {
			var output = "Found Addresses for " + serverAddress + "\n";
			for ( int i = 0; i < foundAddresses.Count; i++ ) {
				var address = foundAddresses [i];
				output += i + ") " + address + " - " + address.AddressFamily + "\n";
			}
			Debug.Log( output );
		}

		if ( foundAddresses.Count == 0 ) {
			yield break;
		}

		IPAddress[] addresses_V4 = filterAddresses( foundAddresses, AddressFamily.InterNetwork );
		IPAddress[] addresses_V6 = filterAddresses( foundAddresses, AddressFamily.InterNetworkV6 );

		// The first IPv6 address is preferred, otherwise the first IPv4 address; mForceIPV4 then
		// overrides it with the first IPv4 address.
		IPAddress ipAddress = null;
		if ( addresses_V6.Length > 0 ) {
			ipAddress = addresses_V6[0];
		} else {
			ipAddress = addresses_V4[0];
		}

		if ( mForceIPV4 ) {
			ipAddress = addresses_V4[0];
		}


		int port = serverPort;

		if ( debug ) {
			Debug.LogError( "TCP_Base " + serverType + ": ipAddress.AddressFamily=" + ipAddress.AddressFamily );
		}
		socketMode = ipAddress.AddressFamily;


		s = new Socket( ipAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp );
		s.ReceiveBufferSize = 65536;
		mConnectionID++;
		// The captured ID lets the check after the wait tell whether Connect has been called again
		// in the meantime.
		uint currentConnectionID = mConnectionID;
		s.BeginConnect( ipAddress, port, ConnectCallback, null );

		// connectTimeoutInSec defaults to 4; a socket still CONNECTING after that wait is closed
		// and reported offline.
		yield return new WaitForSeconds ((float)connectTimeoutInSec);

		if ( ConnectionState == TCP_CONNECTION_STATE.CONNECTING && currentConnectionID == mConnectionID ) {
			Debug.Log( "TCP_Base " + serverType + ": Could not connect within " + connectTimeoutInSec +" Sec" );
			CloseConnection();
			ConnectionState = TCP_CONNECTION_STATE.CANT_CONNECT_SERVER_OFFLINE;
		}
	}

	/// <summary>
	/// Probes the socket with a zero-byte non-blocking send and restores the previous blocking mode
	/// in finally.
	/// </summary>
	public bool Connected {
		get {
			if ( s == null ) {
				return false;
			}
			bool bResult = true;
			bool ism_blockingPrev = s.Blocking;

			try {
				byte [] TestByte = new byte [1];
				s.Blocking = false;
				s.Send( TestByte, 0, 0 );
			} catch( SocketException e ) {
				if ( e.NativeErrorCode.Equals( 10035 ) == false ) {
					return bResult;
				}
			} finally {
				s.Blocking = ism_blockingPrev;
			}
			return bResult;
		}
	}

	/// <summary>
	/// Reports the Socket.Connected flag, which reflects the last send or receive rather than a
	/// live probe.
	/// </summary>
	public bool isConnected() {
		if ( s == null ) {
			return false;
		}
		return s.Connected;
	}

	/// <summary>
	/// Runs on a socket thread. Drops the result if CloseConnection ran first; otherwise it starts
	/// the receive loop with the socket as async state so ReceiveCallback can tell stale callbacks
	/// apart. On failure two states are set in order, so listeners see the offline state before
	/// WAIT_FOR_RECONNECT.
	/// </summary>
	private void ConnectCallback( IAsyncResult ar ) {
		try {
			//connection callback was occures too slow. perhaps user was initiate shutdowning:
			if ( stopRecieve ) {
				return;
			}
			s.EndConnect( ar );
			ConnectionState = TCP_CONNECTION_STATE.CONNECTED;
			if ( debug ) {
				Debug.Log("TCP_Base " + serverType + ": Socket connected");
			}
			stopRecieve = false;
			s.BeginReceive( stream_empfangen, 0, stream_empfangen.Length, 0, ReceiveCallback_HOLD_CONNECTION, s );
		} catch ( Exception e ) {
			if ( debug ) {
				Debug.Log("TCP_Base " + serverType + ": Exception on TCP_Connection: ConnectCallback(IAsyncResult ar)\n" + e );
			}

			ConnectionState = TCP_CONNECTION_STATE.CANT_CONNECT_SERVER_OFFLINE;
			ConnectionState = TCP_CONNECTION_STATE.WAIT_FOR_RECONNECT;
		}
	}

	/// <summary>
	/// Fires once after timeoutAfterSendInSec (10 s, so a 10000 ms due time) without a reset.
	/// CloseConnection leaves DISCONNECTED, and the state then moves to RECEIVE_TIMEOUT_REACHED.
	/// </summary>
	private void OnTimer( System.Object obj ) {
		if( stopRecieve == false ){
			this.CloseConnection();
			ConnectionState = TCP_CONNECTION_STATE.RECEIVE_TIMEOUT_REACHED;
			if ( debug ) {
				Debug.LogWarning("TCP_Base " + serverType + ": Timer ist abgelaufen.");
			}
			if ( timer != null ) {
				timer.Dispose();
			}
			timer = null;
		}
	}
	/// <summary>
	/// Returns false without sending while an earlier request waits for its response. The first
	/// byte is logged as the RPC type before encryption changes it. Encryption works in place on
	/// byteData, and the timer starts only when enableReceiveTimeout is set and BeginSend has not
	/// already completed. A failed send clears waitForResponse again so the next send is not
	/// blocked.
	/// </summary>
	protected bool BlockingSend( byte [] byteData ) {

		if ( Utility.Instance.rpcDebug || debug ) {
			Debug.Log( "TCP_Base " + serverType + " BlockingSend: send rpc of type " + ( FL_RPCTYPE )byteData[0] );
		}
		if ( waitForResponse ) {
			if ( debug ) {
				Debug.LogWarning( "TCP_Base " + serverType + " BlockingSend: Cant send while waitForResponse" );
			}
			return false;
		}
		waitForResponse = true;
		ConnectionState = TCP_CONNECTION_STATE.DATAS_SEND;

		byte[] copytoOutput = new byte[byteData.Length];
		System.Buffer.BlockCopy( byteData, 0, copytoOutput, 0, byteData.Length );
		StreamCoder.Encrypt( ref byteData, byteData.Length, SC_CRYPT_TECH.SC_CRYP_CAESAR );
		try {
			IAsyncResult ar = s.BeginSend( byteData, 0, byteData.Length, SocketFlags.None, SendCallback, null );

			if ( mDebugOverlayBug ) {
				Debug.LogError( "TCP_Base " + serverType + ": BlockingSend\n" + "------------\nsend rpc of type " + ( FL_RPCTYPE )byteData[0] );
			}

			if ( ar.IsCompleted == false ) {
				if ( mDebugOverlayBug ) {
					Debug.LogError( "TCP_Base " + serverType + " BlockingSend: activate Timer: timeoutAfterSendInSec.");
				}
				//activate wait timer, if send rpc needs response
				if ( enableReceiveTimeout ) {
					timer = new System.Threading.Timer( OnTimer, null, timeoutAfterSendInSec * 1000, System.Threading.Timeout.Infinite );
				}
			}

		} catch( Exception e ) {
			ConnectionState = TCP_CONNECTION_STATE.SEND_ERROR;
			Debug.Log( "TCP_Base " + serverType + " BlockingSend: Exception on Send()\n" + e );
			//send was not success, no response will come, so assume
			//that we does not wait
			waitForResponse = false;

			return false;
		}
		return true;
	}

	/// <summary>
	/// Sends the given RPC with the TCP stream.
	/// This function will handle all exceptions.
	/// </summary>
	/// <param name="rpc">Rpc.</param>
	protected IEnumerator _Send( FL_RPCBase rpc ) {
		if ( debug ) {
			Debug.Log( serverType + ": TCP_Base _Send: start" );
		}
		//wait until no answare
		while ( waitForResponse == true ) {
			if ( debug ) {
				Debug.Log( serverType + ": TCP_Base _Send: waiting for response ..." );
			}
			yield return new WaitForFixedUpdate();
		}

		if ( debug ) {
			Debug.Log( serverType + ": TCP_Base _Send: after while waitForResponse" );
		}

		//if couldnt send this:
		switch ( ConnectionState ) {
		case TCP_CONNECTION_STATE.CONNECTED:
		case TCP_CONNECTION_STATE.DATAS_SEND:
		case TCP_CONNECTION_STATE.WAITING_FOR_DATA:
		case TCP_CONNECTION_STATE.DATAS_RECEIVED:
			break;
		default:
			Debug.Log( "TCP_Base " + serverType + ": _Send canceled by " + ConnectionState + ", retry now" );
			StartCoroutine( ( ( Base_TCP_Connection )this ).Send( rpc, waitForResponse ) );
			yield break;
		}

		if ( debug ) {
			Debug.Log( serverType + ": Base_TCP_Connection _Send: after switch ConnectionState" );
		}

		//if no inet connection at all
		if ( Application.internetReachability == NetworkReachability.NotReachable ) {
			ConnectionState = TCP_CONNECTION_STATE.SEND_ERROR;
			if ( debug ) {
				Debug.LogError( "TCP_Base " + serverType + ": Application.internetReachability.NotReachable\n" );
			}
			LastRPCUnableToSend = rpc;
			yield break;
		}
		ConnectionState = TCP_CONNECTION_STATE.DATAS_SEND;

		waitForResponse = rpc.mWaitForResponse;
		byte [] byteData = rpc.getByteArray();
		StreamCoder.Encrypt( ref byteData, byteData.Length, SC_CRYPT_TECH.SC_CRYP_CAESAR );
		try {

			if ( Utility.Instance.rpcDebug || debug ) {
				Debug.Log( "TCP_Base " + serverType + ": _Send\n" + "------------\n" + rpc.getDataForDebugging() );
				DebugStream( byteData, byteData.Length );
			}
			if ( mDebugOverlayBug ) {
				Debug.LogError( "TCP_Base " + serverType + ": _Send\n" + "------------\n" + rpc.getDataForDebugging() );
			}

			IAsyncResult ar = s.BeginSend( byteData, 0, byteData.Length, 0, SendCallback, null );

			if ( ar.IsCompleted == false ) {
				if ( debug ) {
					Debug.LogWarning( "TCP_Base " + serverType + ": activate Timer: timeoutAfterSendInSec.");
				}
				//activate wait timer, if send rpc needs response
				if ( enableReceiveTimeout ) {
					timer = new System.Threading.Timer( OnTimer, null, timeoutAfterSendInSec * 1000, System.Threading.Timeout.Infinite );
				}
			}

		} catch( Exception e ) {
			LastRPCUnableToSend = rpc;
			ConnectionState = TCP_CONNECTION_STATE.SEND_ERROR;

			if ( mDebugOverlayBug ) {
				Debug.LogError( "TCP_Base " + serverType + ": Exception on Send()\n" + e );
			}
		}
		yield return 0;
	}

	/// <summary>
	/// Ignores completions that arrive after the state left CONNECTED, DATAS_RECEIVED and
	/// DATAS_SEND, for example after CloseConnection. Otherwise it counts the sent bytes and moves
	/// to WAITING_FOR_DATA.
	/// </summary>
	private void SendCallback( IAsyncResult ar ) {

		if ( ConnectionState != TCP_CONNECTION_STATE.CONNECTED
			& ConnectionState != TCP_CONNECTION_STATE.DATAS_RECEIVED
			& ConnectionState != TCP_CONNECTION_STATE.DATAS_SEND ) {
			Debug.Log( "TCP_Base " + serverType + ": SendCallback with wrong prev ConnectionState: " + ConnectionState +" return;" );
			return;
		}

		try {
			int bytesSent = s.EndSend(ar);

			if ( mDebugOverlayBug ) {
				Debug.LogError( "TCP_Base " + serverType + ": bytesSent=" + bytesSent );
			}

			trafic.Upload += ( ulong )bytesSent;

			if ( debug ) {
				Debug.Log( "TCP_Base " + serverType + ": send " + bytesSent + " bytes to server." );
			}
			ConnectionState = TCP_CONNECTION_STATE.WAITING_FOR_DATA;
		} catch ( Exception e ) {
			Debug.Log("TCP_Base " + serverType + ": Exception on SendCallback(IAsyncResult ar)\n" + e );
			ConnectionState = TCP_CONNECTION_STATE.SEND_ERROR;
		}
	}

	/// <summary>
	/// write the current data out in the console. counts until given length, not byteStream.Lenght
	/// </summary>
	/// <param name="theStream">The stream.</param>
	/// <param name="streamLenght">Stream lenght.</param>
	public void DebugStream( byte[] theStream, int streamLenght ) {
		if ( debug == false ) {
			return;
		}
		string printStream = "TCP_Base " + serverType + ": DebugStream: ";
		for ( int i = 0; i < streamLenght; i++ ) {
			printStream += "|" + theStream[i];
		}

		Debug.Log( printStream );
	}

	/// <summary>
	/// Runs on a socket thread for each received chunk, and returns at once once CloseConnection
	/// has set a closing state. Every chunk clears waitForResponse and restarts the timeout. The
	/// chunk is decrypted and appended to stream_buffer, and the next receive is started before
	/// parsing. Any exception closes the socket and sets RECEIVE_ERROR.
	/// </summary>
	private void ReceiveCallback_HOLD_CONNECTION( IAsyncResult ar ) {
		if ( ConnectionState == TCP_CONNECTION_STATE.DISCONNECTED
			| ConnectionState == TCP_CONNECTION_STATE.SOCKET_SHUTTING_DOWN ) {
			return;
		}
		ConnectionState = TCP_CONNECTION_STATE.DATAS_RECEIVED;
		waitForResponse = false;

		try {

			//dispose timer every time befor wait on any response:
			if ( timer != null ) {
				timer.Dispose();
				timer = null;
			}

			if ( stopRecieve == false ) {

				//create timer every time befor wait on any response:
				if ( enableReceiveTimeout ) {
					if ( debug ) {
						Debug.LogWarning( "TCP_Base " + serverType + ": reset timer for new ReceiveCallback" );
					}
					timer = new System.Threading.Timer( OnTimer, null, timeoutAfterSendInSec * 1000, System.Threading.Timeout.Infinite );
				}

				// Read data from the remote device.
				int bytesRead = 0;
				try {
					bytesRead = s.EndReceive(ar);
					if ( mDebugOverlayBug ) {
						Debug.LogError( "TCP_Base " + serverType + ": bytesRead=" + bytesRead );
					}

					trafic.Download += ( ulong )bytesRead;

				} catch {
					// A callback of a socket that a reconnect has replaced is dropped; an error of
					// the current socket closes the connection below.
					if ( ar.AsyncState != s ) {
						return;
					}
					throw;
				}

				if ( debug ) {
					Debug.LogWarning( "TCP_Base " + serverType + ": bytesRead=" + bytesRead + " stream_buffer_length=" + stream_buffer_length );
				}
				lock( mMutex ) {
					if ( debug ) {
						Debug.Log( "TCP_Base " + serverType + ": Received " + bytesRead + " bytes from server." );
					}

					//in case of serverside connection interrupt, this callback will be called with length 0
					//then the connection was closed or disposed by server to avoid toomuch running connections at same time
					if ( bytesRead == 0 ) {
						CloseConnection();
						return;
					}

					StreamCoder.Decrypt( ref stream_empfangen, bytesRead, SC_CRYPT_TECH.SC_CRYP_CAESAR );
					if ( debug ) {
						DebugStream( stream_empfangen, bytesRead );
					}

					// The buffer only grows. Example: 65000 buffered plus 1000 read resizes it
					// from 65536 to 66000.
					if ( stream_buffer_length + bytesRead > stream_buffer.Length ) {
						Array.Resize( ref stream_buffer, stream_buffer_length + bytesRead );
					}
					System.Buffer.BlockCopy( stream_empfangen, 0, stream_buffer, stream_buffer_length, bytesRead );
					stream_buffer_length += bytesRead;
					//alten Stream schießen lassen und Neuen ueberschreiben
					stream_empfangen = new byte[65536];
					//wieder auf stream listenen
					s.BeginReceive( stream_empfangen, 0, stream_empfangen.Length, 0, ReceiveCallback_HOLD_CONNECTION, s );

					// RPC_SIZE is read from the header at the start of stream_buffer. A size of 9
					// or less sets stopRecieve and stops parsing.
					FL_RPCBase rpc_temp = new FL_RPCBase( stream_buffer );
					if ( rpc_temp.RPC_SIZE <= 9 ) {
						if ( debug ) {
							Debug.LogError( "TCP_Base " + serverType + ": rpc_size <= 9, return (outside while)!" );
						}
						this.stopRecieve = true;
						return;
					}
					// Example: 30 buffered bytes and RPC_SIZE 20 copy out 20 bytes, shift the
					// other 10 to the front and leave a length of 10. The next header is then read
					// from those bytes, and a partial RPC waits for the next chunk.
					while ( stream_buffer_length >= rpc_temp.RPC_SIZE ) {
						//rpc is complete in stream:
						byte[] complete_rpc_as_stream = new Byte[rpc_temp.RPC_SIZE];
						Buffer.BlockCopy( stream_buffer, 0, complete_rpc_as_stream, 0, rpc_temp.RPC_SIZE );
						int stream_size_remaining = stream_buffer_length - rpc_temp.RPC_SIZE;
						Buffer.BlockCopy( stream_buffer, rpc_temp.RPC_SIZE, stream_buffer, 0, stream_size_remaining );

						stream_buffer_length -= rpc_temp.RPC_SIZE;

						if ( debug ) {
							Debug.LogWarning( "TCP_Base " + serverType + ": Builded RPC_SIZE=" + rpc_temp.RPC_SIZE +" Count=" + stream_size_remaining +" stream_buffer_length=" + stream_buffer_length);
						}

						// Each RPC gets its own array captured by the closure, so later shifts of
						// stream_buffer cannot change it. Decoding and dispatch are queued through
						// ScheduleCallback. Without an override, the generic HandleRPCResponse is
						// called via reflection with the RPC's runtime type.
						ScheduleCallback(() => {
							FL_RPCBase rpc = RPCFabrik.createFromStream( complete_rpc_as_stream );
							var rpcType = rpc.GetType();
							if ( Utility.Instance.rpcDebug || debug ) {
								Debug.Log( "TCP_Base " + serverType + ": rcv\n" + "------------\n" + rpc.getDataForDebugging() );
							}
							if( rpcHandlerOverride != null ) {
								rpcHandlerOverride.Invoke( rpc );
							} else{
								typeof( NetworkResponseManager )
									.GetMethod( "HandleRPCResponse" )
									.MakeGenericMethod( new Type[]{ rpcType } )
									.Invoke( null, new object[]{ rpc } );
							}
						});
						rpc_temp = new FL_RPCBase( stream_buffer );
						if ( rpc_temp.RPC_SIZE <= 9 ) {
							if ( debug ) {
								Debug.LogError( "TCP_Base " + serverType + ": rpc_size == 0, return (inside while)!" );
							}
							this.stopRecieve = true;
							return;
						}
					}
					if ( stream_buffer_length == 0 && rpc_temp.RPC_SIZE == 0 ) {
						if ( debug ) {
							Debug.LogWarning( "TCP_Base " + serverType + ": all received, done" );
						}
					} else if ( stream_buffer_length < rpc_temp.RPC_SIZE ) {
						if ( debug ) {
							Debug.LogWarning( "TCP_Base " + serverType + ":  " + stream_buffer_length + "/"+ rpc_temp.RPC_SIZE );
						}
					}
				}
			}
		} catch( Exception e ) {
			this.CloseConnection();
			Debug.Log( "TCP_Base " + serverType + ": Exception on ReceiveCallback( IAsyncResult ar )\n" + e );
			stopRecieve = true;
			ConnectionState = TCP_CONNECTION_STATE.RECEIVE_ERROR;
			this.CloseConnection();
		}
	}

	/// <summary>
	/// Sets SOCKET_SHUTTING_DOWN and stopRecieve first, so pending receive, connect and send
	/// callbacks drop their results. Clearing waitForResponse releases _Send loops that are
	/// waiting. s is set to null even when Shutdown or Close throws, and the state always ends as
	/// DISCONNECTED, so calling it twice is harmless.
	/// </summary>
	public void CloseConnection() {
		ConnectionState = TCP_CONNECTION_STATE.SOCKET_SHUTTING_DOWN;
		stopRecieve = true;
		//dispose timer every time befor wait on any response:
		if ( timer != null ) {
			timer.Dispose();
			timer = null;
		}

		if ( debug ) {
			Debug.Log("TCP_Base " + serverType + ": CloseConnection");
		}
		waitForResponse = false;
		if ( s == null ) {
			ConnectionState = TCP_CONNECTION_STATE.DISCONNECTED;
			return;
		}
		try {
			s.Shutdown( SocketShutdown.Both );
			s.Close();
			s = null;
		} catch ( Exception e ) {
			//wichtig: setze s auf null change on shutdown or close fails
			s = null;

			//wenn die Anwendung läuft, aber die Verbindung dann plötzlich wegfällt wegen schwacher bzw unstabiler Verbindung kommt eine Exception die abgefangen werden muss

			if ( debug ) {
				Debug.Log("TCP_Base " + serverType + ": Exception on close()\n" + e );
			}
		}
		ConnectionState = TCP_CONNECTION_STATE.DISCONNECTED;
	}

	/// <summary>
	/// Default for TimeToReconnect.
	/// </summary>
	private float timeToReconnect = 3;

	/// <summary>
	/// When set, receives every decoded RPC instead of NetworkResponseManager; it is called from
	/// the queued callback in ReceiveCallback_HOLD_CONNECTION.
	/// </summary>
	protected Action<FL_RPCBase> rpcHandlerOverride;
}
