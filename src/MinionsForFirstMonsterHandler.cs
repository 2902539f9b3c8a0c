/*
 * Shows the minion images awarded for a first-time monster. Each reward's typeValue is a creature
 * id whose sprite loads from an asset bundle into the _minionList slot with the same index, so the
 * list needs at least as many slots as there are rewards. Creatures with a negative resource count
 * add first-time XP to Experience. InitMinions also grants XP and credits the rewards to the
 * account, while the minigame variant only totals the XP. CleanUpMinions empties every slot and
 * hides the holder.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MinionsForFirstMonsterHandler : MonoBehaviour {
	[SerializeField]
	private GameObject _minionHolder;
	[SerializeField]
	private List<Image> _minionList = new List<Image>();

	/// <summary>
	/// Accumulates across Init calls; CleanUpMinions does not reset it.
	/// </summary>
	public uint Experience 
	{
		get;
		set;
	}

	#region retrieve functions
	public void InitMinions(RPC_Event_FirstTimeMonster rpc) {
		_minionHolder.SetActive(true);

		for (int i = 0; i < rpc.rewards.Count; i++) {
			int currentCreatureId = rpc.rewards[i].typeValue;

			// Only creatures whose resource count is negative add XP here.
			if(RPC_LS_ClientDatabaseInit.instance.getResourceCountFromID(currentCreatureId, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE) < 0)
			{
				//this sets the experience gained from minions:
				uint colorAndTierValue = (uint)RPC_LS_ClientDatabaseInit.instance.GetColorAndTierLevelForCreature(currentCreatureId).Value;
				Experience += XpManager.GetXpFromFirstTimeMinion( colorAndTierValue );

				// add certain multiplier for every tier
				XpManager.AddXp(EXP_SOURCES.CRAFTING_FIRST_MINION, XP_CLIENT_SRC.CRAFTING, XpManager.GetMultiplierByTier(colorAndTierValue), false);
			}
			
			// Each load runs as its own coroutine, so slots fill in whatever order the bundles
			// finish loading.
			StartCoroutine(SetTexture(currentCreatureId, i));
			
		}
		// Rewards are credited after the loop, so the count checks above see the account as it was
		// before these rewards.
		RPC_LS_ClientDatabaseInit.instance.AddRewardsToAccount(rpc.rewards);
	}

	//with no AddRewards call (for games)
	public void InitMinionsForMinigame(RPC_Event_FirstTimeMonster rpc) {
		_minionHolder.SetActive(true);
		
		for (int i = 0; i < rpc.rewards.Count; i++) {
			int currentCreatureId = rpc.rewards[i].typeValue;
			
			if(RPC_LS_ClientDatabaseInit.instance.getResourceCountFromID(currentCreatureId, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE) < 0)
			{
				//this sets the experience gained from minions:
				uint colorAndTierValue = (uint)RPC_LS_ClientDatabaseInit.instance.GetColorAndTierLevelForCreature(currentCreatureId).Value;
				Experience += XpManager.GetXpFromFirstTimeMinion( colorAndTierValue );
			}
			
			StartCoroutine(SetTexture(currentCreatureId, i));
			
		}
	}

	/// <summary>
	/// Overload for sprites that are already loaded; it fills the slots synchronously with no XP or
	/// reward handling.
	/// </summary>
	public void InitMinions(List<Sprite> minions) {
		_minionHolder.SetActive(true);
		
		for (int i = 0; i < minions.Count; i++) {
			SetTexture(minions[i], i);
		}
	}

	private void SetTexture(Sprite sprite, int index) {
		_minionList[index].sprite = sprite;
		_minionList[index].gameObject.SetActive(true);
	}
	#endregion
	public void ActivateView() {
		_minionHolder.SetActive(true);
	}
	private IEnumerator SetTexture(int spriteID, int index) {
		string abString = RPC_LS_ClientDatabaseInit.instance.getABStringFromResource(spriteID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE);

		string abPrefab = RPC_LS_ClientDatabaseInit.instance.getABPrefabFromResource(spriteID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE);
		SpriteHolder holder = null;
		// Waits for the bundle prefab, takes its SpriteHolder in the callback, and then picks the
		// sprite by creature id.
		yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(
			abString,
			abPrefab,
			(result) => {
			holder = result.GetComponent<SpriteHolder>();
		}
			)
			);
		
		_minionList[index].sprite = holder.GetSpriteWithID(spriteID);
		_minionList[index].gameObject.SetActive(true);
	}

	/// <summary>
	/// Resets every slot, not only the ones filled by the last call.
	/// </summary>
	public void CleanUpMinions() {
		for (int i = 0; i < _minionList.Count; i++) {
			_minionList[i].sprite = null;
			_minionList[i].gameObject.SetActive(false);
		}
		_minionHolder.SetActive(false);
	}
}
