/*
 * Keeps the level number, badge, XP text and progress bar up to date and animates XP gains and
 * level-ups. Awake subscribes to the received-state reply, the flying-XP finish event and
 * XpManager's update, level-up and disable events, then checks for a level-up. An XP update swaps
 * the level and badge at once and starts the flying XP. When the flight finishes, the bar animates
 * toward the new data, which replaces the stored player XP. A level-up fills the bar, reveals the
 * new level and prepares RewardsPage. Collecting then commits the data and opens the rewards
 * state. All handlers are removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerDexRadarXpButton : MonoBehaviour
{
    [SerializeField]
    private Image _newInboxItemsIcon;
    [SerializeField]
    private Text _inboxCount;
    [SerializeField]
    private Text _currentLevel;
    [SerializeField]
    private Text _nextLevel;
    [SerializeField]
    private Image _levelRing;
    [SerializeField]
    private Image _nextLevelRing;
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private Image _progressBar;
    [SerializeField]
    private FlyingXp _flyingXp;

    [SerializeField]
    private GameObject _oldLevelHolderForAnimation;
    [SerializeField]
    private Text _levelText;
    [SerializeField]
    private Text _xpText;

    /// <summary>
    /// Holds level-up data from AnimateLevelUp until OnClickCollectLevelUp writes it into the
    /// player data.
    /// </summary>
    private RPC_DATA_XP _storedData;

    private void Awake()
    {
        _oldLevelHolderForAnimation.SetActive(false);
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += OnRPCReceive;
        FlyingXp.OnFinishEvent += OnFinishFlyAnimation;
        XpManager.OnXpUpdateEvent += OnXpUpdateHandler;
        XpManager.OnLevelUpEvent += OnLevelUpHandler;
        XpManager.OnLevelUpDisableEvent += OnLevelUpDisableEventHandler;
        // Runs after every handler is attached, so any event it raises reaches this object.
        XpManager.CheckForLevelUp();
    }

    private void OnLevelUpDisableEventHandler()
    {
        MainMenuHolder.Instance.ActiveOverlay(true);
        SingletonMonobehaviour<RadarPage>.Instance.GamePage.SetButtonInteractability(false);
    }

    /// <summary>
    /// Only the updates-get reply counts. When XpManager.SendXp returns false, the inbox is
    /// requested.
    /// </summary>
    void OnRPCReceive(RPC_Received_State rpc)
    {
        if (rpc.received_rpc != FL_RPCTYPE.FL_RPCTYPE_PS_UPDATES_GET)
            return;

        if (!XpManager.SendXp())
        {
            RPC_PS_Inbox_Get rpc_inbox = new RPC_PS_Inbox_Get(RPC_LS_ClientDatabaseInit.instance.playerData.playerId);
            LIVE_TCP_Connection_PS.instance.SendToPS(rpc_inbox, false);
        }
    }

    // Use this for initialization
    void Start()
    {
        InitXp(RPC_LS_ClientDatabaseInit.instance.playerData.mXP);
    }

    void InitXp(RPC_DATA_XP data)
    {
        _currentLevel.text = data.mCurrentLevel.ToString();
        _levelText.text = "LVL " + data.mCurrentLevel.ToString();
        _xpText.text = data.mCurrentXP + " / " + data.mNeededXpToLevelUp;
        _levelRing.sprite = SingletonMonobehaviour<XpManager>.Instance.GetBadgeSpriteForLevel(data.mCurrentLevel, IMAGE_SIZE.BIG);
        // The fill is a fraction of the XP needed. For example, 250 / 1000 gives 0.25. The float
        // casts avoid integer division, which would give 0.
        _progressBar.fillAmount = (float)data.mCurrentXP / (float)data.mNeededXpToLevelUp;

        if (!XpManager.SendXp())
        {
            RPC_PS_Inbox_Get rpc_inbox = new RPC_PS_Inbox_Get(RPC_LS_ClientDatabaseInit.instance.playerData.playerId);
            LIVE_TCP_Connection_PS.instance.SendToPS(rpc_inbox, false);
        }
    }

    /// <summary>
    /// The level and badge change immediately, while the bar and XP text wait for the flying XP to
    /// finish. The inbox is requested on every update, with no SendXp check.
    /// </summary>
    void OnXpUpdateHandler(RPC_DATA_XP data)
    {
        _currentLevel.text = data.mCurrentLevel.ToString();
        _levelRing.sprite = SingletonMonobehaviour<XpManager>.Instance.GetBadgeSpriteForLevel(data.mCurrentLevel, IMAGE_SIZE.BIG);

        StartCoroutine(test(data));

        RPC_PS_Inbox_Get rpc_inbox = new RPC_PS_Inbox_Get(RPC_LS_ClientDatabaseInit.instance.playerData.playerId);
        LIVE_TCP_Connection_PS.instance.SendToPS(rpc_inbox, false);
    }

    IEnumerator test(RPC_DATA_XP data)
    {
        // A zero-second wait still suspends the coroutine, so the rest runs on a later frame.
        yield return new WaitForSeconds(0.0f);

        // Flying XP appears only for a positive pending value. The prefs are reset either way.
        if (XpManager.xpValueToDisplay > 0)
        {
            _flyingXp.gameObject.SetActive(true);
            _flyingXp.value = XpManager.xpValueToDisplay;
            _flyingXp.data = data;
        }

        XpManager.ResetPrefs();
    }

    void OnFinishFlyAnimation()
    {
        RPC_DATA_XP storedData = RPC_LS_ClientDatabaseInit.instance.playerData.mXP;
        // The bar animates from the stored player XP to the flying data. The player data is
        // replaced right after the coroutine starts, which has already copied its start and end
        // values.
        if(_flyingXp.data != null)
        {
            StartCoroutine(AnimateProgress((float)storedData.mCurrentXP / (float)storedData.mNeededXpToLevelUp,
                (float)_flyingXp.data.mCurrentXP / (float)_flyingXp.data.mNeededXpToLevelUp,
                (int)storedData.mCurrentXP,
                (int)_flyingXp.data.mCurrentXP,
                (int)_flyingXp.data.mNeededXpToLevelUp));
            RPC_LS_ClientDatabaseInit.instance.playerData.mXP = _flyingXp.data;
        }
    }

    void OnLevelUpHandler(RPC_DATA_XP data, List<RewardItem> rewards)
    {
        AudioManager.PlayAudio(SFXFILES.LEVELUP);
        StartCoroutine(AnimateLevelUp(data, rewards));
    }

    /// <summary>
    /// Starts like the XP update path, then shows the overlay and disables the radar buttons. It
    /// waits for the bar to go from the old fraction to 1.0 before revealing the new level and
    /// firing the "LevelUp" animator trigger. The player data stays old until collect.
    /// </summary>
    IEnumerator AnimateLevelUp(RPC_DATA_XP data,List<RewardItem> rewards)
    {
        if (XpManager.xpValueToDisplay > 0)
        {
            _flyingXp.gameObject.SetActive(true);
            _flyingXp.value = XpManager.xpValueToDisplay;
            _flyingXp.data = data;
        }

        XpManager.ResetPrefs();
        MainMenuHolder.Instance.ActiveOverlay(true);
        SingletonMonobehaviour<RadarPage>.Instance.GamePage.SetButtonInteractability(false);
        RPC_DATA_XP oldXpData = RPC_LS_ClientDatabaseInit.instance.playerData.mXP;
        yield return StartCoroutine(AnimateProgress((float)oldXpData.mCurrentXP / (float)oldXpData.mNeededXpToLevelUp, 1.0f,(int)oldXpData.mCurrentXP,(int)oldXpData.mNeededXpToLevelUp, (int)oldXpData.mNeededXpToLevelUp));

        _oldLevelHolderForAnimation.SetActive(true);
        _nextLevel.text = data.mCurrentLevel.ToString();
        _nextLevelRing.sprite =  SingletonMonobehaviour<XpManager>.Instance.GetBadgeSpriteForLevel(data.mCurrentLevel,IMAGE_SIZE.BIG);
        _levelText.text = "LVL " + data.mCurrentLevel.ToString();
        _animator.SetTrigger("LevelUp");
        RewardsPage.IsMinigame = false;
        RewardsPage.RewardData = rewards;
        RewardsPage.LocaKey = null;
        _storedData = data;
    }

    public void OnClickCollectLevelUp()
    {
        RPC_LS_ClientDatabaseInit.instance.playerData.mXP = _storedData;

        MainMenuHolder.Instance.SetHolderActive(false);
        StartCoroutine(DeferredPageTransition());
    }

    /// <summary>
    /// The duration in seconds equals the change in fill. For example, 0.25 to 0.75 lasts 0.5 s,
    /// and the XP text counts from currentXp to targetXp as "x / neededXp". Mathf.Lerp clamps t to
    /// the range 0 to 1, so the last frame, which may overshoot the duration, shows the target
    /// values.
    /// </summary>
    IEnumerator AnimateProgress(float current,float target,int currentXp,int targetXp,int neededXp)
    {
        float duration = target - current;
        float currentTime = 0f;

        while (currentTime <= duration)
        {
            yield return null;
            currentTime += Time.deltaTime;
            _progressBar.fillAmount = Mathf.Lerp(current, target, currentTime / duration);
            float result = Mathf.Lerp(currentXp,targetXp, currentTime / duration);
            _xpText.text = (int)result + " / " + neededXp;
        }
    }

    /// <summary>
    /// Waits until no page transition is active before switching to REWARDS. Otherwise the state
    /// change would start during a running transition.
    /// </summary>
    private IEnumerator DeferredPageTransition()
    {
        while(PageLoader.ActiveTransition)
        {
            yield return new WaitForEndOfFrame();
        }

        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.REWARDS);
    }

    void OnDestroy()
    {
        // Every subscription made in Awake is removed here, so the shared events never call this
        // destroyed object.
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= OnRPCReceive;
        XpManager.OnLevelUpDisableEvent -= OnLevelUpDisableEventHandler;
        XpManager.OnXpUpdateEvent -= OnXpUpdateHandler;
        XpManager.OnLevelUpEvent -= OnLevelUpHandler;
        FlyingXp.OnFinishEvent -= OnFinishFlyAnimation;
    }
}
