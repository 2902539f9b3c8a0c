/*
 * Shows a localized daily login info popup when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyLoginManager : SingletonMonobehaviour<DailyLoginManager>
{
	public void Clicked()
	{
		InfoManager.ShowInfo(Localization.Get("DailyLoginBody"), Localization.Get("DailyLoginHeader"), null);
	}
}
