/*
 * Builds the quest screen. On Init it creates one slot per QuestManager slot, fills each slot that
 * has a quest with mode and difficulty icons, and shows the currency totals. Outside the tutorial,
 * the speech bubble's type is worked out from the counted slot states. In the tutorial, it gets
 * text for each quest instead. Init subscribes to the static PossibleRewardShow event that reruns
 * this choice, and CleanUp unsubscribes, so the two calls must stay paired.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Serializable so Unity can show and save this reward in the inspector.
/// </summary>
[System.Serializable]
public class QuestReward
{
  public PORTAL_TYPE portalType;
  public float openingTime = 10f;
}

public class QuestPage : BaseMenuPage<QuestPage>, IPage
{
	[SerializeField]
	private QuestSpeechBubble	_speechBubble;

	[SerializeField]
	private	Portal[]	_portals;
	
	[SerializeField]
	private GameObject	_slotGameObject;

	[SerializeField]
	private RectTransform	_slotListTransform;

	[SerializeField]
	private CurrencyViewController	_currencyController;

	[SerializeField]
	private RectTransform	_closeButtonTransform;

	[SerializeField]
	private	List<QuestModeIcon>		_modeIcons = new List<QuestModeIcon>();

	[SerializeField]
	private	List<QuestComplexityIcon>	_complexityIcons = new List<QuestComplexityIcon>();

	[SerializeField]
	private	List<QuestComplexityIcon>	_infoComplexityIcons = new List<QuestComplexityIcon>();

	private List<QuestSlot>	_slots = new List<QuestSlot>();

	/// <summary>
	/// Linear search that returns the first matching entry's sprite, or null when none matches;
	/// that null goes straight into QuestSlot.Init.
	/// </summary>
	private Sprite GetModeIcon(QUEST_MODE mode)
	{
		foreach(QuestModeIcon icon in _modeIcons)
		{
			if(icon.Mode == mode)
			{
				return icon.Icon;
			}
		}
		return null;
	}

	private Sprite GetComplexityIcon(QUEST_DIFFICULTY complexity)
	{
		foreach(QuestComplexityIcon icon in _complexityIcons)
		{
			if(icon.Complexity == complexity)
			{
				return icon.Icon;
			}
		}
		return null;
	}

	public Sprite GetInfoComplexityIcon(QUEST_DIFFICULTY difficulty)
	{
		foreach(QuestComplexityIcon icon in _infoComplexityIcons)
		{
			if(icon.Complexity == difficulty)
			{
				return icon.Icon;
			}
		}
		return null;
	}

	protected override void Init()
	{
		previousPage = new PreviousPageValues("gamemenu.core", "RadarPage");
		MainMenuHolder.Instance.SetHolderActive(false);

		gameObject.GetComponent<Animation>().Play("QuestIdleBlink");

		PossibleRewardShow.OnTimerTransitionComplete += OnTimerTransitionComplete;

		_currencyController.SetCurrency(1, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent);
		_currencyController.SetCurrency(2, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(2).mCurrent);

		bool inTutorial = (RPC_LS_ClientDatabaseInit.instance.playerData.mQuests.InTutorial == 1);

		// Slot ids are 1-based: loop index 0 looks up slot id 1. Outside the tutorial, a slot with
		// no quest is still created and added but never initialised.
		for(int i = 0; i < QuestManager.Instance.AmountSlots; i++)
		{
			GameObject obj = GameObject.Instantiate(_slotGameObject) as GameObject;
			obj.transform.SetParent(_slotListTransform);
			obj.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
			obj.transform.localPosition = Vector3.zero;
			// The slot is added before any check, so _slots keeps slot order and every slot counts
			// toward SpeechType's totals.
			_slots.Add(obj.GetComponent<QuestSlot>());

			QuestData questData = QuestManager.Instance.GetQuestBySlotId((uint)(i+1));
			if(questData != null)
			{
				obj.GetComponent<QuestSlot>().Init(questData, GetModeIcon(questData.Mode), GetComplexityIcon(questData.Complexity), false, -1);
			}
			else if(inTutorial)
			{
				// In the tutorial an empty slot gets the tutorial flag and its zero-based index
				// instead of quest data.
				obj.GetComponent<QuestSlot>().Init(null, null, null, true, i);
			}
		}

		if(!inTutorial)
		{
			_speechBubble.Type = SpeechType;
		}
		else
		{
			foreach(QuestSlot slot in _slots)
			{
				QuestData questData = QuestManager.Instance.GetQuestBySlotId(slot.SlotId);
				if(questData != null)
				{
					// Called once per slot that has a quest, so with several such slots the bubble
					// shows what the last call set.
					_speechBubble.SetTutorialSpeechTextByQuestId(questData.ID, slot.IsPortalReadyToCollect);
				}
			}
		}

	}

	/// <summary>
	/// Checks run in priority order: finished-with-timer-not-started, then ready to collect, then
	/// all counting. For example, with three slots where one is finished and two are ready, the
	/// result is QUEST_COMPLETE_TIMER_NOT_STARTED. With no slots, 0 equals Count, so
	/// ALL_QUESTS_COMPLETE_TIMER_NOT_STARTED is returned.
	/// </summary>
	QUEST_SPEECH_TYPE	SpeechType
	{
		get
		{
			QUEST_SPEECH_TYPE speechType = QUEST_SPEECH_TYPE.NORMAL;
			int numPortalReadyToCollect = 0;
			int activeCountingPortal = 0;
			int numFinishedQuestNotStartedTime = 0;
			foreach(QuestSlot slot in _slots)
			{
				if(slot.IsCounting)
				{
					++activeCountingPortal;
				}

				if(slot.IsFinishedAndTimerNotActive)
				{
					++numFinishedQuestNotStartedTime;
				}

				if(slot.IsPortalReadyToCollect)
				{
					++numPortalReadyToCollect;
				}
			}
			if(numFinishedQuestNotStartedTime == _slots.Count)
			{
				speechType = QUEST_SPEECH_TYPE.ALL_QUESTS_COMPLETE_TIMER_NOT_STARTED;
			}
			else if(numFinishedQuestNotStartedTime > 0)
			{
				speechType = QUEST_SPEECH_TYPE.QUEST_COMPLETE_TIMER_NOT_STARTED;
			}
			else if(numPortalReadyToCollect == 1)
			{
				speechType = QUEST_SPEECH_TYPE.ONE_PORTAL_READY_TO_COLLECT;
			}
			else if(numPortalReadyToCollect > 1)
			{
				speechType = QUEST_SPEECH_TYPE.MORE_THAN_ONE_PORTAL_READY_TO_COLLECT;
			}
			else if(activeCountingPortal == _slots.Count)
			{
				speechType = QUEST_SPEECH_TYPE.ALL_PORTALS_COUNTING_DOWN;
			}
			return speechType;
		}
	}

	void	OnTimerTransitionComplete()
	{
		// Runs the same speech-bubble selection as Init so the bubble follows slot states after a
		// timer transition.
		if(RPC_LS_ClientDatabaseInit.instance.playerData.mQuests.InTutorial == 0)
		{
			_speechBubble.Type = SpeechType;
		}
		else
		{
			foreach(QuestSlot slot in _slots)
			{
				QuestData questData = QuestManager.Instance.GetQuestBySlotId(slot.SlotId);
				if(questData != null)
				{
					_speechBubble.SetTutorialSpeechTextByQuestId(questData.ID, slot.IsPortalReadyToCollect);
				}
			}
		}
	}

	private void Start()
	{
		// Rebuilds the close button's layout at once rather than waiting for the next layout pass.
		LayoutRebuilder.ForceRebuildLayoutImmediate(_closeButtonTransform);
	}

	protected override void CleanUp()
	{
		base.CleanUp();
		PossibleRewardShow.OnTimerTransitionComplete -= OnTimerTransitionComplete;
	}
}
