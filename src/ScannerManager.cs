
/// <summary>
/// Shows the daily-login info popup with localized header and body when clicked.
/// </summary>
public class ScannerManager : SingletonMonobehaviour<ScannerManager>
{
	public void Clicked()
	{
		InfoManager.ShowInfo(Localization.Get("DailyLoginBody"), Localization.Get("DailyLoginHeader"), null);
	}


}
