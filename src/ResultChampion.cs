/*
 * Builds the result screen's champion image. It gives the Image its own material copy and looks up
 * the champion of the deck stored under DeckIdBattle. It then loads the creature's prefab from its
 * asset bundle and passes the creature sprite's texture and size multipliers to the material.
 * Last, it starts a second load, without waiting for it, that sets the background texture chosen
 * by the creature's set color.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ResultChampion : MonoBehaviour
{
    [SerializeField] private Image _champion;

    public IEnumerator UpdateChampion()
    {
        // A per-instance copy, so the SetFloat and SetTexture calls below don't change other
        // Images that use the original material.
        _champion.material = new Material(_champion.material);

        int creatureID = RPC_LS_ClientDatabaseInit.instance.getChampion(ObscuredPrefs.GetInt("DeckIdBattle")).id;

        string assetBundleName = RPC_LS_ClientDatabaseInit.instance.getABStringFromResource(creatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE);

        // Yielded, so the monster texture is set before the set color lookup runs.
        yield return StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(assetBundleName, RPC_LS_ClientDatabaseInit.instance.getABPrefabFromResource(creatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE), result =>
        {
            _champion.material.SetFloat("_EffectMonsterStrength", 1);
            _champion.material.SetTexture("_MonsterTex", result.GetComponent<SpriteHolder>().GetSpriteWithID(creatureID).texture);
            _champion.material.SetFloat("_MonsterWidthMultiplier", 1.3195876f);
            _champion.material.SetFloat("_MonsterHeightMultiplier", 1.1583711f);
       }));
        
        SET_COLOR col = RPC_LS_ClientDatabaseInit.instance.getCreatureWithId(creatureID).idSetColor;

        // Not yielded, so the coroutine can finish before the background is set.
        StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("craftresources.core", "CraftingSliderBackgrounds", result =>
        {
            _champion.material.SetTexture("_Background", result.GetComponent<SpriteHolder>().GetSpriteWithID((int)col).texture);
        }));
    }
}
