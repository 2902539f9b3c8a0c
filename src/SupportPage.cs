/*
 * Shows the support page with two currencies and the app version, and hides the main menu holder
 * while the page is open. CleanUp shows the holder again. Start and Rebuild force immediate layout
 * passes on the page's button and list transforms.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SupportPage : BaseMenuPage<SupportPage>, IPage
{
	[SerializeField]
	private CurrencyViewController _currencyController;

	[SerializeField]
	private RectTransform _loginButtonTransform;

	[SerializeField]
	private RectTransform _closeButtonTransform;

	[SerializeField]
	private RectTransform _listTransform;

	[SerializeField]
	private Text _versionLabel;

	[SerializeField]
	private List<GameObject> _objectsToDisable = new List<GameObject>();

	protected override void Init()
	{
		// Back navigation returns to the radar page in the game menu bundle.
		base.previousPage = new PreviousPageValues("gamemenu.core", "RadarPage");
		MainMenuHolder.Instance.SetHolderActive(false);
		_currencyController.SetCurrency(1, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(1).mCurrent);
		_currencyController.SetCurrency(2, RPC_LS_ClientDatabaseInit.instance.playerData.mPlayerCurrency.getCurrencyByID(2).mCurrent);
		// The version comes from the app's player settings, so version 1.2 shows as "v1.2".
		_versionLabel.text = "v" + Application.version;
	}

	private void Start()
	{
		LayoutRebuilder.ForceRebuildLayoutImmediate(_loginButtonTransform);
		LayoutRebuilder.ForceRebuildLayoutImmediate(_closeButtonTransform);
	}

	/// <summary>
	/// Recalculates the login button and list layouts now, not at the next canvas update, so their
	/// sizes are current in the same frame.
	/// </summary>
	public void Rebuild()
	{
		LayoutRebuilder.ForceRebuildLayoutImmediate(_loginButtonTransform);
		LayoutRebuilder.ForceRebuildLayoutImmediate(_listTransform);
	}

	protected override void CleanUp()
	{
		base.CleanUp();
		MainMenuHolder.Instance.SetHolderActive(true);
	}
}
