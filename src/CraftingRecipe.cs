/*
 * Drives one recipe tile in a crafting grid. SetActive configures it from a Recipe and fusion
 * data: icon, count, the new badge for resources, the duplicates progress bar for creatures, and
 * the craftable badge. A click stores the recipe in CraftingCreatures.activeRecipe and switches
 * the crafting menu state. Each tile subscribes to SliderManager's value event in Awake and
 * unsubscribes in OnDestroy, sampling its own Animation clip from the slider position.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CraftingRecipe : MonoBehaviour
{
    public Image icon;
    public Image ring;
    public Text count;
    public Image countBackground;
    public Image craftableBadge;
    public Image rarityRing;
    public GameObject newBadge;
    public Image FusionPossibleArrow;
    public Text levelText;
    public Image dublicatesNeededProgressBar;
    public GameObject dublicatesBackground;

    /// <summary>
    /// Taken from this object in Awake; OnValueChange needs an Animation with a clip on the same
    /// object.
    /// </summary>
    private Animation anim;
    /// <summary>
    /// Recipe from the last SetActive call; while it is null, clicks do nothing.
    /// </summary>
    private Recipe receipt;

    private void Awake()
    {
        anim = GetComponent<Animation>();

        SliderManager.EventSliderValueChange += OnValueChange;
    }
    /// <summary>
    /// Folds the slider value into one segment between neighbouring slider elements and plays the
    /// clip across that segment. With 5 elements the segment width is 0.25: f = 0.6 reduces to 0.1
    /// and scales by 4 to a sample time of 0.4. An exact boundary such as 0.5 ends at 1, not 0.
    /// </summary>
    private void OnValueChange(float f)
    {
        while (f > 1f / (SliderManager.sliderAnimations.Count - 1))
        {
            f -= 1f / (SliderManager.sliderAnimations.Count - 1);
        }
        f = f * (SliderManager.sliderAnimations.Count - 1);
        anim.clip.SampleAnimation(gameObject, f);
    }

    public void SetActive(bool active, CreatureFusionData fusionData, Recipe r = null)
    {
        // The badge shows only for an active recipe whose result is owned but has no "Known"
        // PlayerPrefs key yet. Because the key is written just below, only the first such call
        // shows it.
        bool _showNewBadge = false;

        if (active && r != null) {
            _showNewBadge = !PlayerPrefs.HasKey(DeckCustomizationPage.GetIngredientToken() + "Known" + r.mResult.mIdResult.ToString()) && RPC_LS_ClientDatabaseInit.instance.getResourceCountFromID(r.mResult.mIdResult, r.mResult.mIngredientType) > 0;
        } // only show badge for resources, not creature (would cost too much performance, is always fusable atm - could be changen in future)

        // use number of resources (>0) to determine if this ingredients was known already
        if (r != null && RPC_LS_ClientDatabaseInit.instance.getResourceCountFromID(r.mResult.mIdResult, r.mResult.mIngredientType) > 0)
            PlayerPrefs.SetInt(DeckCustomizationPage.GetIngredientToken() + "Known" + r.mResult.mIdResult.ToString(), 1);

        icon.enabled = active;

        count.enabled = active;
        countBackground.enabled = active;

        GetComponent<Button>().interactable = active;

        receipt = r;

        if (active && r != null)
        {
            if(r.mResult.mIngredientType == CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE)
            {
                // Owned over needed duplicates, so 3 of 4 gives 0.75. With 0 needed, 0/0 is NaN,
                // and that becomes 1 only for maxed creatures.
                float _duplicatesNeededProgressBarValue = (float)fusionData.DuplicatesAvailable / (float)fusionData.DuplicatesNeeded;
                _duplicatesNeededProgressBarValue = fusionData.fusionStatus == CREATURE_FUSION_STATUS.MAXED && float.IsNaN(_duplicatesNeededProgressBarValue) ? 1 : _duplicatesNeededProgressBarValue; // Show green box at maxed creatures

                if (RPC_LS_ClientDatabaseInit.instance.hasCollectedCreature(r.mResult.mIdResult))
                {
                    // Background sprites come from DeckCustomizationPage when it exists, otherwise
                    // from CraftResourcePage.
                    dublicatesBackground.GetComponent<Image>().sprite = DeckCustomizationPage.Instance ? DeckCustomizationPage.Instance.fusionNormalBackground : CraftResourcePage.Instance.fusionNormalBackground;
                    dublicatesBackground.GetComponent<Image>().color = Color.white;
                    dublicatesNeededProgressBar.gameObject.SetActive(true);
                    dublicatesNeededProgressBar.fillAmount = _duplicatesNeededProgressBarValue;
                    // The material is copied first so that this bar's colour does not change the
                    // material shared with other bars.
                    dublicatesNeededProgressBar.material = new Material(dublicatesNeededProgressBar.material);
                    // When enough duplicates are owned, the tile gets the glow background and the
                    // first progress colour, and the fusion arrow shows only if the creature is
                    // fusable now.
                    if (_duplicatesNeededProgressBarValue >= 1)
                    {
                        dublicatesBackground.GetComponent<Image>().sprite = DeckCustomizationPage.Instance ? DeckCustomizationPage.Instance.fusionGlowBackground : CraftResourcePage.Instance.fusionGlowBackground;
                        FusionPossibleArrow.gameObject.SetActive(fusionData.fusionStatus == CREATURE_FUSION_STATUS.FUSABLE);
                        dublicatesNeededProgressBar.material.SetColor("_Color", Utility.Instance.FusionProgressColorTypes[0]);
                    }
                    else
                    {
                        dublicatesBackground.GetComponent<Image>().sprite = DeckCustomizationPage.Instance ? DeckCustomizationPage.Instance.fusionNormalBackground : CraftResourcePage.Instance.fusionNormalBackground;
                        FusionPossibleArrow.gameObject.SetActive(false);
                        dublicatesNeededProgressBar.material.SetColor("_Color", Utility.Instance.FusionProgressColorTypes[1]);
                    }
                }
                else
                {
                    dublicatesNeededProgressBar.gameObject.SetActive(false);
                    FusionPossibleArrow.gameObject.SetActive(false);
                    dublicatesBackground.GetComponent<Image>().sprite = DeckCustomizationPage.Instance ? DeckCustomizationPage.Instance.fusionNoCreatureBackground : CraftResourcePage.Instance.fusionNoCreatureBackground;
                    dublicatesBackground.GetComponent<Image>().color = Color.white;
                }
            }
            else
            {
                newBadge.SetActive(_showNewBadge);
            }

            // Icons whose material name contains "Craft" are tinted through the material's
            // "_Color"; other icons are tinted through Image.color.
            if (icon.material.name.Contains("Craft"))
            {
                icon.material.SetColor("_Color", Color.white);
            }
            else
            {
                icon.color = Color.white;
            }
                
            if(RPC_LS_ClientDatabaseInit.instance.getResourceCountFromID(r.mResult.mIdResult, r.mResult.mIngredientType) == -1)
            {
                craftableBadge.enabled = CreatureCraftable(r, 1, true); // create first time (-1) - unlimitted, show icon but display it uncoloured as until the ID is crafted
                if (icon.material.name.Contains("Craft"))
                {
                    // Copying here keeps the black tint on this icon alone, while the white set
                    // above stays on the shared material.
                    icon.material = new Material(icon.material);
                    icon.material.SetColor("_Color", Color.black);
                }
                else
                {
                    icon.color = Color.black;
                }
            }
            else
                craftableBadge.enabled = CreatureCraftable(r);
        }
        else
        {
            // Inactive or recipe-less tiles reset the ring and hide both badges; ring and newBadge
            // may be unassigned, so they are checked first.
            if (ring)
                ring.color = Color.white;

            if (newBadge)
                newBadge.SetActive(false);

            craftableBadge.enabled = false;
        }
    }

    /// <summary>
    /// Builds a CraftableChecker for the recipe and asks whether count crafts are possible;
    /// firstTime is passed through for results not crafted yet.
    /// </summary>
    public bool CreatureCraftable(Recipe r,int count = 1, bool firstTime = false)
    {
        CraftableChecker _checker = new CraftableChecker(r, count);
        return _checker.IsRecipeCraftable(count, firstTime);
    }

    /// <summary>
    /// Both branches store the recipe the same way. Only the target state differs: CRAFTCREATURES
    /// for creatures and CRAFTRESOURCES for everything else.
    /// </summary>
    public void OnReceiptClicked()
    {
        if(receipt != null)
        {
            if (receipt.mResult.mIngredientType == CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE)
            {
                
                CraftingCreatures.activeRecipe = receipt;
                BaseManager<CRAFTINGMENUSTATE>.ChangeStateTo(CRAFTINGMENUSTATE.CRAFTCREATURES);
            }
            else
            {
                CraftingCreatures.activeRecipe = receipt;
                BaseManager<CRAFTINGMENUSTATE>.ChangeStateTo(CRAFTINGMENUSTATE.CRAFTRESOURCES);
            }
        }

    }
    void OnDestroy()
    {
        SliderManager.EventSliderValueChange -= OnValueChange;
    }
}
