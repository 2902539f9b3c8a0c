/*
 * Drives the main-menu quest button: a badge with the number of finished quests, a countdown to
 * the soonest reward, a portal-ready state, and tutorial highlighting. Start counts finished
 * quests once, sets the tutorial arrow and overlay from two pref flags, then sets the badge and
 * animator and starts a repeating shake. OnButtonClicked records those flags. LateUpdate rescans
 * the slots every frame until a reward becomes openable.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class QuestButton : MonoBehaviour {

	[SerializeField]
	private TutorialArrow _arrow;

	[SerializeField]
	private GameObject _arrowOverlay;

	[SerializeField]
	private Text _buttonDescription;

	[SerializeField]
	private Image _notificationImage;

	[SerializeField]
	private Text _questsCompletableText;

	[SerializeField]
	private Animator _animator;

	[SerializeField]
	private Canvas _refCanvas;

	private float _lowestRewardOpeningTime = 0;
    private bool _setOpeningTime = false;

    private int _questsCompletable = 0;
    private bool _rewardOpenable = false;

    private int _notificationBoolHash = Animator.StringToHash("notification");
    private int _timerBoolHash = Animator.StringToHash("timer");
    private int _portalReadyBoolHash = Animator.StringToHash("portalReady");

    // Use this for initialization
    void Start()
    {
        // Slot IDs start at 1, so loop index i fetches slot i+1. Slots that return null are
        // skipped.
        for (int i = 0; i < QuestManager.Instance.AmountSlots; i++)
        {
			QuestData qdata = QuestManager.Instance.GetQuestBySlotId((uint)(i+1));
            if (qdata != null)
            {
                if (qdata.QuestFinished)
                {
					_questsCompletable++;
                }
            }
        }

		Debug.Log ("<color=red> _questsCompletable : " + _questsCompletable + "</color> \n");

		// This applies only during the tutorial. On the first visit the button stays highlighted
		// until its first press. Later, while any quest is finished, it stays highlighted until
		// the second press. Otherwise the highlight and overlay are cleared and the menu buttons
		// are re-enabled.
		if(RPC_LS_ClientDatabaseInit.instance.playerData.mQuests.InTutorial == 1)
		{
			if(!ObscuredPrefs.GetBool ("QUEST_FIRST_TIME_PRESSSED"))
			{
				_refCanvas.sortingOrder = 4;
				_arrow.SelectedLocation = ARROW_LOCATION.ARROW_LOCATION_RIGHT;
				_arrowOverlay.SetActive(true);
				_arrow.gameObject.SetActive(true);
				MainMenuHolder.Instance.ActivateButtons (false);
				MainMenuHolder.Instance.ActiveOverlay (true);
			}
			else
			{
				if(_questsCompletable > 0)
				{
					if(!ObscuredPrefs.GetBool ("QUEST_SECOND_TIME_PRESSSED"))
					{
						_refCanvas.sortingOrder = 4;
						_arrow.SelectedLocation = ARROW_LOCATION.ARROW_LOCATION_RIGHT;
						_arrowOverlay.SetActive(true);
						_arrow.gameObject.SetActive(true);
						MainMenuHolder.Instance.ActivateButtons (false);
						MainMenuHolder.Instance.ActiveOverlay (true);
					}
					else
					{
						_refCanvas.sortingOrder = 0;
						_arrowOverlay.SetActive(false);
						_arrow.gameObject.SetActive(false);
						MainMenuHolder.Instance.ActivateButtons (true);
						MainMenuHolder.Instance.ActiveOverlay (false);
					}
				}
				else
				{
					_refCanvas.sortingOrder = 0;
					_arrowOverlay.SetActive(false);
					_arrow.gameObject.SetActive(false);
					MainMenuHolder.Instance.ActivateButtons (true);
					MainMenuHolder.Instance.ActiveOverlay (false);
				}
			}
		}
        SetButtonAppearance();
    }

	public void OnButtonClicked()
	{
		// Each press clears the highlight and sets at most one flag. It sets the first-press flag,
		// or, if that flag is already set and a quest is finished, the second-press flag.
		if(!ObscuredPrefs.GetBool ("QUEST_FIRST_TIME_PRESSSED"))
		{
			_refCanvas.sortingOrder = 0;
			ObscuredPrefs.SetBool ("QUEST_FIRST_TIME_PRESSSED", true);
		}
		else if(_questsCompletable > 0 && !ObscuredPrefs.GetBool ("QUEST_SECOND_TIME_PRESSSED"))
		{
			_refCanvas.sortingOrder = 0;
			ObscuredPrefs.SetBool ("QUEST_SECOND_TIME_PRESSSED", true);
		}
	}

    private void SetButtonAppearance()
    {
        _notificationImage.enabled = _questsCompletable > 0 ;
        _animator.SetBool(_notificationBoolHash, _questsCompletable > 0);

        // _rewardOpenable is still false when Start calls this, so the timer text and timer
        // animation start on.
        _buttonDescription.enabled = !_rewardOpenable;
        _animator.SetBool(_timerBoolHash, !_rewardOpenable);

        _animator.SetBool(_portalReadyBoolHash, _rewardOpenable);


        if (_questsCompletable > 0)
        {
            _questsCompletableText.text = _questsCompletable.ToString();
        }
        else
        {
            _questsCompletableText.text = string.Empty;
        }

        // Shake runs 1 second after this call and then every 10 seconds, until OnDestroy cancels
        // it.
        InvokeRepeating("Shake", 1, 10);
    }

    private void Shake()
    {
        // Shakes only when there is nothing to collect or open, based on the count taken in Start.
        if (_questsCompletable <= 0 && !_rewardOpenable)
        {
            _animator.SetTrigger("shake");
        }
    }

    void LateUpdate()
    {
        // Nothing in this class resets _rewardOpenable to false, so once any slot is ready this
        // method does no further work.
        if (_rewardOpenable)
        {
            return;
        }

        int secondsUntilRewardOpens = 0;
        uint slotsDone = 0;
		uint slotsReady = 0;

        for (int i = 0; i < QuestManager.Instance.AmountSlots; i++)
        {
			QuestData qdata = QuestManager.Instance.GetQuestBySlotId((uint)(i+1));
            if (qdata != null)
            {
                //for notification
                if (qdata.QuestFinished && qdata.TimeStampToCollectReward == 0)
                {
                    slotsDone++;
                }
				
                //for timer
                if (qdata.RemainingTime > 0 )
                {
					// Zero means no timer has been seen yet, so this keeps the smallest positive
					// time. Slots at 120 and 45 seconds give 45.
					if(secondsUntilRewardOpens == 0 || secondsUntilRewardOpens > qdata.RemainingTime)
						secondsUntilRewardOpens = qdata.RemainingTime;
                }
				else if(qdata.RemainingTime < 0 || ObscuredPrefs.GetBool("QUEST_TUTORIAL_DONE_" + qdata.ID))
                {
                    _rewardOpenable = true;
                    _animator.SetBool(_notificationBoolHash, false);
                    _buttonDescription.text = string.Empty;
                    _notificationImage.enabled = false;
                    _questsCompletableText.text = string.Empty;

                    _animator.SetBool(_timerBoolHash, false);
                    _animator.SetBool(_portalReadyBoolHash, true);

					slotsReady++;
                }
            }
        }

		if (secondsUntilRewardOpens > 0) {
			// While counting down, the badge shows finished quests that still await a timer, and
			// only when no slot is ready.
			if (slotsReady == 0 && slotsDone > 0)
			{
				_notificationImage.enabled = true;
				_questsCompletableText.text = slotsDone.ToString();
			}
			else
			{
				_notificationImage.enabled = false;
				_questsCompletableText.text = string.Empty;
			}

			_buttonDescription.text = Utility.FormatTime(Mathf.RoundToInt(secondsUntilRewardOpens), false);
		}
		else if(secondsUntilRewardOpens == 0){
			_buttonDescription.text = string.Empty;
		}
    }

    void OnDestroy()
    {
        CancelInvoke("Shake");
    }
}
