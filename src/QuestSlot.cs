using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot on the quest page. It shows the quest's mode and difficulty, its progress or the time
/// until its reward portal opens, and always the quest that QuestManager holds for its slot, so a
/// collected quest leaves and the next one appears. A tap starts the timer of a finished quest or
/// collects an opened portal; the buy button buys the quest's reward for _rewardPrice hard currency
/// while its portal is not open yet.
/// </summary>
public class QuestSlot : MonoBehaviour
{
    [SerializeField] private Image _modeIcon;
    [SerializeField] private Image _complexityIcon;
    [SerializeField] private Text _progressText;
    [SerializeField] private QuestInfo _questInfo;
    [SerializeField] private uint _rewardPrice;

    public uint SlotId { get; private set; }

    private uint _infoQuestId;

    private QuestData Quest
    {
        get { return QuestManager.Instance.GetQuestBySlotId(SlotId); }
    }

    public bool IsCounting
    {
        get { return Quest != null && Quest.RemainingTime > 0; }
    }

    public bool IsFinishedAndTimerNotActive
    {
        get { return Quest != null && Quest.QuestFinished && Quest.TimeStampToCollectReward == 0; }
    }

    /// <summary>
    /// The same rule as QuestButton: the timer has run out, or the tutorial marked the quest done.
    /// </summary>
    public bool IsPortalReadyToCollect
    {
        get { return Quest != null && (Quest.RemainingTime < 0 || ObscuredPrefs.GetBool("QUEST_TUTORIAL_DONE_" + Quest.ID)); }
    }

    /// <summary>
    /// A filled slot takes its quest's slot id; a tutorial placeholder (no quest yet) gets the slot
    /// that slotIndex, counted from 0, stands for.
    /// </summary>
    public void Init(QuestData questData, Sprite modeIcon, Sprite complexityIcon, bool isTutorialPlaceholder, int slotIndex)
    {
        SlotId = isTutorialPlaceholder ? (uint)(slotIndex + 1) : questData.SlotId;
        _modeIcon.sprite = modeIcon;
        _complexityIcon.sprite = complexityIcon;
        _modeIcon.enabled = !isTutorialPlaceholder;
        _complexityIcon.enabled = !isTutorialPlaceholder;
        if (!isTutorialPlaceholder)
        {
            ShowInfo(questData);
        }
    }

    private void ShowInfo(QuestData quest)
    {
        _infoQuestId = quest.ID;
        _questInfo.Init(quest.Complexity, (int)quest.ID, QuestPage.Instance.GetInfoComplexityIcon(quest.Complexity));
    }

    private void Update()
    {
        QuestData quest = Quest;
        if (quest == null)
        {
            _progressText.text = string.Empty;
        }
        else if (quest.ID != _infoQuestId)
        {
            ShowInfo(quest);
        }
        else if (IsCounting)
        {
            _progressText.text = Utility.FormatTime(quest.RemainingTime, false);
        }
        else
        {
            _progressText.text = System.Math.Min(quest.CurrentAmount, quest.Amount) + " / " + quest.Amount;
        }
    }

    public void OnSlotClicked()
    {
        if (IsFinishedAndTimerNotActive)
        {
            QuestManager.Instance.StartTimer(SlotId);
        }
        else if (IsPortalReadyToCollect)
        {
            QuestManager.Instance.CollectReward(SlotId);
        }
    }

    public void OnBuyClicked()
    {
        if (Quest != null && !IsPortalReadyToCollect)
        {
            QuestManager.Instance.BuyReward(SlotId, _rewardPrice);
        }
    }
}
