using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using UnityEngine.UI;

// unser singleton, wird vom connectionHandler angesprochen, wenn es zu einem timeout kommt
public class InternetManager : AsyncComponent
{
	/// <summary>
	/// The newest instance wins; Awake unregisters the old one.
	/// </summary>
	private static InternetManager _instance = null;

	// UI / Input Optionen
	[SerializeField]
	private GameObject _overlayGameObject = null;		// das aktive overlay
	[SerializeField]
	private GameObject _assetBundleErrorOverlay = null;	// assetbundle nicht geladen overlay

	[SerializeField]
	private int _timeoutInMS = 0;						// die zeit in ms, bis das overlay angezeigt wird	
	[SerializeField]
	private int _maxReconnectTries = 0;					// die anzahl der wiederverbindungen

	private Text _reconnectCounterText = null;			// der text auf dem badge
	private int _reconnectCounter = 0;					// der zähler

	private RawImage _image = null;						// das gameobject
	private NoInternetOverlay _popUp = null;			// und sein script

	private string _debugTextOutput = null;				// meldungen in der debugtextbox auf dem overlay

	private TCP_Base _serverUnableToSend = null;		// der server der sich von gestern aufhängt
	private FL_RPCBase _rpcUnableToSend = null;			// das rpc, bei dem sich der server aufgehängt hat

	/// <summary>
	/// One timeout timer per connection. The Timer callback runs on a thread-pool thread, not on
	/// the Unity main thread.
	/// </summary>
	private Dictionary<TCP_Base, System.Threading.Timer> _timeOutList = new Dictionary<TCP_Base,Timer>();
	/// <summary>
	/// Per connection, the last RPC that could not be delivered; null means nothing is pending.
	/// </summary>
	private Dictionary<TCP_Base, FL_RPCBase> _serverUnableToSendList = new Dictionary<TCP_Base, FL_RPCBase>();

    public bool isVersionCheckActive = true;

    public void ActivateAssetBundleErrorPopup()
    {
		GameObject popup = (GameObject)GameObject.Instantiate(_assetBundleErrorOverlay);
        popup.transform.SetParent(GameObject.Find("Canvas").transform);
        popup.transform.localPosition = Vector3.zero;
        popup.transform.localScale = Vector3.one;
    }

	public static InternetManager Instance
	{
		get
		{
			return _instance;
		}
	}

	private void Awake()
	{
		if(_instance != null)									// wenn ein singleton da ist, den bestehenden zerstören
		{
			// Unhooks the old instance from the overlay events so Retry and Cancel are not handled
			// twice.
			_instance.OnDestroy();
			_instance = null;
		}

		_instance = this;


		NoInternetOverlay.EventOnRetry += OnRetry;				// die events vom noInternetoverlay
		NoInternetOverlay.EventOnCancel += OnCancel;
	}

	public void OnConnectionStateChange(TCP_Base caller, TCP_CONNECTION_STATE state)
	{
		// den angesprochenen server
		switch (caller.GetServerType())
		{
		// ersteren überspringen
		case FL_SERVER.FL_SERVER_VERSION:
			if (!isVersionCheckActive)
			{
				return;
			}
			break;
		case FL_SERVER.FL_SERVER_WORLD:
		case FL_SERVER.FL_SERVER_CRAFTING:
		case FL_SERVER.FL_SERVER_DUELL:
		case FL_SERVER.FL_SERVER_TRACKING:
			return;
		}

		if(!_timeOutList.ContainsKey(caller))
		{
			// Adds the key before the switch so the indexers further down never throw
			// KeyNotFoundException.
			_timeOutList[caller] = null;
		}
			

		if(!_serverUnableToSendList.ContainsKey(caller))
		{
			_serverUnableToSendList[caller] = null;
		}
			

		// den zustand der verbindung
		switch(state)
		{
		// wieder disconnected, also kann alles resettet werden
		case TCP_CONNECTION_STATE.DISCONNECTED:
			if(_timeOutList[caller] != null)
			{
				_timeOutList[caller].Dispose();
				_timeOutList[caller] = null;
			}			
			_reconnectCounter = 0;
			break;
		// wenn eine der drei zustände eintritt, wird das rpc aufgehoben, 
		// die verbindung geschlossen und die anderen werte reseted
		// und dann das overlay freigeschaltet und dem scipt gesagt, dass das popup 
		// angezeigt werden soll
		case TCP_CONNECTION_STATE.SEND_ERROR:
		case TCP_CONNECTION_STATE.RECEIVE_TIMEOUT_REACHED:
		case TCP_CONNECTION_STATE.RECEIVE_ERROR:
			caller.CloseConnection();
			_serverUnableToSendList[caller] = caller.LastRPCUnableToSend;

			_reconnectCounter				= 0;

			// The timer is dropped without Dispose, so it can still fire; OnTimer then sees null
			// and does nothing.
			_timeOutList[caller]			= null;
		
			EnableOverlay();
			_popUp.EnablePopUp(true);

			break;
		// entweder bestätigung für eine aktive verbindung am server bekommen oder
		// die eigene anfrage geschickt
		case TCP_CONNECTION_STATE.CONNECTING:
		case TCP_CONNECTION_STATE.DATAS_SEND:
			if(_timeOutList[caller] == null)					// startet einen timer im griff
			{
				// One-shot timer: it fires once after _timeoutInMS, and -1 turns off repetition.
				_timeOutList[caller] = new Timer(OnTimer, caller, _timeoutInMS, -1);
			}
			break;
		// antwort kommt an
		case TCP_CONNECTION_STATE.DATAS_RECEIVED:
			if(_timeOutList[caller] != null)					// stoppet den timer, dispost ihn und gibt ihn auf
			{
				_timeOutList[caller].Dispose();
				_timeOutList[caller] = null;
			}
			
			if(_serverUnableToSendList[caller] != null)			// löscht das rpc, dass unzustellbar war
			{
				_serverUnableToSendList[caller] = null;
			}

			_reconnectCounter = 0;								// resetet den zähler
			// The overlay stays while any connection still holds an unsent RPC.
			DisableOverlay(caller.GetServerType());				// versucht das overlay zu zerstören, falls das möglich ist
			break;
		// server offline
		case TCP_CONNECTION_STATE.CANT_CONNECT_SERVER_OFFLINE:
		case TCP_CONNECTION_STATE.WAIT_FOR_RECONNECT:
			// Counting only happens while the overlay exists, because the counter text comes from
			// it.
			if(_reconnectCounterText)
			{
				// versuche bis max ist erreicht, wenn -1 bleibt dauerschleife
				if(_maxReconnectTries != -1 && _reconnectCounter >= _maxReconnectTries) 
				{
					// es failed, alles resetten
					caller.CloseConnection();
					_serverUnableToSendList[caller] = caller.LastRPCUnableToSend;
				
					_reconnectCounter			= 0;
				
					_timeOutList[caller]		= null;

					// No pop-up during a duel page.
					if(SingletonMonobehaviour<DuellPage>.Instance == null)
					{
						_popUp.EnablePopUp(true);
					}
					
					return;																		// überspringt den _reconnectCounter++
				}

				_reconnectCounter++;
				_reconnectCounterText.text = _reconnectCounter.ToString();
			}
			break;
		}
	}

