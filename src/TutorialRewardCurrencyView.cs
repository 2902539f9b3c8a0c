/*
 * Shows a currency reward in the tutorial. Assigning Control turns the component on and runs
 * Refresh, which fills the name, count, colours, ability rows, icons, advisor keys and cap label,
 * then starts the show animation through the texture handler. While enabled, RewardEvents
 * animation events drive the total. Start-add counts it up from zero to Count, capped at Cap, and
 * fills the progress image. End-add stops the count and sets the total to the model's duplicates.
 * After-hide destroys the active effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

[RequireComponent(typeof(RewardEvents))]
public class TutorialRewardCurrencyView : MonoBehaviour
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
	private int _count;
	[SerializeField]
	private Text _totalText;
	[SerializeField]
	private Image _progress;
	[SerializeField]
	private Text _maxLabel;
	[SerializeField]
	private Text _capAmountText;
	[SerializeField]
	private GameObject _fullText;
	private RewardEvents _animatorEvents;
	private TutorialRewardCurrencyControl _control;
	[SerializeField]
	private AnimationCurve _countCurve;
	public Text Subtitle;
	public Text[] ColorizedText;
	public RawImage[] ColorizedImage;
	public RawImage CreatureIcon;
	public RawImage CurrencyTotalIcon;
	public Text[] AbilityText;
	/// <summary>
	/// Holds the whole number shown in TotalText.
	/// </summary>
	private int _total;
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
	protected Text TotalText { get => _totalText; set => _totalText = value; }
	/// <summary>
	/// The RewardEvents component is found once and then cached. RequireComponent makes sure the
	/// component is present.
	/// </summary>
	protected RewardEvents AnimatorEvents { get => _animatorEvents = _animatorEvents ?? GetComponent<RewardEvents>(); set => _animatorEvents = value; }
	public TutorialRewardCurrencyControl Control
	{
		get => _control;
		set
		{
			_control = value;
			// Turning the component on registers the animation listeners through OnEnable before
			// Refresh starts the show animation.
			enabled = true;
			Refresh();
		}
	}
	protected AnimationCurve CountCurve { get => _countCurve; set => _countCurve = value; }
	protected float CountDuration { get => _countDuration; set => _countDuration = value; }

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
	/// <summary>
	/// Unlike OnTextureChanged, this does not trigger the show animation.
	/// </summary>
	protected void OnTotalTextureChanged(Texture oldValue, Texture newValue)
	{
		if (CurrencyTotalIcon != null)
		{
			CurrencyTotalIcon.texture = newValue;
			CurrencyTotalIcon.SetNativeSize();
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
		if (AbilityText.Length > ability)
		{
			AbilityText[ability].text = newText;
			AbilityText[ability].transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(newText));
		}
	}
	/// <summary>
	/// Needs Control and AdvisorView to be set. This Refresh does not touch the effect or the
	/// fusion values; it sets the cap label only when one is assigned.
	/// </summary>
	public void Refresh()
	{
		OnNameChanged(null, Control.Name);
		OnCountChanged(0, Control.Count);
		OnSubtitleChanged(null, Control.Subtitle);
		OnColorChanged(Color.white, Control.Color);
		OnAbilityTextChanged(0, null, Control.GetAbilityText(0));
		OnAbilityTextChanged(1, null, Control.GetAbilityText(1));
		OnTextureChanged(null, Control.Icon);
		OnTotalTextureChanged(null, Control.CurrencyTotalIcon);
		AdvisorView.LocaKeys = Control.AdvisorText;
		if (_capAmountText != null)
		{
			_capAmountText.text = Control.Cap.ToString();
		}
	}
	protected int Total
	{
		get => _total;
		set
		{
			TotalText.text = value.ToString();
			_total = value;
		}
	}
	/// <summary>
	/// Counts up like the creature view, but rounds each step to a whole number. With Count 80 and
	/// Cap 50, the label stops at 50 while the fill ratio reaches 1.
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
			var total = Mathf.RoundToInt(Mathf.Lerp(startTotal, endTotal, evaluatedTime));
			// A cap of zero leaves the count unclamped.
			Total = Control.Cap == 0 ? total : Mathf.Min(total, Control.Cap);
			if (_progress)
			{
				// The fill is the unclamped total over the cap, clamped to 0..1. For example, 30
				// out of 50 gives 0.6.
				_progress.fillAmount = Mathf.Clamp01((float)total / (float)Control.Cap);
			}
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
		// These listeners are removed again in OnDisable.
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
	/// <summary>
	/// Refresh in this class does not call this, so the effect changes only when it is called from
	/// outside. The old effect is destroyed even when no new prefab is found.
	/// </summary>
	public void OnTypeValueChange(int oldValue, int newValue)
	{
		if (_activeEffect)
		{
			Destroy(_activeEffect);
		}
		var prefab = TutorialRewardsPage.Instance.GetEffect(newValue);
		if (prefab)
		{
			_activeEffect = Instantiate(prefab, _icon.transform);
		}
	}
}
