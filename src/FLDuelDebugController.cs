/*
 * A debug panel for a duel connection: its buttons read player and GUID values from input fields,
 * build RPCs and send them through mConnection, and every RPC that comes back is shown in a
 * scrolling text log. The handler on EventRPCReceived is added in OnEnable and removed in
 * OnDisable. When matchmaking connection data arrives, it closes the current connection, points it
 * at the duel server it was given and sends a connect request there. When an end-of-match RPC
 * arrives, it closes the connection after logging it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections;

public class FLDuelDebugController : MonoBehaviour {

    private uint PlayerID
    {
        get
        {
            // Any failure gives player 0 and logs an error, so a button still sends its request
            // rather than stopping.
            if(InputPlayerID == null)
            {
                Debug.LogError("InputPlayerID View not connected to Controller, using 0 as Player ID");
                return 0;
            }
            uint playerID;
            if(!uint.TryParse(InputPlayerID.text, out playerID))
            {
                Debug.LogError("InputPlayerID has no correct Input, using 0 as Player ID");
                return 0;
            }

            return playerID;
        }
    }

    private List<int> ActivateGUID
    {
        get
        {
            // If the field is not set, this returns an empty list. Otherwise Int32.Parse throws on
            // text that is not a single integer.
            if(InputActivateGUID == null)
            {
                Debug.LogError("InputGUID View not connected to Controller, using 0 as GUID");
                return new List<int>();
            }
            return new List<int>() {Int32.Parse(InputActivateGUID.text)};
        }
    }

    private List<int> SelectGUIDs
    {
        get
        {
            if(InputSelectGUIDs == null)
            {
                Debug.LogError("InputGUID View not connected to Controller, using 0 as GUID");
                return new List<int>();
            }
            // For example, "3,7" gives [3, 7]. Each read also clears the field, so a second read
            // parses an empty string and throws.
            string[] guidTexts = InputSelectGUIDs.text.Split(',');
            InputSelectGUIDs.text = String.Empty;
            return new List<int>(Array.ConvertAll<string, int>(guidTexts, Int32.Parse));
        }
    }

    public InputField InputPlayerID;
    public InputField InputActivateGUID;
    public InputField InputSelectGUIDs;
    public ScrollRect OutputLog;
    public Debug_TCP_Connection_DS mConnection;
    public int MaxLineCount = 200;

    private List<string> mLog = new List<string>();

    /// <summary>
    /// Used for both the matchmaking connect request and the duel-server connect request.
    /// </summary>
    private int mDeckId = 27;

    void OnEnable()
    {
        mConnection.EventRPCReceived += OnRPCRecevied;
    }

    void OnDisable()
    {
        mConnection.EventRPCReceived -= OnRPCRecevied;
    }

    #region UI Functions

    public void OnConnectClicked()
    {
        RPC_MMS_Client_Connect rpc = new RPC_MMS_Client_Connect(PlayerID, DECK_TYPE.FIGHTLINGS, mDeckId);
        mConnection.Send(rpc, false);
    }

    public void OnMapInitFinishedClicked()
    {
        RPC_DS_Action rpc = new RPC_DS_Action(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_LOOP_READY, PlayerID);
        mConnection.Send(rpc, false);
    }

    public void OnSendActivateClicked()
    {
        RPC_DS_Action action = new RPC_DS_Action(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_ACTIVATEGUID, 0);
        RPC_DS_Action_InputResponse actionResponse = new RPC_DS_Action_InputResponse(PlayerID, action, ActivateGUID);
        mConnection.Send(actionResponse, false);
    }

    public void OnSendSelectClicked()
    {
        RPC_DS_Action action = new RPC_DS_Action(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_SELECTGUIDS, 0);
        RPC_DS_Action_InputResponse actionResponse = new RPC_DS_Action_InputResponse(PlayerID, action, SelectGUIDs);
        mConnection.Send(actionResponse, false);
    }

    public void OnEndTurnClicked()
    {
        RPC_DS_Action_TurnEnd actionResponse = new RPC_DS_Action_TurnEnd(PlayerID, 0);
        mConnection.Send(actionResponse, false);
    }

    #endregion

    private void OnDSConnectionDataReceived(RPC_MMS_ConnectionData_DS rpcReceived)
    {
        // The order matters: the old connection is closed before new connection data is set, and
        // only then is the connect request sent.
        Debug.LogError("OnDSConnectionDataReceived: chance connection data");
        mConnection.CloseConnection();
        mConnection.setConnectionData(new RPC_Data_ServerConnection(FL_SERVER.FL_SERVER_DUELL, rpcReceived.ip, rpcReceived.port));
        RPC_DS_Client_Connect rpc = new RPC_DS_Client_Connect(PlayerID, rpcReceived.idDuel, DECK_TYPE.FIGHTLINGS, mDeckId, 0, 0);
        mConnection.Send(rpc, false);
    }

    private void OnRPCRecevied(FL_RPCBase rpc)
    {
        // Connection data is handled before logging, and end of match is handled after it, so the
        // closing RPC still reaches the log.
        switch(rpc.typ)
        {
            case FL_RPCTYPE.FL_RPCTYPE_MMS_CONNECTIONDATA_DS:
                OnDSConnectionDataReceived((RPC_MMS_ConnectionData_DS)rpc);
                break;
            default:
                break;
        }


        //print to log
        string newLog = Time.time + ") " + rpc.getDataForDebugging() + "\n";
        if(OutputLog != null)
        {
            // newLog ends in "\n", so splitting adds a trailing empty entry. Trimming keeps at
            // most MaxLineCount + 1 entries: with 200 and 205 entries, the first 4 are removed.
            string[] logLines = newLog.Split('\n');
            mLog.AddRange(logLines);
            mLog.RemoveRange(0, Mathf.Max(0, mLog.Count - MaxLineCount - 1));

            Text outputText = OutputLog.content.GetComponent<Text>();
            outputText.text = string.Join("\n", mLog.ToArray());

            // Height is estimated per entry. For example, fontSize 14 and lineSpacing 1 give 16
            // units per entry.
            int totalHeight = mLog.Count * (outputText.fontSize + Mathf.CeilToInt(outputText.lineSpacing * 2));
            OutputLog.content.sizeDelta = new Vector2(0, totalHeight);
            StartCoroutine(UpdateScrollBar());

        }
        else
        {
            Debug.LogWarning("No Output Log linked, logging throught console now:");
            Debug.Log(rpc.getDataForDebugging());
        }


        switch(rpc.typ)
        {
            case FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_ENDOFMATCH:
                mConnection.CloseConnection();
                break;
            default:
                break;
        }
    }

    IEnumerator UpdateScrollBar()
    {
        // Waiting for the end of the frame lets the resized content lay out before the scrollbar
        // is moved.
        yield return new WaitForEndOfFrame();
        OutputLog.verticalScrollbar.value = 0f;
    }



}
