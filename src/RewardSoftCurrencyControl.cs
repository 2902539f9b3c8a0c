/// <summary>
/// Soft-currency reward control. Its header key is SOFT_CURRENCY_HEADER_ plus the two-digit
/// TypeValue, upper-cased, and Currency reads the current amount of currency id 1, ignoring writes.
/// </summary>
public class RewardSoftCurrencyControl : RewardCurrencyControl
{
    public RewardSoftCurrencyControl(RewardItem model): base(model)
    {

    }

    public override string Name
    {
        get { return Localization.Get("SOFT_CURRENCY_HEADER_" + TypeValue.ToString("00")).ToUpper(); }
    }

    protected override int Currency
    {
        get { return RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent; }
        set { }
    }
}
