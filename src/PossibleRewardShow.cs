/*
 * Relays parameterless calls to delegate fields, and invokes each field only when something is
 * subscribed to it.
 */
using UnityEngine;

public class PossibleRewardShow : MonoBehaviour {
	[SerializeField]
	private int questHolderID;


	public delegate void TimerTransitionComplete();
	/// <summary>
	/// This field is static, so all instances share one subscriber list, and
	/// CompleteAnimationFinished on any instance notifies every subscriber.
	/// </summary>
	public static TimerTransitionComplete OnTimerTransitionComplete;

	public delegate void ShowNextIcon();
	public ShowNextIcon OnShowNextIcon;

	public delegate void SetRewardIcon();
	public SetRewardIcon OnSetRewardIcon;

	public delegate void SmallIcon();
	public SmallIcon OnSetSmallIcon;
	private QuestPage _questPage;

	void Awake(){
		_questPage = FindObjectOfType<QuestPage>();
	}
	public void CompleteAnimationFinished(){
		if(OnTimerTransitionComplete != null)
			OnTimerTransitionComplete();
	}

	private void ShowNext()
	{
		if(OnShowNextIcon != null)
			OnShowNextIcon();
	}

	private void SetReward()
	{
		if(OnSetRewardIcon != null)
			OnSetRewardIcon();
	}

	private void SetSmallIcon()
	{
		if(OnSetSmallIcon != null)
			OnSetSmallIcon();
	}
}
