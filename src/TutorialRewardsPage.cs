/*
 * Steps through a list of tutorial rewards one at a time, showing each in a currency or creature
 * view and driving the reward and portal animators. PortalIndex is the shared cursor, and each
 * write to it also updates the remaining-portals counter. ShowReward displays the reward at the
 * cursor. Continue either replays the energy ball while rewards remain, or hides the reward and
 * vanishes the portal on the last one. OnRewardHide moves the cursor on and shows the next reward,
 * or raises EventOnFinish after the last. RewardData must be assigned before Start, because Start
 * writes PortalIndex, which reads RewardData.Count.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialRewardsPage : MonoBehaviour
{
    #region public Variables
    /// <summary>
    /// Set in Awake, so the most recently awakened page is the one other code reaches.
    /// </summary>
    public static TutorialRewardsPage Instance;

    public UnityEngine.Events.UnityEvent EventOnFinish;
    public bool ShowPortal;
    #endregion

    #region Variables
    [SerializeField] private GameObject _portal;
    [SerializeField] private RemainingPortalsView _remainingPortalsView;
    [SerializeField] private Animator _rewardAnimatorController;
    [SerializeField] private Animator _portalAnimator;
    [SerializeField] private TutorialRewardCreatureView _creatureView;
    [SerializeField] private TutorialRewardCurrencyView _currencyView;
    [SerializeField] private Button _continueButton;

    private int _portalIndex;
    #endregion

    #region Getter and Setter
    /// <summary>
    /// The page never fills this list itself; it must be non-null before Start and before any
    /// reward is shown.
    /// </summary>
    public System.Collections.Generic.List<TutorialRewardData> RewardData { get; set; }
    private GameObject Portal { get { return _portal; } }
    private RemainingPortalsView RemainingPortalsView { get { return _remainingPortalsView; } }
    private Animator RewardAnimatorController { get { return _rewardAnimatorController; } }
    private Animator PortalAnimator { get { return _portalAnimator; } }
    private TutorialRewardCreatureView CreatureView { get { return _creatureView; } }
    private TutorialRewardCurrencyView CurrencyView { get { return _currencyView; } }

    /// <summary>
    /// Returns null once PortalIndex reaches RewardData.Count, for example at index 3 of a
    /// three-item list.
    /// </summary>
    private TutorialRewardData Reward
    {
        get
        {
            if (PortalIndex < RewardData.Count)
            {
                return RewardData[PortalIndex];
            }

            return null;
        }
    }

    /// <summary>
    /// The setter keeps the counter in step as Count = PreviewCount - index. With three rewards,
    /// index 0 shows 2 and index 2 shows 0.
    /// </summary>
    private int PortalIndex
    {
        get { return _portalIndex; }
        set
        {
            _portalIndex = value;
            RemainingPortalsView.Count = PreviewCount - value;
        }
    }

    [SerializeField] private GameObject _energyBall;
    private GameObject EnergyBall { get { return _energyBall; } }

    /// <summary>
    /// This is the index of the last reward, not a count: three rewards give 2, and an empty list
    /// gives -1.
    /// </summary>
    private int PreviewCount { get { return RewardData.Count - 1; } }

    [SerializeField] private bool _isMinigame;
    [SerializeField] private GameObject _miniGame;
    #endregion

    #region MonoBehaviour Functions

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Assigned through the property rather than the field, so the remaining-portals counter is
        // initialised too.
        PortalIndex = 0;
        if (Portal != null)
        {
            Portal.SetActive(ShowPortal);
        }
    }
    #endregion

    #region Core Functions
    public void ShowReward()
    {
        // With a single reward PreviewCount is 0, so the counter is hidden.
        RemainingPortalsView.gameObject.SetActive(PreviewCount > 0);

        // Only the currency type uses the currency view; every other reward type falls through to
        // the creature view.
        switch (Reward.rewardType)
        {
            case REWARD_TYPE.REWARD_TYPE_CURRENCY:
                CurrencyView.Control = new TutorialRewardCurrencyControl(Reward);
                break;

            default:
                CreatureView.Control = new TutorialRewardCreatureControl(Reward);
                break;
        }

        // Handle Last Portal Popup
        if (PortalIndex == PreviewCount)
        {
            // This fires only while showing the last reward; with three rewards that is when
            // PortalIndex is 2.
            PortalAnimator.SetTrigger("Close");
        }
    }
    /// <summary>
    /// Only does something when _isMinigame is set: it vanishes the portal and activates the
    /// minigame object.
    /// </summary>
    public void OnPortalCloseFinished()
    {
        if (_isMinigame)
        {
            PortalAnimator.SetTrigger("Vanish");
            _miniGame.SetActive(true);
        }
    }
    public void HideReward()
    {
        RewardAnimatorController.SetBool("Visible", false);
    }

    public void OnRewardHide()
    {
        // Past the last reward the finish event fires. Otherwise Continue's disabled button is
        // re-enabled, the cursor advances and the next reward is shown.
        if (PortalIndex >= PreviewCount)
        {
            EventOnFinish.Invoke();
        }
        else
        {
            _continueButton.interactable = true;
            PortalIndex++;
            ShowReward();
        }
    }

    public void Continue()
    {
        // Turning the energy ball off and on again restarts anything on it that runs on enable.
        // The button stays locked until OnRewardHide re-enables it.
        if (PortalIndex < PreviewCount)
        {
            EnergyBall.SetActive(false);
            EnergyBall.SetActive(true);
            _continueButton.interactable = false;
        }
        else
        {
            HideReward();
            PortalAnimator.SetTrigger("Vanish");
        }
    }

    [SerializeField] private GameObject[] _effects;
    public GameObject GetEffect(int index)
    {
        // Any index outside 0..Length-1 logs an error and returns null. For example, -1 or
        // _effects.Length both do this.
        if (index < 0 || index >= _effects.Length)
        {
            Debug.LogError("No effect for Rarity: " + index);
            return null;
        }

        return _effects[index];
    }
    #endregion
}
