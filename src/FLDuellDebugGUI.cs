/*
 * A debug panel for a duel server: it logs the debugging text of each received RPC into a scroll
 * view, and it draws IMGUI controls that send connect, map-load-finished, end-turn and
 * input-response messages for two test players. Start adds a handler to each of eight RPC events,
 * and OnDestroy removes the same handlers. Every handler feeds _addLog, which starts the static
 * AddLog coroutine. AddLog reaches the log view through the static instance set in Awake, so it
 * depends on Awake having run. Outgoing messages all go through
 * DEV_TCP_Connection_DS.instance.Send.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

[ExecuteInEditMode]
public class FLDuellDebugGUI : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake; if several components exist, the last one to wake is the one AddLog
	/// writes to.
	/// </summary>
	public static FLDuellDebugGUI instance = null;
	
	/// <summary>
	/// idPlayer1 starts at 0 and idPlayer2 at 2; the text fields in OnGUI change them, and they
	/// become the player ids in the messages sent.
	/// </summary>
	uint idPlayer1;
	uint idPlayer2 = 2;

	/// <summary>
	/// Read by sendRPC_InputResponse_P2 as comma-separated integers: first an id, then any number
	/// of targets.
	/// </summary>
	public Text TxtInputResponseP1 = null;
	public Text TxtDuelId = null;

	public ScrollRect logElement = null;
	/// <summary>
	/// Each timestamped line is added here as well as to the on-screen text; nothing in this class
	/// removes entries.
	/// </summary>
	private static List<string> log = new List<string>();
	
	
	public FLDuellDebugGUI() {
	}
	
	void Awake() {
		instance = this;
	}

	void Start ()
	{
		//Listen to actions
		NetworkResponseManager.GetRPCEvent<RPC_Received_State> (FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += new GenericRPCDelegate<RPC_Received_State>(OnRpcReceived);
		NetworkResponseManager.GetRPCEvent<RPC_DS_Loop_Init> (FL_RPCTYPE.FL_RPCTYPE_DS_LOOP_INIT).GenericRPCEvent += new GenericRPCDelegate<RPC_DS_Loop_Init>(OnRpcReceived);
		NetworkResponseManager.GetRPCEvent<RPC_DS_Action> (FL_RPCTYPE.FL_RPCTYPE_DS_ACTION).GenericRPCEvent += new GenericRPCDelegate<RPC_DS_Action>(OnRpcReceived);
		NetworkResponseManager.GetRPCEvent<RPC_DS_Action_Ability> (FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_ABILITY).GenericRPCEvent += new GenericRPCDelegate<RPC_DS_Action_Ability>(OnRpcReceived);
		NetworkResponseManager.GetRPCEvent<RPC_DS_Action_Request_ActivateGUID> (FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_INPUTREQUEST_ACTIVATEGUID).GenericRPCEvent += new GenericRPCDelegate<RPC_DS_Action_Request_ActivateGUID>(OnRpcReceived);
		NetworkResponseManager.GetRPCEvent<RPC_DS_Action_MoveGUID> (FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_MOVEGUID).GenericRPCEvent += new GenericRPCDelegate<RPC_DS_Action_MoveGUID>(OnRpcReceived);
		NetworkResponseManager.GetRPCEvent<RPC_DS_Action_EndOfMatch> (FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_ENDOFMATCH).GenericRPCEvent += new GenericRPCDelegate<RPC_DS_Action_EndOfMatch>(OnRpcReceived);
		NetworkResponseManager.GetRPCEvent<RPC_DS_Action_InputResponse> (FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_INPUTRESPONSE).GenericRPCEvent += new GenericRPCDelegate<RPC_DS_Action_InputResponse>(OnRpcReceived);

    }

	/// <summary>
	/// Removes the same delegates Start added; each method-group conversion picks the OnRpcReceived
	/// overload that matches the event's type.
	/// </summary>
	void OnDestroy ()
	{
		NetworkResponseManager.GetRPCEvent<RPC_Received_State> (FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= OnRpcReceived;
		NetworkResponseManager.GetRPCEvent<RPC_DS_Loop_Init> (FL_RPCTYPE.FL_RPCTYPE_DS_LOOP_INIT).GenericRPCEvent -= OnRpcReceived;
		NetworkResponseManager.GetRPCEvent<RPC_DS_Action> (FL_RPCTYPE.FL_RPCTYPE_DS_ACTION).GenericRPCEvent -= OnRpcReceived;
		NetworkResponseManager.GetRPCEvent<RPC_DS_Action_Ability> (FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_ABILITY).GenericRPCEvent -= OnRpcReceived;
		NetworkResponseManager.GetRPCEvent<RPC_DS_Action_Request_ActivateGUID> (FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_INPUTREQUEST_ACTIVATEGUID).GenericRPCEvent -= OnRpcReceived;
		NetworkResponseManager.GetRPCEvent<RPC_DS_Action_MoveGUID> (FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_MOVEGUID).GenericRPCEvent -= OnRpcReceived;
		NetworkResponseManager.GetRPCEvent<RPC_DS_Action_EndOfMatch> (FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_ENDOFMATCH).GenericRPCEvent -= OnRpcReceived;
		NetworkResponseManager.GetRPCEvent<RPC_DS_Action_InputResponse> (FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_INPUTRESPONSE).GenericRPCEvent -= OnRpcReceived;
	}
	
	/// <summary>
	/// The overloads differ only in their parameter type; each one logs the message's debugging
	/// text.
	/// </summary>
	void OnRpcReceived (RPC_Received_State rpc)
	{
		_addLog(rpc.getDataForDebugging());
	}
	
	void OnRpcReceived (RPC_DS_Loop_Init rpc)
	{
		_addLog(rpc.getDataForDebugging());
	}
	
	void OnRpcReceived (RPC_DS_Action rpc)
	{
		_addLog(rpc.getDataForDebugging());
	}
	
	void OnRpcReceived (RPC_DS_Action_Ability rpc)
	{
		_addLog(rpc.getDataForDebugging());
	}
	
	void OnRpcReceived (RPC_DS_Action_Request_ActivateGUID rpc) {
		_addLog(rpc.getDataForDebugging());
	}
	
	void OnRpcReceived (RPC_DS_Action_MoveGUID rpc) {
		_addLog(rpc.getDataForDebugging());
	}
	
	void OnRpcReceived (RPC_DS_Action_EndOfMatch rpc) {
		_addLog(rpc.getDataForDebugging());
	}
	
	void OnRpcReceived (RPC_DS_Action_InputResponse rpc) {
		_addLog(rpc.getDataForDebugging());
	}

	/// <summary>
	/// Example: the text "7,3,4" yields a synthetic ActivateGUID request with parameter 7 and a
	/// response from idPlayer2 with targets 3 and 4. The field is cleared before parsing, and a
	/// non-numeric or empty part makes Convert.ToInt32 throw before anything is sent.
	/// </summary>
	public void sendRPC_InputResponse_P2()
	{
		if (TxtInputResponseP1 != null)
		{
			string[] splitString = TxtInputResponseP1.text.Split(',');
			TxtInputResponseP1.text = string.Empty;

			int id = Convert.ToInt32(splitString[0]);
			RPC_DS_Action originalRequest = new RPC_DS_Action(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_ACTIVATEGUID,0);
			List<int> origintalRequestParams = new List<int>();
			origintalRequestParams.Add(id);
			RPC_DS_Action_InputResponse response = new RPC_DS_Action_InputResponse(idPlayer2, originalRequest, origintalRequestParams);

			for (int i = 1; i < splitString.Length; i++)
			{
				response.targets.Add(Convert.ToInt32(splitString[i]));
			}

			DEV_TCP_Connection_DS.instance.Send(response, false);
		
		}
	}
	
	/// <summary>
	/// Sends a turn-end action on behalf of idPlayer2.
	/// </summary>
	public void sendRPC_EndTurn_P2()
	{
		
		RPC_DS_Action rpc = new RPC_DS_Action(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_END,idPlayer2);
		DEV_TCP_Connection_DS.instance.Send(rpc, false);
	}
	
	/// <summary>
	/// Runs as a coroutine on this component so AddLog can wait for the end of the frame between
	/// steps.
	/// </summary>
	void _addLog(string s)
	{
		StartCoroutine(AddLog(s));
	}

	/// <summary>
	/// Goes through the same path as any other entry, so the separator also gets a timestamp
	/// prefix.
	/// </summary>
	public void addSeperatorToLog () {
		string s = "-----------------------------------------------------\n";
		_addLog(s);
	}

	public static IEnumerator AddLog (string l) {
		// Example: at Time.time 12.5, the message "x" becomes "12.5) x\n".
		l = Time.time + ") " + l + '\n';
		log.Add(l);
		if (instance.logElement != null) {
			instance.logElement.content.GetComponent<Text> ().text += l;
		}
		if (instance.logElement == null) {
			yield break;
		}
		// The text ends with '\n', so Split returns one more part than there are lines; three
		// lines give four parts and a count of 3.
		int count = instance.logElement.content.GetComponent<Text> ().text.Split ('\n').Length-1;

		yield return new WaitForEndOfFrame ();

		// Each line gets 18 units of height, so three lines give a content height of 54.
		float newHeight = (count * 18);
		instance.logElement.content.GetComponent<RectTransform> ().sizeDelta = new Vector2 (0.0f, newHeight);

		yield return new WaitForEndOfFrame ();

		// Sets the vertical scrollbar to 0 after the resize has had a frame to apply.
		instance.logElement.verticalScrollbar.GetComponent<Scrollbar> ().value = 0;
		yield return 0;
	}

	void OnGUI () {

		// If reading the connection state throws, for example because no connection instance
		// exists, only "DS: " is shown.
		try {
			GUI.Label(new Rect(Screen.width * 0.5f - 100, 5, 200, 50), "DS: " + DEV_TCP_Connection_DS.instance.getState());
		} catch {
			GUI.Label(new Rect(Screen.width * 0.5f - 100, 5, 200, 50), "DS: ");
		}
		
		// Empty or non-numeric text keeps the previous id.
		if (uint.TryParse(GUI.TextField(new Rect(5, 5, 100, 20), idPlayer1.ToString()), out uint typedId1))
			idPlayer1	= typedId1;
		// A missing TxtDuelId throws. Text that does not parse as a duel id is sent as 0, and the
		// field is reset to "0".
		if (GUI.Button(new Rect(5, 30, 130, 30), "connectP1")) {
			
			if (TxtDuelId == null){
				throw new System.NullReferenceException("Assign Input Field: Duel ID to join, sucker.");
			}
			
			uint idDuel = 0;
			if (uint.TryParse (TxtDuelId.text, out idDuel) == false) {
				Debug.LogError("Wrong DuelID Input, setting to 0 now!");
				TxtDuelId.text = "0";
			}
			
			RPC_DS_Client_Connect rpc   = new RPC_DS_Client_Connect(idPlayer1, idDuel, DECK_TYPE.FIGHTLINGS, 1, 0, 0);
			DEV_TCP_Connection_DS.instance.Send(rpc, false);
		}
		
		if (GUI.Button(new Rect(5, 70, 130, 30), "finishMapLoadP1")) { 
			// Reports that player 1 has finished loading the map, using the loop-ready action.
			RPC_DS_Action rpc = new RPC_DS_Action(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_LOOP_READY, idPlayer1);
			DEV_TCP_Connection_DS.instance.Send(rpc, false);
		}
		
		// The x position of Screen.width - 105 keeps this 100-wide field 5 px from the right edge;
		// input that fails to parse leaves idPlayer2 unchanged.
		if (uint.TryParse(GUI.TextField(new Rect(Screen.width - 100 - 5, 5, 100, 20), idPlayer2.ToString()), out uint typedId2))
			idPlayer2	= typedId2;
		// Follows the same steps as connectP1, but sends idPlayer2.
		if (GUI.Button(new Rect(Screen.width - 130 - 5, 30, 130, 30), "connectP2")) {
			
			if (TxtDuelId == null){
				throw new System.NullReferenceException("Assign Input Field: Duel ID to join, sucker.");
			}
			
			uint idDuel = 0;
			if (uint.TryParse (TxtDuelId.text, out idDuel) == false) {
				Debug.LogError("Wrong DuelID Input, setting to 0 now!");
				TxtDuelId.text = "0";
			}
			
			RPC_DS_Client_Connect rpc   = new RPC_DS_Client_Connect(idPlayer2, idDuel, DECK_TYPE.FIGHTLINGS, 1, 0, 0);
			DEV_TCP_Connection_DS.instance.Send(rpc, false);
		}
		
		if (GUI.Button(new Rect(Screen.width - 130 - 5, 70, 130, 30), "finishMapLoadP2")) { 
			RPC_DS_Action rpc = new RPC_DS_Action(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_LOOP_READY, idPlayer2);
			DEV_TCP_Connection_DS.instance.Send(rpc, false);
		}
	}
}
