/*
 * Shows modal popups (info, question, pause, buy, purchase, reconnection and notification boxes)
 * and turns server status and error RPCs into such popups. Static Show methods store the accept
 * and right callbacks in shared static fields. Most then start ShowLocalInfo on GameInitializer,
 * which loads a prefab from the "system.core" asset bundle; ShowNotification instead instantiates
 * a Resources prefab directly. Both paths parent the popup to the popup canvas and fill in its
 * text, images and badges. The popup's buttons call OnButtonClicked or OnButtonRightClicked, which
 * run whichever callbacks were stored last. Instance tracks the open popup; closing plays the clip
 * in reverse, destroys the object and clears the menu overlay once no popup is tracked.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


public class InfoManager : MonoBehaviour
{
	public static Action PopUpClosed = null;
	public delegate void InfoDelegate();
	/// <summary>
	/// Callback for the accept or left button. It is static, so every Show call overwrites it, and
	/// any popup's button runs the one set by the most recent Show.
	/// </summary>
	static InfoDelegate onInfoEvent = null;
	/// <summary>
	/// Callback for the right or cancel button. Only ShowBuyOfferDialog, ShowQuestion and ShowPause
	/// assign it; the other Show methods leave the earlier value in place.
	/// </summary>
	static InfoDelegate OnInfoEventRight = null;

	/// <summary>
	/// The popup treated as open. ShowLocalInfo reuses it when non-null, filling the existing popup
	/// with new content instead of loading another prefab; closing sets it back to null.
	/// </summary>
	public static InfoManager Instance = null;

	public Text infoText = null;
	public Text infoHeader = null;
	public RawImage infoImage = null;
	public Text infoAdditional = null;

	public Text leftAnswer = null;
	public Text rightAnswer = null;

	[SerializeField]
	private Button _acceptButton = null;

	[SerializeField]
	private RawImage _additionalImage = null;

	[Header("SHOP RELATED")]
	public OfferBadge OfferBadge;
	public GameObject AdditionalBadge;
	public Text AdditionalBadgeText;

	/// <summary>
	/// Takes an accept callback only; the texture goes to the main info image, and the accept
	/// button is left interactable.
	/// </summary>
	public static void ShowPurchased(string info, string header = "emptyHeader", string additional = "", InfoDelegate onAccept = null, Texture2D texture = null) {
		onInfoEvent = onAccept;
		GameInitializer.Instance.StartCoroutine(ShowLocalInfo(info, header, additional, "HardCurrencySuccessBuyPopUp.prefab", true, true, string.Empty, string.Empty, texture));
	}

	/// <summary>
	/// The promotion type ends up on OfferBadge and the badge text on AdditionalBadge; a null or
	/// empty badge text leaves that badge as the prefab has it.
	/// </summary>
	public static void ShowBuyOfferDialog(string info, string header = "emptyHeader", string additional = "", InfoDelegate onAccept = null, InfoDelegate onCancel = null, bool buttonInteractable = true, Texture2D texture = null, Texture currencyTexture = null, PROMOTION_TYPE type = PROMOTION_TYPE.PROMOTION_TYPE_INVALIDE, string additionalBadgeText = null)
	{
		onInfoEvent = onAccept;
		OnInfoEventRight = onCancel;
		GameInitializer.Instance.StartCoroutine(ShowLocalInfo(info, header, additional, "ShopOfferBuyPopUp.prefab", true, buttonInteractable, string.Empty, string.Empty, texture, currencyTexture, type, additionalBadgeText));
	}

	/// <summary>
	/// The price string is shown through the additional text field, and enoughCurrency decides
	/// whether the accept button can be pressed.
	/// </summary>
	public static void ShowBuyDialog(string info, string header = "emptyHeader", string price = "xxx", bool enoughCurrency = false, InfoDelegate onAccept = null) {
		onInfoEvent = onAccept;
		GameInitializer.Instance.StartCoroutine(ShowLocalInfo(info, header, price, "BuyDialog.prefab", true, enoughCurrency));
	}

	public static void ShowConnectionPending(string info, string header = "emptyHeader", InfoDelegate onRestart = null)
	{
		onInfoEvent = onRestart;
		GameInitializer.Instance.StartCoroutine(ShowLocalInfo(info, header, string.Empty, "ReconnectionBox.prefab"));
	}

	public static void ShowNotificationDynamic(string info, string header = "emptyHeader", string resourceName = "NotificationPopUp", InfoDelegate onAccept = null)
	{
		ShowNotification(info, header, resourceName, onAccept);
	}

	/// <summary>
	/// Unlike the other Show methods this runs synchronously: it loads the prefab from Resources
	/// and always instantiates a new popup, replacing Instance even if another popup is open, so
	/// that earlier popup is no longer reached by ClosePopUpFromExtern. No open sound is played
	/// here.
	/// </summary>
	public static void ShowNotification(string info, string header = "emptyHeader", string resourceName = "NotificationPopUp", InfoDelegate onAccept = null)
	{
		onInfoEvent = onAccept;
		GameObject Go = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(resourceName) as GameObject);
        Instance = Go.GetComponent<InfoManager>();
        if (PopUpCanvas.Instance != null)
        {
            Instance.transform.SetParent(PopUpCanvas.Instance.transform);
            // Moving the popup canvas to the last sibling draws it above its siblings.
            PopUpCanvas.Instance.gameObject.transform.SetAsLastSibling();
        }
        else
        {
            // Fallback when no PopUpCanvas singleton exists; the canvas is looked up by object
            // name.
            Instance.transform.SetParent(GameObject.Find("PopupCanvas").transform);
        }
        Instance.transform.localScale = Vector3.one;
        Instance.transform.localPosition = new Vector3(Instance.transform.localPosition.x, Instance.transform.localPosition.y, 0);
        // Zero offsets make the popup's rect match its anchor rect, so with corner anchors it
        // fills the parent.
        Instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        Instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        // Opening plays at double speed; see AnimatePopupBox.
        Instance.StartCoroutine(Instance.AnimatePopupBox(2f));
        Instance.gameObject.SetActive(true);
		MainMenuHolder.Instance.ActiveOverlay (true);
		Instance.infoText.text = info;
		Instance.infoHeader.text = header;
	}

	public static void ShowQuestion(string info, string header = "emptyHeader", string leftAnswer = "", string rightAnswer = "", InfoDelegate onInfoButtonLeft = null, InfoDelegate onInfoButtonRight = null)
	{
		onInfoEvent = onInfoButtonLeft;
		OnInfoEventRight = onInfoButtonRight;
		GameInitializer.Instance.StartCoroutine(ShowLocalInfo(info, header, string.Empty, "QuestionBox.prefab", false, true, leftAnswer, rightAnswer));
	}

	public static void ShowPause(string info, string header = "emptyHeader", InfoDelegate onInfoButtonLeft = null, InfoDelegate onInfoButtonRight = null)
	{
		onInfoEvent = onInfoButtonLeft;
		OnInfoEventRight = onInfoButtonRight;
		GameInitializer.Instance.StartCoroutine(ShowLocalInfo(info, header, string.Empty, "PauseBox.prefab", false, true, string.Empty, string.Empty));
	}
	
	public static void ShowInfo(string info, string header = "emptyHeader", InfoDelegate onInfoFinished = null) 
	{
		onInfoEvent = onInfoFinished;
		GameInitializer.Instance.StartCoroutine(ShowLocalInfo(info, header, string.Empty, "InfoBox.prefab"));
	}

	public void OnButtonClicked()
	{
		// Only invokes the stored callback; it does not close the popup itself.
		if (onInfoEvent != null)
			onInfoEvent();
	}

	public void OnButtonRightClicked()
	{
		if (OnInfoEventRight != null)
			OnInfoEventRight();
	}

	public void ClosePopupBox()
	{
		StartCoroutine(AnimateClosePopupBox(2f));
		// Instance is cleared only when it is this popup, so closing an older popup does not drop
		// the reference to a newer one.
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// Instance is cleared at once, before the close animation ends, so a Show called meanwhile
	/// builds a new popup rather than refilling the one being destroyed. Passing true skips turning
	/// the menu overlay off at the end of the close animation.
	/// </summary>
	public static void ClosePopUpFromExtern(bool sendPopUpClosed = false)
	{
		if (Instance)
		{
			Instance.StartCoroutine(Instance.AnimateClosePopupBox(2f, sendPopUpClosed));
			Instance = null;
		}
	}

	/// <summary>
	/// Subscribes with +=, so it has to run before these RPCs arrive; calling it twice registers
	/// each handler twice and every popup appears twice.
	/// </summary>
	public static void Init()
	{
		NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += OnRPCReceive;

		NetworkResponseManager.GetRPCEvent<RPC_Statuswindow>(FL_RPCTYPE.FL_RPCTYPE_STATUSWINDOW).GenericRPCEvent += OnStatusWindow;
	}

	static void OnStatusWindow(RPC_Statuswindow rpc)
	{
		switch (rpc.status)
		{
			// An active version shows nothing.
			case VERSION_STATUS.ACTIVE:
				break;
			case VERSION_STATUS.MAINTENANCE:
				// Keys are built from the numeric status; a status value of 2 would read
				// STATUS_WINDOW_BODY_2 and STATUS_WINDOW_HEADER_2. Accepting restarts the game;
				// the update case below differs only in its prefab.
				ShowNotification(Localization.Get("STATUS_WINDOW_BODY_" + (int)rpc.status), Localization.Get("STATUS_WINDOW_HEADER_" + (int)rpc.status), "InfoBox", OnRestartGame);
				break;
			case VERSION_STATUS.UPDATE_NEEDED:
				ShowNotification(Localization.Get("STATUS_WINDOW_BODY_" + (int)rpc.status), Localization.Get("STATUS_WINDOW_HEADER_" + (int)rpc.status), "InfoBoxWithStoreLink", OnRestartGame);
				break;
			case VERSION_STATUS.TEXT:
				// The server supplies the localization keys itself, and no callback is passed, so
				// accepting runs nothing.
				ShowNotification(Localization.Get(rpc.bodyManuel), Localization.Get(rpc.headManuel), "NotificationPopUp");
				break;
			default:
				// Any other status shows a generic box with its number put in place of [0], and
				// accepting restarts.
				ShowNotification(Localization.Get("STATUS_WINDOW_UNHANDLED_BODY").Replace("[0]", ((int)rpc.status).ToString()), Localization.Get("STATUS_WINDOW_UNHANDLED_HEADER"), "InfoBox", OnRestartGame);
				break;
		}
	}

	static void OnRPCReceive(RPC_Received_State rpc)
	{
		switch (rpc.receive_state)
		{
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_REGISTRATION_NAME:
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_REGISTRATION_TAKEN:
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_STARTERDECK_ID_NOT_EXISTING:
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_WAIT_OSM:
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_WAIT_WS:
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_UNKNOWN_AREA_DISCOVER:
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NAME_IS_FORBIDDEN:
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NAME_AND_DEVICECODE:
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NO_DS_AVAILABLE:
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_DUEL_ABOART:
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NO_PLAYERNAME_SET:
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NO_PLAYER_FOUND_FOR_FRIEND_CODE:
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_ALREADY_FRIENDS:
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NOT_ALLOWED_TO_FRIEND_YOURSELF:
			// The listed states, success included, show no popup.
			case RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS:
				break;
			default:
                string message = string.Empty;
               
                
                // Each placeholder gets a leading space plus a number: receive state into [0], RPC
                // type into [1], additional value into [2]. For a receive_state of 42, "[0]"
                // becomes " 42".
                message = Localization.Get("GENERAL_ERROR_POPUP_BODY").Replace("[0]", " " + (int)rpc.receive_state);
                message = message.Replace("[1]", " " + ((int)rpc.received_rpc).ToString());

                ShowNotification(message.Replace("[2]", " " + ((int)rpc.additional_value).ToString()), Localization.Get("GENERAL_ERROR_POPUP_HEADER"), "InfoBox", OnRestartGame);
				break;
		}
	}

    /// <summary>
    /// Destroys each listed global object that exists, unloads asset bundles, cleans up
    /// FusionMaster and reloads the first scene. Every destroy is guarded, so objects that are
    /// missing are skipped.
    /// </summary>
    public static void OnRestartGame()
    {
        if (Utility.Instance)
        {
            GameObject.Destroy(Utility.Instance.gameObject);
        }

        if (AudioManager.Instance)
        {
            GameObject.Destroy(AudioManager.Instance.gameObject);
        }

        GameObject go = GameObject.Find("RPCGenerator");
        if (go)
        {
            GameObject.Destroy(go);
        }

        if (DebugWindowManager.Instance)
        {
            GameObject.Destroy(DebugWindowManager.Instance.gameObject);
        }
        if (PopUpCanvas.Instance)
        {
            GameObject.Destroy(PopUpCanvas.Instance.gameObject);
        }
        GameObject borderObject = GameObject.Find("BorderCanvas");
        if (borderObject)
        {
            GameObject.Destroy(borderObject);
        }
        if (MainMenuHolder.Instance)
        {
            GameObject.Destroy(MainMenuHolder.Instance.gameObject);
        }

		// unload all loaded assetbundles
		AssetBundleDownloader.UnloadAllAssetBundles(false);
		FusionMaster.Cleanup();

		// Build index 0 is the first scene in the build settings.
		UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

	/// <summary>
	/// Samples the clip by hand against real time, so Time.timeScale does not slow it. With speed 2
	/// and a 0.5 s clip, clip time 0 to about 0.5 is covered in roughly 0.25 s of real time, one
	/// sample per frame end; the last sample can fall past the clip length.
	/// </summary>
	private IEnumerator AnimatePopupBox(float speed = 1f)
	{
        float animationStartTime = Time.realtimeSinceStartup;
        float localAnimationTime = 0;

        while (localAnimationTime <= GetComponent<Animation>().clip.length)
        {
            localAnimationTime = (Time.realtimeSinceStartup - animationStartTime) * speed;

            GetComponent<Animation>().clip.SampleAnimation(gameObject, localAnimationTime);

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Plays the clip backwards by sampling at length minus elapsed time, at the same speed as
    /// opening, then destroys the popup. The overlay is turned off only if no newer popup has taken
    /// Instance meanwhile and sendPopUpClosed is false.
    /// </summary>
    private IEnumerator AnimateClosePopupBox(float speed = 1f, bool sendPopUpClosed = false)
    {
		// Play close sound on every close
		AudioManager.PlayAudio(SFXFILES.POPUPCLOSE);

        float animationStartTime = Time.realtimeSinceStartup;
        float localAnimationTime = 0;

        while (localAnimationTime <= GetComponent<Animation>().clip.length)
        {
            localAnimationTime = (Time.realtimeSinceStartup - animationStartTime) * speed;

            GetComponent<Animation>().clip.SampleAnimation(gameObject, GetComponent<Animation>().clip.length - localAnimationTime);

            yield return new WaitForEndOfFrame();
        }

        GameObject.Destroy(gameObject);

        if (!sendPopUpClosed && Instance == null)
        {
			MainMenuHolder.Instance.ActiveOverlay (false);
        }
    }

	/// <summary>
	/// Runs as a coroutine on GameInitializer because its static callers have no MonoBehaviour of
	/// their own. The prefab is loaded and placed only when no popup is open; otherwise the open
	/// popup receives the new content. Optional widgets are touched only when the prefab has them,
	/// but infoHeader is written unconditionally, so every prefab used here needs one.
	/// </summary>
	private static IEnumerator ShowLocalInfo(string info, string header, string additional, string prefabName, bool playAnimation = true, bool buttonInteractable = true, string leftAnswer = "", string rightAnswer = "", Texture2D infoTexture = null, Texture additionalTexture = null, PROMOTION_TYPE type = PROMOTION_TYPE.PROMOTION_TYPE_INVALIDE, string additionalBadgeText = null)
	{
        AudioManager.PlayAudio(SFXFILES.POPUPOPEN);
		MainMenuHolder.Instance.ActiveOverlay (true);
		GameObject go = null;
		if (Instance == null)
		{
			// Waits for the asset bundle coroutine to finish; its callback stores the loaded
			// prefab in go before Instantiate uses it.
			yield return GameInitializer.Instance.StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("system.core", prefabName, (value) => go = value));

			Instance = ((GameObject)GameObject.Instantiate(go)).GetComponent<InfoManager>();
			if (PopUpCanvas.Instance != null)
			{
				Instance.transform.SetParent(PopUpCanvas.Instance.transform);
				PopUpCanvas.Instance.gameObject.transform.SetAsLastSibling();
			}
			else
			{
				Instance.transform.SetParent(GameObject.Find("PopupCanvas").transform);
			}
			Instance.transform.localScale = Vector3.one;
			Instance.transform.localPosition = new Vector3(Instance.transform.localPosition.x, Instance.transform.localPosition.y, 0);
			Instance.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
			Instance.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
		}

		Instance.StartCoroutine(Instance.AnimatePopupBox(2f));
		Instance.gameObject.SetActive(true);
		if (Instance._acceptButton != null)
		{
			Instance._acceptButton.interactable = buttonInteractable;
		}
		if (Instance.infoText != null)
		{
			Instance.infoText.text = info;
		}
		Instance.infoHeader.text = header;
		if (Instance.infoAdditional != null)
		{
			Instance.infoAdditional.text = additional;
		}
		// An empty answer keeps the prefab's label and its LocalizeText; a given answer replaces
		// the text and removes LocalizeText from that label.
		if (Instance.leftAnswer != null && leftAnswer != string.Empty)
		{
			Instance.leftAnswer.text = leftAnswer;
			if (Instance.leftAnswer.GetComponent<LocalizeText>() != null)
				Destroy(Instance.leftAnswer.GetComponent<LocalizeText>());
		}

		if (Instance.rightAnswer != null && rightAnswer != string.Empty)
		{
			Instance.rightAnswer.text = rightAnswer;
			if (Instance.rightAnswer.GetComponent<LocalizeText>() != null)
				Destroy(Instance.rightAnswer.GetComponent<LocalizeText>());
		}

		if (Instance.infoImage != null && infoTexture != null)
		{
			Instance.infoImage.texture = infoTexture;
			// Enabled only when a texture is passed; otherwise the image keeps whatever enabled
			// state the prefab or an earlier fill left.
			Instance.infoImage.enabled = true;
		}

		if (Instance._additionalImage != null && additionalTexture != null)
		{
			Instance._additionalImage.texture = additionalTexture;
			// SetNativeSize resizes the image to the texture's pixel size.
			Instance._additionalImage.SetNativeSize();
		}

		if (Instance.OfferBadge != null)
		{
			// Set even for the default type, so a reused popup does not keep an earlier promotion.
			Instance.OfferBadge.promotionType = type;
		}

		// The badge is only switched on here, never off, so a reused popup keeps a badge shown by
		// an earlier call.
		if (Instance.AdditionalBadge != null && !string.IsNullOrEmpty(additionalBadgeText))
		{
			Instance.AdditionalBadgeText.text = additionalBadgeText;
			Instance.AdditionalBadge.SetActive(true);
		}

		// Waits one more frame before the coroutine ends.
		yield return 0;
	}
}
