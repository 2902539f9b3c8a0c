/*
 * Shows a recipe result's localized name and title and colours the name by the result resource's
 * colour set. It also loads an arrow sprite for that colour set asynchronously.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CraftingNameHeader : MonoBehaviour
{
    [SerializeField]
    private Text _name;
    [SerializeField]
    private Text _subName;
    [SerializeField]
    private Image _arrow;

    public void Init(Recipe recipe)
    {
        // Localization keys use the result id padded to two digits, so id 7 gives
        // "CreatureName07".
        _name.text = Localization.Get("CreatureName" + recipe.mResult.mIdResult.ToString("00")).ToUpper();
        _name.color = Utility.Instance.ResourceColorTypes[(int)RPC_LS_ClientDatabaseInit.instance.GetResourceWithID(recipe.mResult.mIdResult, recipe.mResult.mIngredientType).idSetColor];
        _subName.text = Localization.Get("CreatureTitle" + recipe.mResult.mIdResult.ToString("00"));

        // The same colour set id picks the arrow sprite, for example "CreatureArrowIcon_3"; the
        // sprite is assigned when the download callback runs, after Init has returned.
        StartCoroutine(InitQuality((int)RPC_LS_ClientDatabaseInit.instance.GetResourceWithID(recipe.mResult.mIdResult, recipe.mResult.mIngredientType).idSetColor));
    }

    private IEnumerator InitQuality(int colorId)
    {
        yield return StartCoroutine(AssetBundleDownloader.GetObject("resourcequalityicons.core", "CreatureArrowIcon_" + colorId, delegate (Sprite result)
        {
            _arrow.sprite = result;
        },
        false));
    }
}
