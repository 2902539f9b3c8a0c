/*
 * Runs the rewards screen. Static RewardData is set before the page opens, or by the minigame
 * roll. Init records the page to return to, and InitAssetBundles loads one SpriteHolder per needed
 * bundle into Holders before showing the portal. Animation callbacks then drive the loop:
 * ShowReward hands a fresh control for the current reward to its view, and OnRewardHide either
 * steps PortalIndex forward or leaves the page. In minigame mode SetRewardByBooster and
 * SetMinigameReward roll a weighted loadout and a scaled count, OnRerollButton charges soft
 * currency for each reroll, and OnCollectButton reports and grants the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class RewardsPage : BaseMenuPage<RewardsPage>
{
	[SerializeField] Portal[] _portals;
	[SerializeField] SpriteRenderer _portalPlateHolder;
	[SerializeField] SpriteRenderer _portalRingHolder;
	[SerializeField] SpriteRenderer _portalGlowHolder;
	[SerializeField] Animator _portalAnimationController;
	[SerializeField] GameObject _portal;
	[SerializeField] GameObject _miniGame;
	[SerializeField] Button _continueButton;
	[SerializeField] RemainingPortalsView _remainingPortalsView;
	[SerializeField] RewardAdvisorView _advisorView;
	[SerializeField] Text _advisorTextField;
	[SerializeField] Animator _rewardAnimatorController;
	[SerializeField] RewardCreatureView _creatureView;
	[SerializeField] RewardSpecificCurrencyCapView _specificCurrencyCapView;
	[SerializeField] RewardAllCurrencyCapView _allCurrencyCapView;
	[SerializeField] RewardCurrenciesView _currenciesView;
	[SerializeField] RewardCurrenciesCappedView _currenciesCappedView;
	[SerializeField] RewardExperienceView _experienceView;
	[SerializeField] RewardPortalView _portalView;
	[SerializeField] RewardCreatureSetView _creatureSetView;
	[SerializeField] GameObject _energyBall;
	[SerializeField] private GameObject[] _effects;

	/// <summary>
	/// Localization key for the advisor text; while null the advisor stays empty.
	/// </summary>
	public static string LocaKey = null;
	/// <summary>
	/// When set, overrides the page returned to; Init reads it once.
	/// </summary>
	public static PreviousPageValues TargetPage = null;
	private static List<RPC_Event_FirstTimeMonster> _firstTimeMonsterData;
	private static Dictionary<string, SpriteHolder> _holders = new Dictionary<string, SpriteHolder>();

	public static List<RewardItem> RewardData { get; set; }

	/// <summary>
	/// Number of rerolls in the current minigame. SetRewardByBooster resets it, and RerollCount - 1
	/// indexes the cost and bonus of the latest reroll.
	/// </summary>
	public static int RerollCount = 0;
	/// <summary>
	/// Whether the booster was opened with a token; OnCollectButton then reports one
	/// SHOP_CURRENCY_COUNT unit as used.
	/// </summary>
	private static bool TokenUsed = false;
	/// <summary>
	/// Lower border of the weight band picked by the last roll. GetListRewardItems writes it, and
	/// SetMinigameReward uses it as a floor for rerolls.
	/// </summary>
	private static int LastRollMinBorder = 0;

	/// <summary>
	/// Loadouts keyed by int, kept sorted by total weight, largest first, so they form consecutive
	/// roll bands in that order.
	/// </summary>
	public static List<KeyValuePair<int, List<RPC_DATA_MinigameRewardItem>>> MiniGameBoosterList = new List<KeyValuePair<int, List<RPC_DATA_MinigameRewardItem>>>();

	public static bool IsMinigame { get; set; }

	public static List<RPC_Event_FirstTimeMonster> FirstTimeMonsterData
	{
		get
		{
			// Lazily creates and stores an empty list, so callers can Clear or Add without a null
			// check.
			List<RPC_Event_FirstTimeMonster> groupRewardData = _firstTimeMonsterData ?? new List<RPC_Event_FirstTimeMonster>();
			_firstTimeMonsterData = groupRewardData;
			return groupRewardData;
		}
		set { _firstTimeMonsterData = value; }
	}


	private void SetPortal()
	{
		// A stored value of 1 or more is a 1-based index into _portals; anything else keeps the
		// current sprites.
		var index = ObscuredPrefs.GetInt("CURRENT_QUEST_PORTAL");

		if (index > 0)
		{			
			var portal = _portals[index - 1];
			_portalRingHolder.sprite = portal.ring;
			_portalPlateHolder.sprite = portal.plate;
			_portalGlowHolder.sprite = portal.glow;
		}
        
		// The key is removed even when unused, so a stored portal only applies to one visit.
		ObscuredPrefs.DeleteKey("CURRENT_QUEST_PORTAL");
	}

	/// <summary>
	/// Null once PortalIndex has run past the end of RewardData.
	/// </summary>
	RewardItem Reward => PortalIndex < RewardData.Count ? RewardData[PortalIndex] : null;
	int PortalIndex
	{
		get
		{
			return _portalIndex;
		}

		// Also updates the remaining counter: with 3 rewards, PreviewCount is 2, so index 0 shows
		// 2 and index 2 shows 0.
		set
		{
			_portalIndex = value;	
			_remainingPortalsView.Count = PreviewCount - value;		
		}
	}

	/// <summary>
	/// Index of the last reward; 0 for the single minigame reward.
	/// </summary>
	int PreviewCount => RewardData.Count - 1;
	private int _portalIndex;
	private bool _hasFinished;

	/// <summary>
	/// Back navigation is allowed only after OnRewardHide has handled the last reward.
	/// </summary>
	public override bool allowBackToPreviousPage { get { return _hasFinished; } }


	public static Dictionary<string, SpriteHolder> Holders
	{
		get { return _holders; }
		set { _holders = value; }
	}

	protected override void Init()
	{
		base.Init();

		if (PageLoader.activeMenu.pageAssetBundle == PageLoader.previousPageAssetBundle && PageLoader.activeMenu.pageName == PageLoader.previousPageName)
		{
			Debug.LogError("REWARDSPAGE, current and previous pages are same");
		}

		// previousPage is resolved before TargetPage is cleared below.
		previousPage = (TargetPage == null) ? new PreviousPageValues(PageLoader.previousPageAssetBundle,PageLoader.previousPageName) : TargetPage;
		// before re-assigning set targetpage as null to revert back to the PageLoader.prevPage for the next prev page
		TargetPage = null;

		PortalIndex = 0;
        
		// The portal stays hidden and the advisor empty until InitAssetBundles has loaded the
		// holders.
		if (_portal != null)
		{
			_portal.SetActive(false);
		}

		if (_advisorView != null)
		{
			_advisorView.Text = null;
		}

		StartCoroutine(InitAssetBundles());

		SetPortal();
	}

	/// <summary>
	/// Rebuilds Holders from scratch and maps each reward type to a bundle and asset name. It
	/// downloads each distinct bundle once, one after another, because every download is awaited.
	/// Then it shows the portal: if it is already active, as after a reroll, it triggers Reset;
	/// otherwise it activates it. Finally it sets the advisor text from LocaKey.
	/// </summary>
	IEnumerator InitAssetBundles()
	{
         _holders = new Dictionary<string, SpriteHolder>();
		foreach (RewardItem reward in RewardData)
		{
			SpriteHolder holder = null;
			string bundleName = null;
			string assetName = null;

			switch (reward.type)
			{
			case REWARD_TYPE.REWARD_TYPE_CURRENCY:
				bundleName = "shoprewardcurrencies" + reward.subType + ".core";
				assetName = "ShopRewardCurrencies_" + reward.subType;
				break;
			case REWARD_TYPE.CAP_EXTENSION_SPECIFIC_CURRENCY:
				bundleName = "shoprewardspecificcurrencycap" + reward.subType + ".core";
				assetName = "ShopRewardSpecificCurrencyCap_" + reward.subType;
				break;
			case REWARD_TYPE.CAP_EXTENSION_ALL_CURRENCY:
				bundleName = "shoprewardallcurrencycap.core";
				assetName = "ShopRewardAllCurrencyCap";
				break;
			case REWARD_TYPE.REWARD_TYPE_CREATURE:
				bundleName = RPC_LS_ClientDatabaseInit.instance.getABStringFromResource(reward.typeValue, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, true);
				assetName = RPC_LS_ClientDatabaseInit.instance.getABPrefabFromResource(reward.typeValue, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE, true);
				break;
			case REWARD_TYPE.PLAYER_XP:
                bundleName = "shoprewardplayerxp.core";
                assetName = "ShopRewardPlayerXpHolder";
                break;
            case REWARD_TYPE.REWARD_TYPE_RESTORE_PORTAL_ENERGY:
			    bundleName = string.Empty;
			    assetName = string.Empty;
				break;
            case REWARD_TYPE.CREATURE_SET:
                bundleName = "shoprewardcreatureset.core";
                assetName = "ShopRewardCreatureSetHolder";
                break;
			}

		    

			// Rewards that share a bundle reuse the holder added by the first download instead of
			// fetching it again.
			if (!Holders.TryGetValue(bundleName, out holder))
			{
				yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(bundleName, assetName, result =>
																		              {
                                                                                          // The callback adds the holder under the bundle
                                                                                          // name, which is what the views look up later.
                                                                                          holder = result.GetComponent<SpriteHolder>();
																		                  Holders.Add(bundleName, holder);
																		              }));
			}
		}

		if (_portal != null)
		{
			if (_portal.activeSelf)
			{
				_portalAnimationController.SetTrigger("Reset");
			}
			else
			{
				_portal.SetActive(true);
			}
		}

		if (_advisorView != null)
		{
			_advisorView.Text = LocaKey == null ? null : Localization.Get(LocaKey);
		}

	}

	protected override void CleanUp()
	{
		base.CleanUp();
	}

	/// <summary>
	/// Builds a new control from the current reward and assigns it to the view for that reward
	/// type. In minigame mode, currency rewards use the capped currencies view. Types not listed
	/// only log an error. The remaining counter is hidden when there is at most one reward, and
	/// reaching the last index triggers the portal's Close animation.
	/// </summary>
	public void ShowReward()
	{
		_remainingPortalsView.gameObject.SetActive(PreviewCount > 0);

		switch (Reward.type)
		{
		case REWARD_TYPE.REWARD_TYPE_CURRENCY:
		   

            if (IsMinigame)
		    {
                _currenciesCappedView.Control = new RewardCurrenciesCappedControl(Reward);
		    }
            else
            {
                _currenciesView.Control = new RewardCurrenciesControl(Reward);
            }
			
			break;
		case REWARD_TYPE.CAP_EXTENSION_SPECIFIC_CURRENCY:
			_specificCurrencyCapView.Control = new RewardSpecificCurrencyCapControl(Reward);
			break;
		case REWARD_TYPE.CAP_EXTENSION_ALL_CURRENCY:
			_allCurrencyCapView.Control = new RewardAllCurrencyCapControl(Reward);
			break;
		case REWARD_TYPE.REWARD_TYPE_CREATURE:
			_creatureView.Control = new RewardCreatureControl(Reward);
			break;
		case REWARD_TYPE.PLAYER_XP:
			_experienceView.Control = new RewardExperienceControl(Reward);			
			break;
		case REWARD_TYPE.REWARD_TYPE_RESTORE_PORTAL_ENERGY:
			_portalView.Control = new RewardPortalControl(Reward);
			break;
        case REWARD_TYPE.CREATURE_SET:
            _creatureSetView.Control = new RewardCreatureSetControl(Reward);
            break;
        default:
			Debug.LogError("REWARD TYPE: " + Reward.type + " not handled yet!!!!");
			break;
		
		}

		if (PortalIndex == PreviewCount)
		{
			_portalAnimationController.SetTrigger("Close");	
		}
	}

	public void OnPortalCloseFinished()
	{
		// Only minigame mode does anything here, and it reads the single reward at RewardData[0].
		if (IsMinigame)
		{
            _portalAnimationController.SetTrigger("Vanish");
		    if (RewardData[0].type == REWARD_TYPE.REWARD_TYPE_CURRENCY)
		    {
                _rerollPreviewText.text = Localization.Get("REROLL_TEXT_CURRENCY");
            }
		    else if (RewardData[0].type == REWARD_TYPE.REWARD_TYPE_CREATURE)
		    {
                // A creature type other than these three leaves the preview text unchanged.
                switch (RPC_LS_ClientDatabaseInit.instance.getCreatureWithId(RewardData[0].typeValue).creatureType)
		        {
                    case CREATURE_TYPE.CREATURE_TYPE_MINION:
                        _rerollPreviewText.text = Localization.Get("REROLL_TEXT_MINION_MONSTER_CHAMP");
                        break;
                    case CREATURE_TYPE.CREATURE_TYPE_MONSTER:
                        _rerollPreviewText.text = Localization.Get("REROLL_TEXT_MONSTER_CHAMP");
                        break;
                    case CREATURE_TYPE.CREATURE_TYPE_CHAMPION:
                        _rerollPreviewText.text = Localization.Get("REROLL_TEXT_CHAMP");
                        break;
		        }		        
		    }

            // With RerollCountMax() of 3 and RerollCount 1, the key is REROLL_2; from 5 rerolls on
            // the text is blank.
            _rerollAmountText.text = RerollCount < 5 ? Localization.Get("REROLL_" + (RPC_LS_ClientDatabaseInit.instance.mConfigMinigame.RerollCountMax() - RerollCount)) : string.Empty;
            // The cost of the next reroll is RerollCosts(RerollCount), and the button needs enough
            // of currency id 1 to pay it.
            if (RerollCount < RPC_LS_ClientDatabaseInit.instance.mConfigMinigame.RerollCountMax())
            {
                var rerollCost = RPC_LS_ClientDatabaseInit.instance.mConfigMinigame.RerollCosts(RerollCount);
                _rerollCosts.text = rerollCost.ToString();
                _rerollButton.interactable = RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent >= rerollCost && RerollCount < 5;
            }
            else
            {
                _rerollCosts.text = string.Empty;
                _rerollButton.interactable = false;
            }

		    _miniGameExpText.text = "+ " + XpManager.GetXpFromMinigame(EXP_SOURCES.MINIGAME_FINISHED).ToString();
		    _miniGame.SetActive(true);
        }
	}

	[SerializeField] Text _miniGameExpText;

	public void HideReward()
	{
		// OnRewardHide is the handler that follows this hide.
		_rewardAnimatorController.SetBool("Visible", false);
	}

	/// <summary>
	/// After the last reward it marks the page finished, which enables back navigation, returns to
	/// the previous page and drops first-time monster data. Otherwise it re-enables Continue and
	/// advances PortalIndex, which also updates the counter.
	/// </summary>
	public void OnRewardHide()
	{
		if (PortalIndex >= PreviewCount)
		{
			_hasFinished = true;
			LoadPreviousPage();
            FirstTimeMonsterData.Clear();
		}
		else
		{
			_continueButton.interactable = true;
			PortalIndex++;
		}
	}

	/// <summary>
	/// Always disables the continue button. In minigame mode it proceeds only when value is true,
	/// as OnCollectButton passes. While rewards remain it switches the energy ball off and on again
	/// to reactivate it; on the last reward it hides the reward and makes the portal vanish.
	/// </summary>
	public void Continue(bool value)
	{
		_continueButton.interactable = false;

		if (value || !IsMinigame)
		{
			
			if (PortalIndex < PreviewCount)
			{
				_energyBall.SetActive(false);
				_energyBall.SetActive(true);
			}
			else
			{
				HideReward();
			_portalAnimationController.SetTrigger("Vanish");
			}

		}
	}

	[SerializeField] Text _rerollPreviewText;
	[SerializeField] Text _rerollAmountText;
	[SerializeField] Text _rerollCosts;
	[SerializeField] Button _rerollButton;

	/// <summary>
	/// Clears the first-time monster data and minion experience before rolling, so only the new
	/// roll can refill them. RerollCount is raised first so the roll gets the reroll adjustments.
	/// The cost taken is RerollCosts(RerollCount - 1): the first reroll charges RerollCosts(0), the
	/// same price OnPortalCloseFinished showed while RerollCount was 0. Only the local soft balance
	/// changes here; OnCollectButton later reports the summed cost.
	/// </summary>
	public void OnRerollButton()
	{
	    _energyBall.SetActive(false);
        _miniGame.GetComponent<Animator>().SetTrigger("Reroll");
        FirstTimeMonsterData.Clear();
        _creatureView.MinionsView.Experience = 0;
        RerollCount++;
        SetMinigameReward();
        var cost = (int)RPC_LS_ClientDatabaseInit.instance.mConfigMinigame.RerollCosts(RerollCount - 1);
	    var storage = RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency;
	    var softStorage = storage.getCurrencyByID(1);
        softStorage.AddCount(-cost, false);        
	}

    /// <summary>
    /// Hides the minigame panel and reloads the bundles for the rerolled reward.
    /// </summary>
    public void OnRerollStartFinished()
    {
        _miniGame.SetActive(false);
        _remainingPortalsView.gameObject.SetActive(true);

        // With one reward PreviewCount is 0, so -1 makes the next OnRewardHide take its else
        // branch and step to 0 instead of leaving the page.
        PortalIndex = -1;
        _rerollButton.interactable = RerollCount < 5;
        if (_advisorView != null)
        {
            _advisorView.Text = null;
        }

        StartCoroutine(InitAssetBundles());
    }
    
    /// <summary>
    /// Builds the store message with the player id and reroll count. It reports the soft currency
    /// spent, the token if one was used and the reward, then grants everything locally, adds
    /// minigame XP and triggers quests. It ends with Continue(true); with a single reward this
    /// hides it and makes the portal vanish.
    /// </summary>
    public void OnCollectButton()
    {
        var wsMessage = new RPC_WS_Minigame_Store(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, RerollCount);
        uint softCurrency = 0;
        if (RerollCount > 0)
        {
            // Sums the price of every reroll taken; costs of 10 and 20 report 30.
            for (var i = 0; i < RerollCount; i ++)
            {
                softCurrency += RPC_LS_ClientDatabaseInit.instance.mConfigMinigame.RerollCosts(i);
            }
        }
        wsMessage.AddCurrencyUsed(SHOP_CURRENCY.SHOP_CURRENCY_SOFT, (int)softCurrency);
        if (TokenUsed)
        {
            wsMessage.AddCurrencyUsed(SHOP_CURRENCY.SHOP_CURRENCY_COUNT, 1);
        }
        wsMessage.AddRewardItem(RewardData[0]);

        // Experience and rewards from first-time monsters are granted only when the roll produced
        // one.
        if (FirstTimeMonsterData.Count > 0)
        {
            XpManager.AddXp((ushort)_creatureView.MinionsView.Experience, XP_CLIENT_SRC.CRAFTING);
            foreach (var monsterData in FirstTimeMonsterData)
            {
                RPC_LS_ClientDatabaseInit.instance.AddRewardsToAccount(monsterData.rewards);
            }
        }

        LIVE_TCP_Connection_WS.instance.SendToWS(wsMessage);

        RPC_LS_ClientDatabaseInit.instance.AddRewardsToAccount(RewardData[0], GAME_PAGES.PORTAL);

        MiniGameBoosterList.Clear();
            
        XpManager.AddXp(EXP_SOURCES.MINIGAME_FINISHED, XP_CLIENT_SRC.EXPLORATION);

        if (RewardData[0].type == REWARD_TYPE.REWARD_TYPE_CURRENCY)
        {
            // Only subtypes 4 to 9 count; subtracting 3 turns them into SET_COLOR values 1 to 6.
            if (RewardData[0].subType > 3 && RewardData[0].subType < 10)
            {
                QuestManager.Instance.TriggerQuest(QUEST_TYPE.FIND_EVERY_COLOR, (uint) RewardData[0].count, (SET_COLOR) (RewardData[0].subType - 3));
                QuestManager.Instance.TriggerQuest(QUEST_TYPE.FIND_ANY_COLOR, (uint) RewardData[0].count, (SET_COLOR) (RewardData[0].subType - 3));
                QuestManager.Instance.TriggerQuest(FindQuestType, (uint)RewardData[0].count);
            }
        }
        else if (RewardData[0].type == REWARD_TYPE.REWARD_TYPE_CREATURE)
        {
            QuestManager.Instance.TriggerQuest(QUEST_TYPE.FIND_CREATURES, (uint)RewardData[0].count);
            QuestManager.Instance.TriggerQuest(FindQuestType, (uint)RewardData[0].count);
            QuestManager.Instance.TriggerQuest(FindSetCreatureQuestType, (uint)RewardData[0].count);
        }
            
        Continue(true);
    }

    /// <summary>
    /// Builds the quest enum name from the creature's set color and tier, so a red creature of tier
    /// 2 gives FIND_CREATURE_RED_T2. Enum.Parse throws when the built name is not a QUEST_TYPE
    /// member, as happens when an unlisted color leaves the postfix empty.
    /// </summary>
    private QUEST_TYPE FindSetCreatureQuestType
    {
        get
        {
                var creature = RPC_LS_ClientDatabaseInit.instance.getCreatureWithId(RewardData[0].typeValue);
            var color = RPC_LS_ClientDatabaseInit.instance.GetColorAndTierLevelForCreature(creature.id);
            var colorPostfix = string.Empty;
            switch (color.Key)
            {
                case (int)SET_COLOR.SET_COLOR_RED:
                    colorPostfix = "RED";
                    break;
                case (int)SET_COLOR.SET_COLOR_GREEN:
                    colorPostfix = "GREEN";
                    break;
                case (int)SET_COLOR.SET_COLOR_BLUE:
                    colorPostfix = "BLUE";
                    break;
                case (int)SET_COLOR.SET_COLOR_YELLOW:
                    colorPostfix = "YELLOW";
                    break;
                case (int)SET_COLOR.SET_COLOR_ORANGE:
                    colorPostfix = "ORANGE";
                    break;
                case (int)SET_COLOR.SET_COLOR_PURPLE:
                    colorPostfix = "PURPLE";
                    break;
            }
            var type = (QUEST_TYPE)Enum.Parse(typeof (QUEST_TYPE), "FIND_CREATURE_" + colorPostfix + "_T" + color.Value);
            return type;
        }
    }

    /// <summary>
    /// Maps the reward to its find quest. It stays INVALIDE for an unlisted color or creature type,
    /// and for any other reward type.
    /// </summary>
    private QUEST_TYPE FindQuestType
    {
        get
        {
            var type = QUEST_TYPE.INVALIDE;
            switch (RewardData[0].type)
            {
                case (REWARD_TYPE.REWARD_TYPE_CURRENCY):
                    switch ((SET_COLOR)(RewardData[0].subType - 3))
                    {
                        case SET_COLOR.SET_COLOR_RED:
                            type = QUEST_TYPE.FIND_RED_SOULS;
                            break;
                        case SET_COLOR.SET_COLOR_GREEN:
                            type = QUEST_TYPE.FIND_GREEN_SOULS;
                            break;
                        case SET_COLOR.SET_COLOR_BLUE:
                            type = QUEST_TYPE.FIND_BLUE_SOULS;
                            break;
                        case SET_COLOR.SET_COLOR_YELLOW:
                            type = QUEST_TYPE.FIND_YELLOW_SOULS;
                            break;
                        case SET_COLOR.SET_COLOR_ORANGE:
                            type = QUEST_TYPE.FIND_ORANGE_SOULS;
                            break;
                        case SET_COLOR.SET_COLOR_PURPLE:
                            type = QUEST_TYPE.FIND_PURPLE_SOULS;
                            break;
                    }
                    break;
                case REWARD_TYPE.REWARD_TYPE_CREATURE:
                    var creature = RPC_LS_ClientDatabaseInit.instance.getCreatureWithId(RewardData[0].typeValue);
                    switch (creature.creatureType)
                    {
                        case CREATURE_TYPE.CREATURE_TYPE_MINION:
                            type = QUEST_TYPE.FIND_MINION;
                            break;
                        case CREATURE_TYPE.CREATURE_TYPE_MONSTER:
                            type = QUEST_TYPE.FIND_FIGHTLING;
                            break;
                        case CREATURE_TYPE.CREATURE_TYPE_CHAMPION:
                            type = QUEST_TYPE.FIND_CHAMPION;
                            break;
                    }
                    break;   
            }


            return type;
        }
    }
    public static void SetRewardByBooster(RPC_DATA_Minigame_Booster booster, bool tokenUsed)
    {
        // Stores the token flag and copies the booster's loadouts, sorted with the largest total
        // weight first. It resets the reroll state, then rolls the first reward.
        TokenUsed = tokenUsed;
        MiniGameBoosterList.Clear();
        MiniGameBoosterList = booster.mLoadouts.ToList();
        MiniGameBoosterList.Sort(delegate(KeyValuePair<int, List<RPC_DATA_MinigameRewardItem>> pair1,
            KeyValuePair<int, List<RPC_DATA_MinigameRewardItem>> pair2)
        {
            return GetLoadoutWeight(pair2.Value).CompareTo(GetLoadoutWeight(pair1.Value));
        });
        RerollCount = 0;
        LastRollMinBorder = 0;
        SetMinigameReward();
    }

    /// <summary>
    /// Rolls one reward. maxRoll is the sum of all loadout weights, and Random.Range with ints
    /// excludes the upper bound, so the first roll is 1 to maxRoll - 1. The roll picks a loadout
    /// band, its position inside that band sets the amount, and an item is chosen from the loadout.
    /// The result replaces RewardData.
    /// </summary>
    private static void SetMinigameReward()
    {
        var maxRoll = 0;
        foreach (var loadout in MiniGameBoosterList)
        {
            maxRoll += GetLoadoutWeight(loadout.Value);
        }

        var roll = UnityEngine.Random.Range(1, maxRoll);
        if (RerollCount > 0)
        {
            // Efficiency is scaled by 1/10000, so 10000 leaves the roll as it is and 12000 raises
            // 40 to 48; the result is capped at maxRoll.
            roll = Mathf.RoundToInt(roll * RPC_LS_ClientDatabaseInit.instance.playerData.mEfficency / 10000f);
            roll = roll > maxRoll ? maxRoll : roll;
            
            // The bonus is a percentage of maxRoll, indexed from 0 for the first reroll; with
            // maxRoll 100 and a bonus of 10, 48 becomes 58, again capped.
            var bonus = RPC_LS_ClientDatabaseInit.instance.mConfigMinigame.RerollBonus(RerollCount - 1) / 100f;

            roll = Mathf.RoundToInt(roll + (maxRoll * bonus));
            roll = roll > maxRoll ? maxRoll : roll;
        }
        
        var minBorder = 0;
        var maxBorder = 0;
        var isLowerThanLastReroll = false;
        var scoreRatio = 0.0f;
        // A roll at or below the previous band's lower border keeps its original ratio for the amount. It is moved into
        // the previous band so the loadout never gets worse.
        if (roll <= LastRollMinBorder)
        {
            isLowerThanLastReroll = true;
            scoreRatio = (float)roll / (float)maxRoll;
            roll = LastRollMinBorder + 1;
        }

        roll = roll > maxRoll ? maxRoll : roll;
        // The roll is capped again here, because LastRollMinBorder + 1 may exceed maxRoll.
        var items = GetListRewardItems(MiniGameBoosterList, roll, ref minBorder, ref maxBorder);

        // Makes the roll relative to its band: with bands of 60 and 40, a roll of 75 lands in the
        // second band, giving maxBorder 40, roll 15 and a ratio of 0.375.
        maxBorder -= minBorder;
        roll -= minBorder;
        minBorder = 0;
        
        if (!isLowerThanLastReroll)
        {
            scoreRatio = (float) roll/(float) maxBorder;
        }

        // The item is chosen uniformly within the loadout; item weights only shape the band sizes.
        var rewardIndex = UnityEngine.Random.Range(0, items.Count);
        var reward = items[rewardIndex];
        // With mMin 10, mMax 50 and a ratio of 0.375, the count is round(15) + 10 = 25.
        var count = Mathf.RoundToInt((reward.mMax - reward.mMin) * scoreRatio) + reward.mMin;
        reward.count = count;

        // The first-time monster list is replaced only when one is found; otherwise the current
        // list stays as it is.
        var firstTimeMonster = RPC_LS_ClientDatabaseInit.instance.GetMinigameFirstTimeMonster(reward);
        if (firstTimeMonster != null)
        {
            FirstTimeMonsterData = new List<RPC_Event_FirstTimeMonster>();
            FirstTimeMonsterData.Add(firstTimeMonster);
        }

        // RewardData now holds a single item, so PreviewCount is 0.
        RewardData = new List<RewardItem>();
        RewardData.Add(reward);
    }

    /// <summary>
    /// Sums item weights; an empty loadout weighs 0 and so owns no band.
    /// </summary>
    private static int GetLoadoutWeight(List<RPC_DATA_MinigameRewardItem> items)
    {
        var maxRoll = 0;
        foreach (RPC_DATA_MinigameRewardItem item in items)
        {
            maxRoll += item.mWeight;
        }
        return maxRoll;
    }

    /// <summary>
    /// Walks cumulative weight totals in list order and returns the first loadout whose total
    /// reaches the roll. It sets the band borders and records the lower border in
    /// LastRollMinBorder. It returns null only when the roll is above the total of every loadout.
    /// </summary>
    private static List<RPC_DATA_MinigameRewardItem> GetListRewardItems(List<KeyValuePair<int, List<RPC_DATA_MinigameRewardItem>>> list, int roll, ref int minBorder, ref int maxBorder)
    {
        var min = 0;

        foreach (KeyValuePair<int, List<RPC_DATA_MinigameRewardItem>> pair in list)
        {
            min += GetLoadoutWeight(pair.Value);
            if (roll <= min)
            {
                minBorder = min - GetLoadoutWeight(pair.Value);
                maxBorder = min;
                LastRollMinBorder = minBorder;
                return pair.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// An index outside _effects logs an error and returns null instead of throwing.
    /// </summary>
    public GameObject GetEffect(int index)
    {
        if (index < 0 || index >= _effects.Length)
        {
            Debug.LogError("No effect for Rarity: " + index);
            return null;
        }

        return _effects[index];
    }
    
    

}
