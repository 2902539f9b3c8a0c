/// <summary>
/// Adds a currency total, stored by subclasses, whose writes raise EventTotalChanged with the old
/// and new values.
/// </summary>
public abstract class RewardCurrencyControl : RewardControl
{
    public System.Action<int, int> EventTotalChanged = delegate { };

    protected abstract int Currency { get; set; }

    public RewardCurrencyControl(RewardItem model) : base(model)
    {
    }

    public int Total
    {
        get { return Currency; }
        set { EventTotalChanged(Currency, Currency = value); }
    }
}
