/*
 * Developer panel that fakes a player's longitude and latitude and sends them to the world server
 * as RPC_WS_Spawnables_Get requests. Positions come from the on-screen arrow buttons or from one
 * of three bot coroutines: a spiral, a one-step square cycle, or random points in a bounding box.
 * Connection-state events and RPC_Received_State replies drive guiState. A send locks it, a
 * successful SPAWNABLES_GET reply unlocks it and sets positionDataReceived, and a lost connection
 * unlocks it and asks the running bot to resend its last position. The camera background color
 * mirrors the connection state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;




public class DEV_FLWorldMovementGUI : AsyncComponent {

	/// <summary>
	/// Set in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static DEV_FLWorldMovementGUI instance;
	public bool debug=false;	

	private enum GUI_STATE {
		UNLOCKED,
		LOCKED
	};

	/// <summary>
	/// Set LOCKED by sendCurrentPosition, by WAIT replies and by non-failure connection states. Set
	/// UNLOCKED by a successful SPAWNABLES_GET reply, by failure states and by the stop BOT button.
	/// </summary>
	private GUI_STATE guiState;

	/// <summary>
	/// Read by PrintStatusWindow only when not null; cleared on a connection failure.
	/// </summary>
	private RPC_Received_State rpc;

	/// <summary>
	/// When false, connection-state changes only reset the background to NORMAL and leave guiState
	/// and botResendPosition untouched.
	/// </summary>
	public bool lockGui = true;

	public uint player_id;

	private enum WORKING_STATE {
		INVALIDE,
		BOT_SPIRAL_MOVING,
		BOT_CYCLE_MOVING,
		BOT_BBOX_RANDOM,
		COUNT
	};
	/// <summary>
	/// Each bot coroutine loops only while this holds its own value. Setting it elsewhere, through
	/// stop BOT or by starting another bot, ends the running one at its next loop check.
	/// </summary>
	private WORKING_STATE current_state;

	public bool botSpiralMoving;
	/// <summary>
	/// Set on a connection failure; the running bot consumes it by resending the unchanged position
	/// once before moving on.
	/// </summary>
	private bool botResendPosition;

	public bool botCycleMoving;
	private enum MOVEMENT_DIRECTION{
		INVALIDE,
		RIGHT,
		DOWN,
		LEFT,
		UP,
		COUNT
	};

	private enum SPIRAL_BOT_STATE{
		MOVE_LEFT,
		MOVE_DOWN,
		MOVE_RIGHT,
		MOVE_UP
	};


	[Header("World Position")]
	public double playerXAsLon=13.29727;

	public double playerYAsLat=52.50434;

	/// <summary>
	/// Degrees added to or subtracted from one coordinate per manual or bot step.
	/// </summary>
	public double movementSteps=0.0005;

	private bool sendCatchResultToServer;

	/// <summary>
	/// Cleared by sendCurrentPosition and set by a successful SPAWNABLES_GET reply; the
	/// bounding-box bot polls it once per second.
	/// </summary>
	private bool positionDataReceived;
	private RPC_WS_Portal_Catched portalCatched;

	/// <summary>
	/// Four comma-separated numbers in the order fromLon, fromLat, toLon, toLat, parsed when the
	/// bounding-box bot starts and editable in a GUI text field.
	/// </summary>
	[Header("Bounding Box Bot")]
	private string boundingBoxAsString = "6.35,47.44,14.61,54.47";

	private float ButtonHeight=100;
	private float ButtonWidth=160;

	private Camera mainCamera;
	/// <summary>
	/// Captured in Start so that BACKGROUND_COLOR.NORMAL can restore it.
	/// </summary>
	private Color orginalBackgroundColor;

	// DEFAULTS
	private DEV_GeoPosition torlerixOffice = new DEV_GeoPosition ("torlerixOffice", 13.29727, 52.50434);
	private DEV_GeoPosition firstTesterHome = new DEV_GeoPosition ("First Tester Home", 13.49295, 52.43719);
	private DEV_GeoPosition secondTesterHome = new DEV_GeoPosition ("Second Tester Home", 13.39033, 51.64713);



    private void Awake()
    {
		instance = this;
    }
	void Start () {
		mainCamera = Camera.main;
		orginalBackgroundColor = Camera.main.backgroundColor;

		// Stays red until the first connection-state event changes it.
		SetBackground (BACKGROUND_COLOR.RED);
		DEV_TCP_Connection_WS.instance.eventConnectionState += OnConnectionStateChange;

		// Each subscription here is removed in OnDestroy; the handleRPC overload is picked by the
		// event's RPC type.
		NetworkResponseManager.GetRPCEvent<RPC_WS_Spawnables_Respond>(FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_RESPOND).GenericRPCEvent+=handleRPC;
		NetworkResponseManager.GetRPCEvent<RPC_WS_Portal_Catchable>(FL_RPCTYPE.FL_RPCTYPE_WS_PORTAL_CATCHABLE).GenericRPCEvent+=handleRPC;
		NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent+=handleRPC;
	}
	private void OnDestroy(){
		NetworkResponseManager.GetRPCEvent<RPC_WS_Spawnables_Respond>(FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_RESPOND).GenericRPCEvent-=handleRPC;
		NetworkResponseManager.GetRPCEvent<RPC_WS_Portal_Catchable>(FL_RPCTYPE.FL_RPCTYPE_WS_PORTAL_CATCHABLE).GenericRPCEvent-=handleRPC;
		NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent-=handleRPC;

		DEV_TCP_Connection_WS.instance.eventConnectionState -= OnConnectionStateChange;

	}


	/// <summary>
	/// Every two seconds, draws a uniformly random point inside the box and sends it, then waits
	/// for the success reply. Example: from 6.35 to 14.61 with NextDouble 0.5 gives 0.5 * 8.26 +
	/// 6.35 = 10.48.
	/// </summary>
	IEnumerator BotBoundingBoxRandom(double fromLonAsX, double fromLatAsY, double toLonAsX, double toLatAsY){
		current_state = WORKING_STATE.BOT_BBOX_RANDOM;

		System.Random r = new System.Random();

		// The loop ends once current_state changes, so "stop BOT" or starting another bot ends
		// this one at its next check. After a disconnect (botResendPosition) the same position is
		// sent once more before a new random point is drawn.
		while (current_state == WORKING_STATE.BOT_BBOX_RANDOM) {

			if (! botResendPosition) {
				yield return new WaitForSeconds (2);
				playerXAsLon = (r.NextDouble () * (toLonAsX - fromLonAsX) + fromLonAsX);
				playerYAsLat = (r.NextDouble () * (toLatAsY - fromLatAsY) + fromLatAsY);
			} else {
				botResendPosition = false;
			}

			UnityEngine.Debug.Log ("sendCurrentPosition");
			sendCurrentPosition ();

			// Polls once per second; current_state is checked again only after this wait ends.
			while (!positionDataReceived) {
				yield return new WaitForSeconds (1);
				UnityEngine.Debug.Log ("sendCurrentPosition wait");
			}
			UnityEngine.Debug.Log ("sendCurrentPosition DONE");
		
		}
		yield return 0;
	}

	/// <summary>
	/// Moves one step right, down, left, then up, which traces a one-step square and returns to the
	/// start every four sends. There is no wait after a send: sendCurrentPosition sets LOCKED, so
	/// the next pass waits in two-second slices until the reply unlocks the GUI.
	/// </summary>
	IEnumerator BotCycleMoving(){
		current_state = WORKING_STATE.BOT_CYCLE_MOVING;

		MOVEMENT_DIRECTION movingDirection = MOVEMENT_DIRECTION.INVALIDE;

		while (current_state==WORKING_STATE.BOT_CYCLE_MOVING) {

			if (this.guiState == GUI_STATE.LOCKED) {
				yield return new WaitForSeconds (2);
				continue;
			}
			// After a disconnect, the unchanged position is resent and the bot pauses three
			// seconds instead of moving.
			if (botResendPosition) {
				botResendPosition = false;
				sendCurrentPosition ();
				yield return new WaitForSeconds (3);
				continue;
			}


			// CHANGING DIRECTION
			if (movingDirection < MOVEMENT_DIRECTION.UP) {
				movingDirection += 1;
			} else {
				movingDirection = MOVEMENT_DIRECTION.RIGHT;
			}

			switch (movingDirection) {
			case MOVEMENT_DIRECTION.RIGHT:
				playerXAsLon += movementSteps;
				break;
			case MOVEMENT_DIRECTION.DOWN:
				playerYAsLat -= movementSteps;
				break;
			case MOVEMENT_DIRECTION.LEFT:
				playerXAsLon -= movementSteps;
				break;
			case MOVEMENT_DIRECTION.UP:
				playerYAsLat += movementSteps;
				break;
			}


			sendCurrentPosition ();
		}
		yield return 0;
	}

	/// <summary>
	/// Walks a square spiral outward. The leg length starts at 1 and grows by one after every two
	/// turns: 1 right, 1 down, 2 left, 2 up, 3 right, 3 down, and so on. Each step is sent and
	/// followed by a three-second pause, and while locked the bot waits in one-second slices.
	/// </summary>
	IEnumerator BotSpiralMoving(){
		current_state = WORKING_STATE.BOT_SPIRAL_MOVING;

		SPIRAL_BOT_STATE botState = SPIRAL_BOT_STATE.MOVE_RIGHT;
		int countStepsCurrent = 0;
		int countStepsTotal = 1;
		int directionSwitches = 0;

		while (current_state==WORKING_STATE.BOT_SPIRAL_MOVING) {

			if (this.guiState == GUI_STATE.LOCKED) {
				yield return new WaitForSeconds (1);
				continue;
			}
			if (botResendPosition) {
				botResendPosition = false;
				sendCurrentPosition ();
				yield return new WaitForSeconds (3);
				continue;
			}


			switch (botState) {
			case SPIRAL_BOT_STATE.MOVE_RIGHT:
				playerXAsLon += movementSteps;
				break;
			case SPIRAL_BOT_STATE.MOVE_DOWN:
				playerYAsLat -= movementSteps;
				break;
			case SPIRAL_BOT_STATE.MOVE_LEFT:
				playerXAsLon -= movementSteps;
				break;
			case SPIRAL_BOT_STATE.MOVE_UP:
				playerYAsLat += movementSteps;
				break;
			}

			countStepsCurrent++;
			// A leg is complete, so the bot turns clockwise on the map: right, down, left, up.
			if (countStepsCurrent == countStepsTotal) {
				countStepsCurrent = 0;

				switch (botState) {
				case SPIRAL_BOT_STATE.MOVE_RIGHT:
					botState = SPIRAL_BOT_STATE.MOVE_DOWN;
					break;
				case SPIRAL_BOT_STATE.MOVE_DOWN:
					botState = SPIRAL_BOT_STATE.MOVE_LEFT;
					break;
				case SPIRAL_BOT_STATE.MOVE_LEFT:
					botState = SPIRAL_BOT_STATE.MOVE_UP;
					break;
				case SPIRAL_BOT_STATE.MOVE_UP:
					botState = SPIRAL_BOT_STATE.MOVE_RIGHT;
					break;
				}

				directionSwitches++;


				// Two turns share one leg length; for example, after right 1 and down 1 the total
				// becomes 2.
				if (directionSwitches == 2) {
					directionSwitches=0;
					countStepsTotal++;
				}

			}




			sendCurrentPosition ();
			yield return new WaitForSeconds (3);
		}
		yield break;
	}


	/// <summary>
	/// The color is applied inside a callback passed to ScheduleCallback rather than at once. RED,
	/// GREEN and YELLOW use 0.6 channel intensity, and NORMAL restores the color saved in Start.
	/// </summary>
	private void SetBackground(BACKGROUND_COLOR bgcolor){
		ScheduleCallback(() => {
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






	/// <summary>
	/// Colors the background red on failure, yellow while connecting, green when connected and
	/// normal once data is received; any other state leaves the color unchanged.
	/// </summary>
	private void OnConnectionStateChange(TCP_CONNECTION_STATE state){

		if (debug) {
			Debug.Log ("DEV_FLWorldMovementGUI OnConnectionStateChange occurs: " + state);
		}

		switch (state) {
		case TCP_CONNECTION_STATE.CANT_CONNECT_SERVER_OFFLINE:
		case TCP_CONNECTION_STATE.RECEIVE_TIMEOUT_REACHED:
		case TCP_CONNECTION_STATE.RECEIVE_ERROR:
		case TCP_CONNECTION_STATE.DISCONNECTED:
			SetBackground (BACKGROUND_COLOR.RED);
			break;
		case TCP_CONNECTION_STATE.CONNECTING:
			SetBackground (BACKGROUND_COLOR.YELLOW);
			break;
		case TCP_CONNECTION_STATE.CONNECTED:
			SetBackground (BACKGROUND_COLOR.GREEN);
			break;
		case TCP_CONNECTION_STATE.DATAS_RECEIVED:
			SetBackground (BACKGROUND_COLOR.NORMAL);
			break;
		}


		// With lockGui off, the color set above is replaced by NORMAL and guiState is not touched.
		if (! lockGui) {

			if (debug) {
				Debug.Log ("DEV_FLWorldMovementGUI: Skipping GUI lock on OnConnectionStateChange occurs: " + state);
			}


			SetBackground (BACKGROUND_COLOR.NORMAL);
			return;
		}

		// Failure states unlock the GUI and flag a resend so a running bot repeats its last
		// position; every other state locks the GUI.
		switch (state) {
		case TCP_CONNECTION_STATE.RECEIVE_TIMEOUT_REACHED:
		case TCP_CONNECTION_STATE.RECEIVE_ERROR:
		case TCP_CONNECTION_STATE.DISCONNECTED:
		case TCP_CONNECTION_STATE.CANT_CONNECT_SERVER_OFFLINE:
			guiState = GUI_STATE.UNLOCKED;
			rpc = null;
			botResendPosition = true;
			break;
		default:
			guiState = GUI_STATE.LOCKED;
			break;
		}
	}


	public void handleRPC(RPC_WS_Spawnables_Respond rpc){
		Debug.LogWarning ("DEV_FLWorldMovementGUI RPC_WS_Spawnables_Respond" + rpc.getDataForDebugging ());
		return;
	}
	/// <summary>
	/// Only SPAWNABLES_GET replies change the lock. Either WAIT state keeps it locked, success
	/// unlocks it and lets the bounding-box bot continue, and other receive states are ignored. A
	/// PORTAL_CATCHED receipt only sets sendCatchResultToServer.
	/// </summary>
	public void handleRPC(RPC_Received_State rpc){
		Debug.LogWarning ("DEV_FLWorldMovementGUI RPC_Received_State" + rpc.getDataForDebugging ());

		switch (rpc.received_rpc) {
		case FL_RPCTYPE.FL_RPCTYPE_WS_PORTAL_CATCHED:
			sendCatchResultToServer = true;
			break;
		case FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_GET:
			switch (rpc.receive_state) {
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_WAIT_OSM:
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_WAIT_WS:
				guiState = GUI_STATE.LOCKED;
				break;
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS:
				positionDataReceived = true;
				guiState = GUI_STATE.UNLOCKED;
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Builds an RPC_WS_Portal_Catched for the offered portal and stores it in portalCatched. Each
	/// offered resource's countMaxRessources is halved in place and truncated, so 5 becomes 2.
	/// </summary>
	public void handleRPC(RPC_WS_Portal_Catchable rpc){
		Debug.LogWarning ("DEV_FLWorldMovementGUI RPC_WS_Portal_Catchable" + rpc.getDataForDebugging ());
		var result = new RPC_WS_Portal_Catched (player_id, rpc.portalID);
		for (int i = 0; i < rpc.ressource.Count; i++) {
			var res = rpc.ressource [i];
			res.countMaxRessources = (int)((float)(res.countMaxRessources) * 0.5f);

			if(res.countMaxRessources<=0){
				continue;
			}

            UnityEngine.Debug.LogError("TODO: this");
		}
		portalCatched = result;
		Debug.Log ("Finished generating portalCatched:" + portalCatched.getDataForDebugging ());
		return;
	}




	/// <summary>
	/// Runs on every GUI event. The preset buttons and coordinate fields overwrite the position
	/// directly without sending it.
	/// </summary>
	private void OnGUI() {
		if (GUI.Button (new Rect (Screen.width - 200 - 10,40,200,20), "Set to Torlerix Office")) {
			playerXAsLon = torlerixOffice.xAsLon;
			playerYAsLat = torlerixOffice.yAsLat;
		}
		if (GUI.Button (new Rect (Screen.width - 200 - 10,60,200,20), "Set to First Tester Home")) {
			playerXAsLon = firstTesterHome.xAsLon;
			playerYAsLat = firstTesterHome.yAsLat;
		}
		if (GUI.Button (new Rect (Screen.width - 200 - 10,80,200,20), "Set to Second Tester Home")) {
			playerXAsLon = secondTesterHome.xAsLon;
			playerYAsLat = secondTesterHome.yAsLat;
		}
				
		GUI.Label(new Rect(Screen.width - 250 - 10,Screen.height - 190,300,40),"Current Bot state: " + current_state);
		GUI.Label(new Rect(Screen.width - 190 - 10,Screen.height - 150,100,20),"playerXAsLon:");
		// The field shows the value with six decimals; text that fails double.TryParse leaves the
		// coordinate unchanged.
		if (double.TryParse(GUI.TextField(new Rect(Screen.width - 100 - 10,Screen.height - 170,100,20),playerXAsLon.ToString("N6")), out double typedLon))
			playerXAsLon = typedLon;
		GUI.Label(new Rect(Screen.width - 190 - 10,Screen.height - 130,100,20),"playerYAsLat:");
		if (double.TryParse(GUI.TextField(new Rect(Screen.width - 100 - 10,Screen.height - 150,100,20),playerYAsLat.ToString("N6")), out double typedLat))
			playerYAsLat = typedLat;
		
		// Ends any bot by resetting current_state, closes the world-server connection and unlocks
		// the GUI.
		if (GUI.Button (new Rect (Screen.width - 80 - 10,Screen.height - 120,80,20), "stop BOT")) {
			botCycleMoving = false;
			botSpiralMoving = false;
			current_state =  WORKING_STATE.INVALIDE;
			DEV_TCP_Connection_WS.instance.CloseConnection ();
			guiState =  GUI_STATE.UNLOCKED;
		}

		if (GUI.Button (new Rect (Screen.width - 200 - 10,Screen.height - 90,200,20), "start " + WORKING_STATE.BOT_SPIRAL_MOVING)) {
			// Started by name; the bot sets current_state itself, which ends any other running bot
			// at its next check.
			StartCoroutine ("BotSpiralMoving");
		}

		if (GUI.Button (new Rect (Screen.width - 200 - 10,Screen.height - 70,200,20), "start " +WORKING_STATE.BOT_CYCLE_MOVING)) {
			StartCoroutine ("BotCycleMoving");
		}

		if (GUI.Button (new Rect (Screen.width - 200 - 10,Screen.height - 50,200,20), "start " +WORKING_STATE.BOT_BBOX_RANDOM)) {			
			string[] boxParts = boundingBoxAsString.Split (new char[]{ ',' });
			// Anything other than four parts skips the rest of this OnGUI pass, including the
			// fields and buttons drawn below.
			if (boxParts.Length != 4)
				return;
			
			// InvariantCulture keeps '.' as the decimal separator regardless of the device locale.
			StartCoroutine(BotBoundingBoxRandom(Convert.ToDouble(boxParts[0], CultureInfo.InvariantCulture),Convert.ToDouble(boxParts[1], CultureInfo.InvariantCulture),Convert.ToDouble(boxParts[2], CultureInfo.InvariantCulture),Convert.ToDouble(boxParts[3], CultureInfo.InvariantCulture)));
		}

		if (GUI.Button (new Rect (Screen.width - 200 - 10,Screen.height - 30,60,20), "find BB")) {			
			Application.OpenURL ("http://boundingbox.klokantech.com/");
		}
		boundingBoxAsString = GUI.TextField (new Rect (Screen.width - 140 - 10, Screen.height - 30, 140, 20), boundingBoxAsString);


		PrintStatusWindow ();


		GUI.Label(new Rect(Screen.width - 100 - 70,0,100,20),"player_id:");
		GUI.Label(new Rect(Screen.width -250,20,250,20),"player pos: " + playerXAsLon+"/"+playerYAsLat);

		string player_id_string = GUI.TextField(new Rect(Screen.width - 100 - 10,0,100,20),player_id.ToString());
		player_id = Convert.ToUInt32(player_id_string);

		// While locked, the four move buttons are not drawn.
		if (guiState == GUI_STATE.LOCKED) {
			return;
		}


		// The else-if chain handles at most one move per GUI pass.
		if (GUI.Button (new Rect (0+10,(Screen.height*0.5f)-(ButtonHeight*0.5f),ButtonWidth,ButtonHeight),"LEFT")) {
			movePlayer (MOVEMENT_DIRECTION.LEFT);
		} else if (GUI.Button (new Rect (Screen.width-ButtonWidth-10,(Screen.height*0.5f)-(ButtonHeight*0.5f),ButtonWidth,ButtonHeight),"RIGHT"))  {
			movePlayer (MOVEMENT_DIRECTION.RIGHT);
		} else if (GUI.Button (new Rect ((Screen.width*0.5f)-(ButtonWidth*0.5f),0+10,ButtonWidth,ButtonHeight),"UP")) {
			movePlayer (MOVEMENT_DIRECTION.UP);
		} else if (GUI.Button (new Rect ((Screen.width*0.5f)-(ButtonWidth*0.5f),(Screen.height-10)-ButtonHeight,ButtonWidth,ButtonHeight),"DOWN")) {
			movePlayer (MOVEMENT_DIRECTION.DOWN);
		}


	}

	/// <summary>
	/// Draws the GUI state, connection state and ping list at the top left; the RPC_Received_State
	/// lines appear only when rpc is set.
	/// </summary>
	private void PrintStatusWindow(){
		GUI.Label(new Rect(0,0,Screen.width,20),"Status:");
		GUI.Label(new Rect(0,20,Screen.width,20),"GUI_STATE=" +guiState);
		GUI.Label(new Rect(0,40,Screen.width,20),"SERVER_STATE=" + DEV_TCP_Connection_WS.instance.getState());
		string value = "ping=";
		foreach (var item in DEV_TCP_Connection_WS.instance.calculatedPing) {
			value+= " " + item;
		}
		GUI.Label(new Rect(0,60,Screen.width,20),value);

		GUI.Label(new Rect(0,80,Screen.width,20),"RPC_Received_State:");
		if (rpc == null) {			
			return;
		}

		GUI.Label(new Rect(0,100,Screen.width,20),"received_rpc=" + rpc.received_rpc);
		GUI.Label(new Rect(0,120,Screen.width,20),"recvState=" + rpc.receive_state);

	}



	/// <summary>
	/// Shifts one coordinate by movementSteps and sends the new position. Unlike
	/// sendCurrentPosition, it neither locks the GUI nor clears positionDataReceived.
	/// </summary>
	private void movePlayer(MOVEMENT_DIRECTION direction){

		switch (direction) {
		case MOVEMENT_DIRECTION.LEFT:
			playerXAsLon -= movementSteps;
			break;
		case MOVEMENT_DIRECTION.RIGHT:
			playerXAsLon += movementSteps;
			break;
		case MOVEMENT_DIRECTION.UP:
			playerYAsLat += movementSteps;
			break;
		case MOVEMENT_DIRECTION.DOWN:
			playerYAsLat -= movementSteps;
			break;
		}

		RPC_WS_Spawnables_Get rpc = new RPC_WS_Spawnables_Get(player_id,playerXAsLon,playerYAsLat);
		DEV_TCP_Connection_WS.instance.SendToWS (rpc, false);
	}

	/// <summary>
	/// Locks the GUI, sends the position, and clears positionDataReceived so the bounding-box bot
	/// waits for the success reply. Every bot send goes through here.
	/// </summary>
	private void sendCurrentPosition(){
		guiState = GUI_STATE.LOCKED;
	
		RPC_WS_Spawnables_Get rpc = new RPC_WS_Spawnables_Get(player_id,playerXAsLon,playerYAsLat);
		DEV_TCP_Connection_WS.instance.SendToWS (rpc, false);

		positionDataReceived = false;
	}

}