	// ein timer wird im scheduler angesprochen, schaut ob noch in der zeit ein connect zustande kam
	// wenn nein, dann wird das overlay angezeigt.
	private void OnTimer(object obj)
	{
		// Runs the check on the main thread, since Unity objects must not be touched from the
		// timer thread. A null entry means a reply came or the connection reset.
		ScheduleCallback(() => 
		{ 
			if(_timeOutList[(TCP_Base)obj] != null) 
			{ 
				EnableOverlay(); 
			} 
		});
	}

	// auf cancel gehen wir einen schritt zurück und setzen den hard reset ab
	public void OnCancel()
	{
		InfoManager.OnRestartGame();
	}

	// steigen alle dict. ein
	public void OnRetry()
	{
		// Takes the first key only as the argument for DisableOverlay; this throws if nothing has
		// been recorded.
		Dictionary<TCP_Base, FL_RPCBase>.KeyCollection.Enumerator p = _serverUnableToSendList.Keys.GetEnumerator();
		p.MoveNext();

		// forceDisable removes the overlay even though RPCs are still pending, because they are
		// resent right below.
		DisableOverlay(p.Current.GetServerType(), true);
		_popUp.EnablePopUp(false);

		foreach(KeyValuePair<TCP_Base, FL_RPCBase> tcp in _serverUnableToSendList)
		{
			if(tcp.Value != null)
				StartCoroutine(((Base_TCP_Connection)tcp.Key).Send(tcp.Value, tcp.Value.mWaitForResponse));

		}
	}

	// instanziert das prefab und erstellt einen pointer auch das script und das bild
	private void EnableOverlay()
	{
		// Only one overlay at a time; _image stands for the live overlay.
		if(_image != null)
		{
			return;
		}

		GameObject go = (GameObject)GameObject.Instantiate(_overlayGameObject);
		_popUp = go.GetComponent<NoInternetOverlay>();
		_image = go.GetComponent<RawImage>();

		// Uses the pop-up canvas if there is one, otherwise the scene object named "Canvas".
		Transform canvasTransform = (SingletonMonobehaviour<PopUpCanvas>.Instance != null) ? SingletonMonobehaviour<PopUpCanvas>.Instance.transform : GameObject.Find("Canvas").transform;
		_image.transform.SetParent(canvasTransform);
		_image.GetComponent<RectTransform>().offsetMax = new Vector2(0,0);
		_image.GetComponent<RectTransform>().offsetMin = new Vector2(0,0);
		_image.transform.localPosition = new Vector3(_image.transform.localPosition.x, _image.transform.localPosition.y, 0);
		_image.transform.localScale = Vector3.one;

		MainMenuHolder.Instance.ActiveOverlay (true);

		_reconnectCounterText = go.GetComponentInChildren<Text>();
	}

	// zerstört das overlay
	private void DisableOverlay(FL_SERVER serverType, bool forceDisable = false)
	{
		if(GetAmountRPCsUnableToSend() != 0 && !forceDisable)
			return;

		if(_image != null)
		{
			GameObject.Destroy(_image.gameObject);
			MainMenuHolder.Instance.ActiveOverlay (false);
		}
	}

	// der schaut, wieviele rpcs der algoritmus noch versuchen muss zu schicken
	private int GetAmountRPCsUnableToSend()
	{
		int amount = 0;
		foreach(KeyValuePair<TCP_Base, FL_RPCBase> tcp in _serverUnableToSendList)
		{
			if(tcp.Value != null)
				amount ++;

		}
		return amount;
	}

	private void OnDestroy()
	{
		NoInternetOverlay.EventOnRetry -= OnRetry;
		NoInternetOverlay.EventOnCancel -= OnCancel;
	}
    
}
