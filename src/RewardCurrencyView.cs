/*
 * Displays a currency reward and animates it being added. Over CountDuration seconds the shown
 * total rises from its start to start plus Count while the shown gain falls to zero, both shaped
 * by CountCurve. The coroutine starts when the reward events signal the add start and is stopped
 * at the add end, which snaps the total to the control's total plus its minimum count and clears
 * Count. Refresh redraws the total, the localized uppercase currency name and the text colour.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public abstract class RewardCurrencyView<T> : RewardView<T>
    where T : RewardCurrencyControl
{
    [SerializeField]
    private AnimationCurve _countCurve;
    [SerializeField]
    private float _countDuration = 1.0f;

    [SerializeField]
    private Text _totalText;

    [SerializeField]
    private Text _currencyNameText;
    [SerializeField]
    private string _currencyName;

    [SerializeField]
    private Text[] _colorizedText;
    [SerializeField]
    private Color _color;

    [SerializeField]
    private RawImage _currencyTotalIcon;

    protected AnimationCurve CountCurve { get { return _countCurve; } set { _countCurve = value; } }
    protected float CountDuration { get { return _countDuration; } set { _countDuration = value; } }

    protected Text TotalText { get { return _totalText; } set { _totalText = value; } }

    protected Text CurrencyNameText { get { return _currencyNameText; } set { _currencyNameText = value; } }
    protected string CurrencyName { get { return _currencyName; } set { _currencyName = value; } }

    protected Text[] ColorizedText { get { return _colorizedText; } set { _colorizedText = value; } }
    protected Color Color { get { return _color; } set { _color = value; } }

    protected RawImage CurrencyTotalIcon { get { return _currencyTotalIcon; } set { _currencyTotalIcon = value; } }

    /// <summary>
    /// Writing Total updates the label and the control's total together, so the shown and stored
    /// values stay in step.
    /// </summary>
    protected int Total
    {
        get { return Control.Total; }
        set
        {
            TotalText.text = value.ToString();
            Control.Total = value;
        }
    }

    private IEnumerator AddGain()
    {
        float t = 0;
        float evaluatedTime = 0;
        int startTotal = Total;
        // For example, a total of 100 with Count 20 animates the total from 100 to 120 and the
        // gain from 20 to 0.
        int endTotal = startTotal + this.Count;
        int startGain = this.Count;
        int endGain = 0;

        do
        {
            // t grows by this frame's share of CountDuration and is clamped to 1, so the loop ends
            // exactly when t reaches 1, after a last frame that uses the curve's value at 1.
            t = Mathf.Clamp01(t + Time.deltaTime / CountDuration);
            evaluatedTime = CountCurve.Evaluate(t);

            SetGain(
                Mathf.RoundToInt(Mathf.Lerp(startTotal, endTotal, evaluatedTime)),
                Mathf.RoundToInt(Mathf.Lerp(startGain, endGain, evaluatedTime))
                );
            yield return new WaitForEndOfFrame();
        }
        while (t != 1);
    }

    /// <summary>
    /// The base applies only the total; the count argument is there for overrides.
    /// </summary>
    protected virtual void SetGain(int total, int count)
    {
        Total = total;
    }

    protected virtual void OnTotalChanged(int oldValue, int newValue)
    {
        Total = newValue;
    }

    protected override void OnTypeValueChange(int oldValue, int newValue)
    {
        // For SubType 2 the tier passed on is at least 1; otherwise it is one lower, floored at 0,
        // so 3 becomes 2 and 0 stays 0.
        base.OnTypeValueChange(oldValue, Control.SubType == 2 ? Mathf.Max(newValue, 1) : Mathf.Max(newValue - 1, 0));
    }

    public virtual void SetColor(Color color)
    {
        // With no colorized texts assigned, nothing is recoloured.
        if (ColorizedText != null)
        {
            for (int i = 0; i < ColorizedText.Length; ++i)
            {
                ColorizedText[i].color = color;
            }
        }
    }

    public override void Refresh()
    {
        base.Refresh();
        OnTotalChanged(0, Control.Total);
        CurrencyNameText.text = Localization.Get(Control.Name).ToUpper();
        SetColor(Color);
    }

    protected override void OnAddRewardStart()
    {
        base.OnAddRewardStart();
        StopAllCoroutines();
        StartCoroutine(AddGain());
    }

    protected override void OnAddRewardStop()
    {
        base.OnAddRewardStop();
        StopAllCoroutines();
        // The gain label is cleared along with the snap, so no leftover count is shown.
        Total = Control.Total + Control.CountMin;
        Count = 0;
    }
}
