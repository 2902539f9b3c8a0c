/*
 * Debug screen for the LS connection that tints the camera background by connection state and
 * appends each state change to an on-screen log. It sends a login RPC when started from the GUI or
 * when a client database init RPC arrives, unless the stop flag is set.
 */
using UnityEngine;





public class NetworkDebugTool : MonoBehaviour {

	/// <summary>
	/// Set by the stop button; StartUnitTest does nothing while it is true.
	/// </summary>
	public bool stop;


	/// <summary>
	/// On-screen log text, with one line appended per connection-state change.
	/// </summary>
	private string _lable=string.Empty;

	private Color orginalBackgroundColor;



	public enum BACKGROUND_COLOR{
		NORMAL,
		GREEN,
		YELLOW,
		RED
	}


	void Start () {
		orginalBackgroundColor = Camera.main.backgroundColor;

		NetworkResponseManager.GetRPCEvent <RPC_LS_ClientDatabaseInit>(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent+=OnRPCReceived;

		LIVE_TCP_Connection_LS.instance.eventConnectionState += OnConnectionStateChanged;

	}

	/// <summary>
	/// Called from OnDestroy. The connection-state handler added in Start is not removed here.
	/// </summary>
	private void Unsubscribe(){
        NetworkResponseManager.GetRPCEvent<RPC_LS_ClientDatabaseInit>(FL_RPCTYPE.FL_RPCTYPE_LS_CLIENTDATABASE_INIT).GenericRPCEvent -= OnRPCReceived;
    }

	private void OnDestroy(){
		Unsubscribe();
	}

	private void StartUnitTest(){
		if (stop) {
			return;
		}		
		// The login request goes out by running the connection's Send coroutine on this component.
		StartCoroutine (LIVE_TCP_Connection_LS.instance.Send(new RPC_LS_Player_Login (2, "123"),true));

	}

	private void OnRPCReceived(RPC_LS_ClientDatabaseInit rpc){
		StartUnitTest ();

	}

	/// <summary>
	/// CONNECTED is green, the three data-transfer states are yellow, and any other state is red.
	/// </summary>
	private void OnConnectionStateChanged(TCP_CONNECTION_STATE newState){
		switch (newState) {
		case TCP_CONNECTION_STATE.CONNECTED:
			SetBackground (BACKGROUND_COLOR.GREEN);
			break;

		case TCP_CONNECTION_STATE.DATAS_RECEIVED:
		case TCP_CONNECTION_STATE.DATAS_SEND:
		case TCP_CONNECTION_STATE.WAITING_FOR_DATA:
			SetBackground (BACKGROUND_COLOR.YELLOW);
			break;

		default:
			SetBackground (BACKGROUND_COLOR.RED);
			break;
		}

		_lable += LIVE_TCP_Connection_LS.instance.mConnectionID + ") " +newState.ToString()+"\n";

		// Each entry ends in a newline, so 55 entries split into 56 pieces and trigger the trim.
		// The trim removes 20 characters from the front, not a whole line.
		int numLines = _lable.Split (new char[]{ '\n' }).Length;
		if (numLines > 55) {
			_lable = _lable.Remove (0, 20);
		}	
		
	}


	private void SetBackground(BACKGROUND_COLOR bgcolor){
		// The color change runs through the LS connection's ScheduleCallback instead of being
		// applied here.
		LIVE_TCP_Connection_LS.instance.ScheduleCallback(() => {
			switch(bgcolor){
			case BACKGROUND_COLOR.NORMAL:
				Camera.main.backgroundColor = orginalBackgroundColor;
				break;
			case BACKGROUND_COLOR.RED:
				Camera.main.backgroundColor = new Color(0.6f,0,0);
				break;
			case BACKGROUND_COLOR.GREEN:
				Camera.main.backgroundColor = new Color(0,0.6f,0);
				break;
			case BACKGROUND_COLOR.YELLOW:
				Camera.main.backgroundColor = new Color(0.6f,0.6f,0);
				break;
			}
		});		
	}








	private void OnGUI() {

		if (GUI.Button (new Rect (10, 10, 100, 100), "start")) {
			stop=false;
			StartUnitTest ();
		}
		// Setting the flag first means a later init RPC sends no login; then the connection is
		// closed.
		if (GUI.Button (new Rect (110, 10, 100, 100), "stop")) {
			stop=true;
			LIVE_TCP_Connection_LS.instance.CloseConnection ();
		}

		GUI.Label(new Rect(10,110,300,Screen.height),_lable);

	}

}
