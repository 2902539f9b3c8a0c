/*
 * Stores the end-of-match RPC in a static field when the event fires, and unsubscribes after the
 * first delivery. On Init, if that RPC is set, its result and reward are copied into the result
 * and loot views. Going back switches the menu state to DUEL.
 */
using UnityEngine;
using UnityEngine.UI;

public class CombatTutorialEndOfMatchPage : BaseMenuPage<CombatTutorialEndOfMatchPage>, IPage
{
	[SerializeField]
	Result _resultReference;
	[SerializeField]
	CurrencyViewController _currencyViewController;
	[SerializeField]
	LootBadge _rewardHolder;

	static RPC_DS_Action_EndOfMatch _rpc;

	public static void OnGettingEndOfMatch(RPC_DS_Action_EndOfMatch rpc)
	{
		_rpc = rpc;
		DuelManager.GetActionEvent<RPC_DS_Action_EndOfMatch>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_ENDOFMATCH).ActionEvent -= OnGettingEndOfMatch;
	}

	protected override void Init ()
	{
		SetRpcData ();
	}

	void SetRpcData()
	{
		if(_rpc != null)
		{
			_resultReference.MatchResult = _rpc.result;
			_rewardHolder.Reward = _rpc.reward;
		}
	}

	public void BackToDeckSelection()
	{
		BaseManager<GAMEMENUSTATE>.ChangeStateTo(GAMEMENUSTATE.DUEL);
	}
}
