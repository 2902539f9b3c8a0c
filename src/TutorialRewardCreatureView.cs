/*
 * Shows a creature reward in the tutorial. Assigning Control turns the component on and calls
 * Refresh, which pushes each control value into the UI through the On...Changed handlers, swaps
 * the effect prefab and passes the advisor keys on. While enabled, the component listens to
 * RewardEvents animation events. Start-add runs a coroutine that counts the progress label up from
 * zero to Count along CountCurve. End-add stops it and sets the label to the model's duplicates.
 * After-hide destroys the active effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(RewardEvents))]
public class TutorialRewardCreatureView : MonoBehaviour
{
	// Fields
	[SerializeField]
	private AdvisorView _advisorView;
	[SerializeField]
	private Text _name;
	[SerializeField]
	private RawImage _icon;
	[SerializeField]
	private Text _countText;
	/// <summary>
	/// Backs Count, which Refresh sets from Control.Count. AddGain later uses it as the count-up
	/// target.
	/// </summary>
	private int _count;
	private RewardEvents _animatorEvents;
	private TutorialRewardCreatureControl _control;
	[SerializeField]
	private AnimationCurve _countCurve;
	public Text Subtitle;
	public Text[] ColorizedText;
	public RawImage[] ColorizedImage;
	public RawImage CreatureIcon;
	public Text[] AbilityText;
	[SerializeField]
	private Text CreatureLevelText;
	[SerializeField]
	private Text FusionProgressBarText;
	[SerializeField]
	private Image FusionProgressBar;
	[SerializeField]
	private GameObject FusionProgressBarBackground;
	[SerializeField]
	private Image FusableImage;
	public Sprite fusionNoCreatureBackground;
	public Sprite fusionNormalBackground;
	public Sprite fusionGlowBackground;
	[SerializeField]
	private MinionsForFirstMonsterHandler _minionsView;
	/// <summary>
	/// Holds the animated value shown in FusionProgressBarText.
	/// </summary>
	private float _total;
	/// <summary>
	/// Holds the effect instance under the icon. OnTypeValueChange destroys the old one before it
	/// makes a new one.
	/// </summary>
	private GameObject _activeEffect;
	[SerializeField]
	private float _countDuration = 1f;

	// Properties
	protected AdvisorView AdvisorView { get => _advisorView; set => _advisorView = value; }
	protected Text Name { get => _name; set => _name = value; }
	protected RawImage Icon { get => _icon; set => _icon = value; }
	protected Text CountText { get => _countText; set => _countText = value; }
	protected int Count
	{
		get => _count; set
		{
			_count = value;
			if (CountText != null)
			{
				CountText.text = _count.ToString("0");
			}
		}
	}
	/// <summary>
	/// The RewardEvents component is found once and then cached. RequireComponent makes sure the
	/// component is present.
	/// </summary>
	protected RewardEvents AnimatorEvents { get => _animatorEvents = _animatorEvents ?? GetComponent<RewardEvents>(); set => _animatorEvents = value; }
	public TutorialRewardCreatureControl Control
	{
		get => _control;
		set
		{
			_control = value;
			// Turning the component on runs OnEnable if it was off, so the animation listeners are
			// in place before Refresh starts the show animation.
			enabled = true;
			Refresh();
		}
	}
	protected AnimationCurve CountCurve { get => _countCurve; set => _countCurve = value; }
	protected float CountDuration { get => _countDuration; set => _countDuration = value; }
	public MinionsForFirstMonsterHandler MinionsView { get => _minionsView; set => _minionsView = value; }

	// Methods
	protected virtual void OnNameChanged(string oldName, string newName)
	{
		Name.text = newName;
	}
	protected virtual void OnCountChanged(int oldCount, int newCount)
	{
		Count = newCount;
	}
	private void OnSubtitleChanged(string oldSubtitle, string newSubtitle)
	{
		if (Subtitle != null)
		{
			Subtitle.text = newSubtitle;
		}
	}
	protected void OnTextureChanged(Texture oldValue, Texture newValue)
	{
		if (CreatureIcon != null)
		{
			CreatureIcon.texture = newValue;
			CreatureIcon.SetNativeSize();
			AnimatorEvents.Show();
		}
	}
	private void OnFirstTimeMonsterDataChanged(System.Collections.Generic.List<Sprite> oldValue, System.Collections.Generic.List<Sprite> newValue)
	{
		if (MinionsView != null)
		{
			MinionsView.ActivateView();
		}
	}
	private void OnFusionValuesChanged(CreatureFusionData oldFusionData, CreatureFusionData newFusionData)
	{
		if (CreatureLevelText != null)
		{
			// A level of zero or below shows as "1" here, unlike the blank used in
			// TutorialCreaturesAvailable.
			CreatureLevelText.text = ((newFusionData.Level <= 0) ? "1" : newFusionData.Level.ToString());
		}
		if (FusionProgressBarText != null)
		{
			// Sets the counter to zero ready for the count-up in AddGain.
			Total = 0;
		}
	}
	private void OnColorChanged(Color oldColor, Color newColor)
	{
		if (ColorizedText != null)
		{
			for (int i = 0; i < ColorizedText.Length; i++)
			{
				ColorizedText[i].color = newColor;
			}
		}
		if (ColorizedImage != null)
		{
			for (int i = 0; i < ColorizedImage.Length; i++)
			{
				ColorizedImage[i].color = newColor;
			}
		}
	}
	private void OnAbilityTextChanged(int ability, string oldText, string newText)
	{
		// An index past the end of AbilityText is skipped. Null or empty text hides the row's
		// parent object.
		if (AbilityText.Length > ability)
		{
			AbilityText[ability].text = newText;
			AbilityText[ability].transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(newText));
		}
	}
	/// <summary>
	/// Needs Control and AdvisorView to be set. The texture handler near the end calls
	/// AnimatorEvents.Show, so the reward is shown only after the texts and colours are filled in.
	/// </summary>
	public void Refresh()
	{
		OnNameChanged(null, Control.Name);
		OnCountChanged(0, Control.Count);
		OnSubtitleChanged(null, Control.Subtitle);
		OnColorChanged(Color.white, Control.Color);
		OnAbilityTextChanged(0, null, Control.GetAbilityText(0));
		OnAbilityTextChanged(1, null, Control.GetAbilityText(1));
		OnFusionValuesChanged(null, Control.FusionData);
		OnFirstTimeMonsterDataChanged(null, Control.FirstTimeMonsterData);
		OnTextureChanged(null, Control.Icon);
		OnTypeValueChange(0, Control.EffectIndex);
		AdvisorView.LocaKeys = Control.AdvisorText;
	}
	protected float Total
	{
		get => _total; set
		{
			_total = value;
			if (FusionProgressBarText != null)
			{
				FusionProgressBarText.text = _total.ToString("0");
			}
		}
	}
	/// <summary>
	/// Counts Total from zero to Count along CountCurve. With Count 4, a duration of 1 and a linear
	/// curve, the label reads "2" about half a second in. The loop stops once t clamps to exactly
	/// 1, so the last frame evaluates the curve at 1. A zero duration reaches 1 on the first step.
	/// </summary>
	IEnumerator AddGain()
	{
		float t = 0;
		float evaluatedTime = 0;
		int startTotal = 0;
		int endTotal = (startTotal + Count);
		do
		{
			t = Mathf.Clamp01(t + Time.deltaTime / CountDuration);
			evaluatedTime = CountCurve.Evaluate(t);
			Total = Mathf.Lerp(startTotal, endTotal, evaluatedTime);
			// Runs one step per frame, after that frame has been rendered.
			yield return new WaitForEndOfFrame();
		} while (t != 1.0f);
	}
	protected void OnAddRewardStart()
	{
		// Stopping first keeps a repeated start event from running two count-ups at once.
		StopAllCoroutines();
		StartCoroutine(AddGain());
	}
	protected void OnAddRewardStop()
	{
		StopAllCoroutines();
		// Ends the count early and shows the model's duplicate count at once.
		Total = Control.FusionData.DuplicatesAvailable;
	}
	public void OnRewardHidden()
	{
		if (_activeEffect)
		{
			Destroy(_activeEffect);
		}
	}
	void OnEnable()
	{
		// These three listeners are removed again in OnDisable, so a disabled view ignores the
		// animation events.
		AnimatorEvents.EventStartAdd.AddListener(OnAddRewardStart);
		AnimatorEvents.EventEndAdd.AddListener(OnAddRewardStop);
		AnimatorEvents.EventAfterHide.AddListener(OnRewardHidden);
	}
	void OnDisable()
	{
		AnimatorEvents.EventStartAdd.RemoveListener(OnAddRewardStart);
		AnimatorEvents.EventEndAdd.RemoveListener(OnAddRewardStop);
		AnimatorEvents.EventAfterHide.RemoveListener(OnRewardHidden);
	}
	public void OnTypeValueChange(int oldValue, int newValue)
	{
		if (_activeEffect)
		{
			Destroy(_activeEffect);
		}
		// The effect comes from the TutorialRewardsPage instance by index. If no prefab is
		// returned, the old effect is still gone and no new one is made.
		var prefab = TutorialRewardsPage.Instance.GetEffect(newValue);
		if (prefab)
		{
			_activeEffect = Instantiate(prefab, _icon.transform);
		}
	}
}
