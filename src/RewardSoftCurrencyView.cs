/// <summary>
/// After the base handling, sets the icon from the preloaded soft-currency holder by the new type
/// value, resizes it to native size and shows the view, but only when an icon is assigned.
/// </summary>
public class RewardSoftCurrencyView : RewardCurrencyView<RewardSoftCurrencyControl>
{
    protected override void OnTypeValueChange(int oldValue, int newValue)
    {
        base.OnTypeValueChange(oldValue, newValue);

        if (Icon != null)
        {
            Icon.texture = RewardsPage.Holders["shoprewardsoftcurrency.core"].GetSpriteWithID(newValue).texture;
            Icon.SetNativeSize();
            
           Show();
        }
    }
}
