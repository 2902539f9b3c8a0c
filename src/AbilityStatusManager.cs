/*
 * Keeps the status icons for the local player and the opponent in sync with ability-status action
 * messages from the duel. Init subscribes to that action event and starts loading the sprite
 * holder from an asset bundle. HandleRPC routes each message by receiver id to one list and its
 * pair of rows. Entries that already exist, matched by id, get their count updated and a particle,
 * and are destroyed when marked invisible. Unknown visible entries are built by the SetIcon
 * coroutine, which loads the icon prefab, places it in the positive or negative row and appends it
 * to the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AbilityStatusManager : SingletonMonobehaviour<AbilityStatusManager>
{
	/// <summary>
	/// Filled by InitStatusSprites once the bundle load completes; SetIcon reads it both to choose
	/// the row and to get the icon sprite.
	/// </summary>
	SpriteHolder _statusSprites;

    [SerializeField]
    private HorizontalLayoutGroup _playerStatusRowPositive;
    [SerializeField]
    private HorizontalLayoutGroup _playerStatusRowNegative;
    [SerializeField]
    private HorizontalLayoutGroup _opponentStatusRowPositive;
    [SerializeField]
    private HorizontalLayoutGroup _opponentStatusRowNegative;

	/// <summary>
	/// Live icons for each side, matched to incoming data by their id field; only HandleRPC and
	/// SetIcon change these lists.
	/// </summary>
	List<DuelStatusAbility> _playerStatusList = new List<DuelStatusAbility>();
	List<DuelStatusAbility> _opponentStatusList = new List<DuelStatusAbility>();

	protected override void Init()
	{
		DuelManager.GetActionEvent<RPC_DS_Action_AbilityStatus>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_ABILITY_STATUS).ActionEvent += OnAbilityStatusChanged;
		StartCoroutine(InitStatusSprites());
	}

	void OnAbilityStatusChanged(RPC_DS_Action_AbilityStatus rpc)
	{
		// A message for the local player's id goes to the player rows; any other receiver id is
		// treated as the opponent.
		if (rpc.mIDReceiver == RPC_LS_ClientDatabaseInit.instance.playerData.playerId)
		{
			HandleRPC(rpc, _playerStatusList, _playerStatusRowPositive, _playerStatusRowNegative);
		}
		else
		{
			HandleRPC(rpc, _opponentStatusList, _opponentStatusRowPositive, _opponentStatusRowNegative);
		}
	}

	void HandleRPC(RPC_DS_Action_AbilityStatus rpc, List<DuelStatusAbility> referencedList, HorizontalLayoutGroup referencedRowPositive, HorizontalLayoutGroup referencedRowNegative)
	{
		int length = rpc.data.Count;

		for (int i = 0; i < length; i++)
		{
			var data = rpc.data[i];
			// A result of -1 means no icon exists yet for this status. Example: data id 5 against
			// a list holding ids [3, 5] gives index 1.
			int index = referencedList.FindIndex(d => d.id == data.id);
			if (index >= 0)
			{
				// An entry that is about to be removed still gets its count and particle first;
				// the particle is a child of the icon and goes with it when the icon is destroyed
				// below.
				referencedList[index].SetCount(rpc.data[i].count);
				PlayParticles(rpc.data[i], referencedList[index].gameObject, rpc.mIDReceiver);

				if (!rpc.data[i].visible)
				{
					Destroy(referencedList[index].gameObject);
					// Removing inside the loop is fine because the index is looked up afresh for
					// each data item.
					referencedList.RemoveAt(index);
				}
			}
			else if (rpc.data[i].visible)
			{
				// Invisible data with no matching icon is ignored. The icon joins the list only
				// when the coroutine finishes, so later items in this same loop cannot match it
				// yet.
				StartCoroutine(SetIcon(rpc.data[i], referencedRowPositive, referencedRowNegative, referencedList, rpc.mIDReceiver));
			}
		}
	}

	private System.Collections.IEnumerator SetIcon(RPC_DS_Action_AbilityStatus.Data data, HorizontalLayoutGroup referencedRowPositive, HorizontalLayoutGroup referencedRowNegative, List<DuelStatusAbility> referencedList, uint idReceiver)
	{
		GameObject go = null;
		// The callback sets go before this coroutine resumes.
		yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("duelplayerstatus.core", "StatusAbility", (result) => { go = result; }));

		string iconStatus = _statusSprites.GetInfoWithID((int)data.abilityIcon);

		GameObject clone = Instantiate(go);
		// The sprite holder's info string for the icon id picks the row: exactly "pos" goes to the
		// positive row, and any other value goes to the negative row.
		clone.transform.SetParent(iconStatus == "pos" ? referencedRowPositive.transform : referencedRowNegative.transform);
		// Scale and position are reset after reparenting so the icon sits in the layout group at
		// unit scale.
		clone.transform.localScale = Vector3.one;
		clone.transform.localPosition = Vector3.zero;

		DuelStatusAbility statusAbility = clone.GetComponent<DuelStatusAbility>();
		statusAbility.PlayerID = data.creatureOwnerID;
		statusAbility.CreatureID = data.creatureID;
		statusAbility.AbilityID = data.abilityID;
		// Popups open upward only for the local player's icons.
		statusAbility.PopupUpper = idReceiver == RPC_LS_ClientDatabaseInit.instance.playerData.playerId;
		statusAbility.Icon = data.abilityIcon;
		statusAbility.SetImage(_statusSprites.GetSpriteWithID((int)data.abilityIcon).texture);
		statusAbility.SetCount(data.count);
		statusAbility.id = data.id;

		PlayParticles(data, clone, idReceiver);

		// The icon is added only after it is fully set up, so HandleRPC never matches a half-built
		// icon.
		referencedList.Add(clone.GetComponent<DuelStatusAbility>());
	}

	void PlayParticles(RPC_DS_Action_AbilityStatus.Data data, GameObject reference, uint idReceiver)
	{
		int guid = 0;

		// Picks the champion GUID of the duel side whose id equals the receiver; p2 is used for
		// any other id.
		if (DuelManager.init.p1.id == idReceiver)
		{
			guid = DuelManager.init.p1.champion.GUID;
		}
		else
		{
			guid = DuelManager.init.p2.champion.GUID;
		}

		// Queues a visualization whose source and target are the same champion;
		// DuelAbilityManager's queue plays it there.
		DuelAbilityManager.abilityVisualizations.Add(new RPC_DS_Action_Ability(guid, guid, ABILITY_TARGET_ORDER.SEQUENZ, data.effect));

		// The icon variant of the effect is also spawned directly on the icon object.
		GameObject go = Instantiate(SingletonMonobehaviour<DuelAbilityManager>.Instance.getAbilityEffect((uint)data.effect, true));
		go.transform.parent = reference.transform;
		go.transform.position = reference.transform.position;
		go.transform.localScale = Vector3.one;
	}

	private System.Collections.IEnumerator InitStatusSprites()
	{
		yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("duelplayerstatus.core", "DuelPlayerStatusSprites", (result) => { _statusSprites = result.GetComponent<SpriteHolder>(); }));
	}

	protected override void CleanUp()
	{
		DuelManager.GetActionEvent<RPC_DS_Action_AbilityStatus>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_ABILITY_STATUS).ActionEvent -= OnAbilityStatusChanged;
	}


}
