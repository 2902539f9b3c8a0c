/*
 * Shows one pop-up at a time with details about a creature or an ability, held in the static
 * activePopup. Each entry point first calls InitPopup, which destroys any previous pop-up and
 * instantiates a fresh one on the pop-up canvas. It then fills in the name, description, header
 * colour, body sprite and size, and copies a visualization into the icon holder through InitIcon.
 * The duel entry points read fusion data from units on the board and set duelPopup, while the
 * crafting entry point works from a CraftingCreature and loads its header and texture
 * asynchronously. CleanupInfo later destroys the pop-up, after destroyDelay for duel pop-ups and
 * at once otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreatureInfo : MonoBehaviour
{
    [SerializeField]
    Vector3 lowerPos;
    [SerializeField]
    Vector3 upperPos;

    [SerializeField]
    Sprite minionBody;
    [SerializeField]
    Sprite fightlingBodyPlayer;
    [SerializeField]
    Sprite fightlingBodyEnemy;
    [SerializeField]
    Sprite championBody;
    /// <summary>
    /// Image on the pop-up's own object, fetched in Awake, whose sprite each entry point swaps for
    /// the body that matches the creature kind.
    /// </summary>
    Image bodyImage;

    [SerializeField]
    Image championSkillIcon;
    [SerializeField]
    Image deckIcon;
    [SerializeField]
    Text creatureName;
    [SerializeField]
    GameObject creatureIconHolder;
    [SerializeField]
    Sprite minionIcon;
    [SerializeField]
    Sprite fightlingIcon;
    [SerializeField]
    Sprite championIcon;
    [SerializeField]
    Image creatureTypeIcon;
    [SerializeField]
    Text creatureTypeText;
    [SerializeField]
    Text creatureDescriptionOne;
    [SerializeField]
    Image creatureColor;

    /// <summary>
    /// Last icon made by InitIcon; each entry point repositions it right after creating it, and the
    /// field is shared by all pop-ups.
    /// </summary>
    static GameObject icon;

    /// <summary>
    /// Set by the duel entry points and cleared by the crafting one; CleanupInfo reads it to choose
    /// between a delayed and an immediate destroy.
    /// </summary>
    static bool duelPopup;
    /// <summary>
    /// Shared by every pop-up, so each entry point overwrites it and the value from the latest call
    /// is the one CleanupInfo uses.
    /// </summary>
    static float destroyDelay;

    /// <summary>
    /// Unity's overloaded null check treats destroyed objects as null, so this turns false once the
    /// pop-up has actually been destroyed.
    /// </summary>
    public static bool isPopupActive
    {
        get { return activePopup != null; }
    }

    void Awake()
    {
        bodyImage = GetComponent<Image>();
    }


    /// <summary>
    /// Writes the same alpha to the type icon and the deck icon; ability pop-ups pass 0 to hide
    /// both, creature pop-ups pass 255.
    /// </summary>
    private void SetIconsAlpha(int alpha)
    {
        activePopup.creatureTypeIcon.color = new Color(255, 255, 255, alpha);
        activePopup.deckIcon.color = new Color(255, 255, 255, alpha);
    }

    /// <summary>
    /// Chooses the header for ability pop-ups: true selects header sprite 2 and false selects
    /// sprite 1. Any icon not listed counts as negative.
    /// </summary>
    private bool IsAbilityPositive(AbilityIcon ability)
    {
        switch (ability)
        {
            case AbilityIcon.DAMAGE_BUFF:
                return true;
            case AbilityIcon.MORE_MINIONS:
                return true;
            case AbilityIcon.MORE_MONSTER:
                return true;
            case AbilityIcon.NO_MINIONS:
                return false;
            case AbilityIcon.NO_MONSTERS:
                return false;
            case AbilityIcon.POISON_DAMAGE_OVER_TIME:
                return false;
            case AbilityIcon.REGENERATION_HEAL_OVER_TIME:
                return true;
            default:
                return false;
        }
    }

    public static void ShowAbilityInfo(AbilityIcon abilityIcon, uint playerID, int creatureID, int abilityID, bool isPopupUpper, GameObject visualization, float destroyDelay=1f)
    {
        // The keys are built from the icon's numeric value, so an icon whose value is 3 reads
        // AbilityStatus_H3 for the heading and AbilityStatus_B3 for the body template.
        string abilityNameLoca = "AbilityStatus_H" + (int)abilityIcon;
        string abilityTextLoca = "AbilityStatus_B" + (int)abilityIcon;


        CreatureInfo.destroyDelay = destroyDelay;

        InitPopup();
        activePopup.gameObject.transform.localPosition = isPopupUpper ? activePopup.upperPos : activePopup.lowerPos;

        activePopup.creatureName.text = Localization.Get(abilityNameLoca);

        duelPopup = true;

        CreatureFusionData championFusionData = DuelManager.GetChampionFusionDataForPlayer(playerID);
        CreatureFusionData creatureFusionData = FusionMaster.GetCreatureFusionData(creatureID, -1);

        // FormatAbilityLoca receives both the creature's own fusion data and the owning player's
        // champion fusion data.
        string text = FusionMaster.FormatAbilityLoca(creatureFusionData, abilityID, false, true, championFusionData);

        // When a body template exists, the formatted ability text is inserted at its {0}
        // placeholder; without one, the formatted text is shown on its own.
        if (Localization.Exists(abilityTextLoca))
        {
            text = Localization.Get(abilityTextLoca).Replace("{0}", text);
        }

        if (activePopup.IsAbilityPositive(abilityIcon))
        {
            activePopup.creatureColor.sprite = CreatureManager.Instance.InfoHeaders.GetSpriteWithID(2);
        }
        else
        {
            activePopup.creatureColor.sprite = CreatureManager.Instance.InfoHeaders.GetSpriteWithID(1);
        }

        activePopup.creatureDescriptionOne.text = text;

        activePopup.GetComponent<RectTransform>().sizeDelta = new Vector2(1075, 250);
        // InitIcon copies the visualization's size, which is replaced here by the size this layout
        // needs.
        InitIcon(visualization).GetComponent<RectTransform>().sizeDelta = new Vector2(510f, 510f);
        icon.transform.localPosition = new Vector3(-10, -5, 0f);

        activePopup.creatureTypeText.text = Localization.Get("DUEL_HEADER_ABILITY");

        // Ability pop-ups hide the type and deck icons and the champion skill icon, and reuse the
        // minion body sprite.
        activePopup.SetIconsAlpha(0);
        activePopup.championSkillIcon.color = Color.clear;
        activePopup.bodyImage.sprite = activePopup.minionBody;
    }

    public static void InitCreatureInfo(RPC_Data_DS_Monster monster, bool isPopupUpper, GameObject visualization, float destroyDelay = 1f)
    {

        CreatureInfo.destroyDelay = destroyDelay;

        InitPopup();
        activePopup.gameObject.transform.localPosition = isPopupUpper ? activePopup.upperPos : activePopup.lowerPos;

        activePopup.creatureName.text = Localization.Get("CreatureName" + monster.CreatureID.ToString("00"));

        duelPopup = true;

        // Fusion data comes from the live unit found on the board by GUID, and the cast requires
        // that unit to be a Monster.
        CreatureFusionData creatureFusionData = ((Monster)GeneralUnit.GetGeneralUnit(monster.GUID, true)).mFusionData;

        uint playerIDCreature = DuelManager.init.getPlayerIDOfCreature(monster.GUID);
        CreatureFusionData championFusionDataCreature = DuelManager.GetChampionFusionDataForPlayer(playerIDCreature);

        activePopup.deckIcon.sprite = CreatureManager.Instance.DeckIcons.GetSpriteWithID(RPC_LS_ClientDatabaseInit.instance.GetSetIDForCreature(monster.CreatureID));

        // When the monster's owner is the receiver of the current turn-start data, the positive
        // ability is shown normally and the rival ability greyed, with the player body sprite;
        // otherwise the positive ability is greyed and the rival one shown normally, with the
        // enemy body sprite.
        if (playerIDCreature == TurnManager.Instance.turnStartRPC.mIDReceiver)
        {
            activePopup.creatureDescriptionOne.text = Localization.Get("CREATURE_INFO_PLAYER") + "\n";
            activePopup.creatureDescriptionOne.text += FusionMaster.FormatLoca(creatureFusionData, (int)creatureFusionData.creature.abilityPos.setId, false, true, championFusionDataCreature) + "\n \n" + "<color=#808080FF>";

            string ability_text = Localization.Get("CREATURE_INFO_RIVAL") + "\n";
            ability_text += FusionMaster.FormatLoca(creatureFusionData, (int)creatureFusionData.creature.abilityNeg.setId, false, true, championFusionDataCreature);
            // Greying works by splitting on angle brackets and keeping only pieces that are not
            // colour tags, so no inner colour overrides the outer grey. For example,
            // <color=red>5</color> damage splits into "", color=red, 5, /color and " damage", and
            // yields 5 damage.
            string[] splitted = ability_text.Split('<', '>');
            for (int i = 0; i < splitted.Length; i++)
            {
                if (!splitted[i].Contains("color=") && !splitted[i].Contains("/color"))
                    activePopup.creatureDescriptionOne.text += splitted[i]; 
            }
            activePopup.creatureDescriptionOne.text += "</color>";
            activePopup.bodyImage.sprite = activePopup.fightlingBodyPlayer;
        }
        else
        {
            // Opening the grey tag first lets the stripped positive text below inherit it until
            // the closing tag appended after the loop.
            activePopup.creatureDescriptionOne.text = "<color=#808080FF>";
            string ability_text = Localization.Get("CREATURE_INFO_PLAYER") + "\n";
            ability_text += FusionMaster.FormatLoca(creatureFusionData, (int)creatureFusionData.creature.abilityPos.setId, false, true, championFusionDataCreature);
            string[] splitted = ability_text.Split('<', '>');
            for (int i = 0; i < splitted.Length; i++)
            {
                if (!splitted[i].Contains("color=") && !splitted[i].Contains("/color"))
                    activePopup.creatureDescriptionOne.text += splitted[i];
            }
            activePopup.creatureDescriptionOne.text += "</color>";

            activePopup.creatureDescriptionOne.text += "\n \n" + Localization.Get("CREATURE_INFO_RIVAL") + "\n";
            activePopup.creatureDescriptionOne.text += FusionMaster.FormatLoca(creatureFusionData, (int)creatureFusionData.creature.abilityNeg.setId, false, true, championFusionDataCreature);
            activePopup.bodyImage.sprite = activePopup.fightlingBodyEnemy;

        }

        // The header sprite is chosen by the set colour stored for this creature in the client
        // database.
        activePopup.creatureColor.sprite = CreatureManager.Instance.InfoHeaders.GetSpriteWithID((int)RPC_LS_ClientDatabaseInit.instance.GetResourceWithID(monster.CreatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE).idSetColor);

        activePopup.GetComponent<RectTransform>().sizeDelta = new Vector2(1075, 350);
        InitIcon(visualization).GetComponent<RectTransform>().sizeDelta = new Vector2(350f, 400f);
        icon.transform.localPosition = new Vector3(-5, -5, 0f);
        activePopup.championSkillIcon.color = Color.clear;
        activePopup.creatureTypeIcon.sprite = activePopup.fightlingIcon;

        activePopup.creatureTypeText.text = Localization.Get("DUEL_HEADER_FIGHTLING");

        activePopup.SetIconsAlpha(255);
    }

    public static void InitCreatureInfo(RPC_Data_DS_Minion minion, bool isPopupUpper, GameObject visualization, float destroyDelay = 1f)
    {

        CreatureInfo.destroyDelay = destroyDelay;

        InitPopup();
        // The pop-up goes to the upper position when the minion belongs to the local player and to
        // the lower one otherwise.
        activePopup.gameObject.transform.localPosition = DuelManager.init.getPlayerIDOfCreature(minion.GUID) == RPC_LS_ClientDatabaseInit.instance.playerData.playerId ? activePopup.upperPos : activePopup.lowerPos;

        activePopup.creatureName.text = Localization.Get("CreatureName" + minion.CreatureID.ToString("00"));

        CreatureFusionData creatureFusionData = ((Minion)GeneralUnit.GetGeneralUnit(minion.GUID, true)).mFusionData;

        uint playerIDCreature = DuelManager.init.getPlayerIDOfCreature(minion.GUID);
        CreatureFusionData championFusionDataCreature = DuelManager.GetChampionFusionDataForPlayer(playerIDCreature);

        activePopup.deckIcon.sprite = CreatureManager.Instance.DeckIcons.GetSpriteWithID(RPC_LS_ClientDatabaseInit.instance.GetSetIDForCreature(minion.CreatureID));

        // Minions show only their positive ability, formatted with their own and their owner's
        // champion fusion data.
        activePopup.creatureDescriptionOne.text = FusionMaster.FormatLoca(creatureFusionData, (int)creatureFusionData.creature.abilityPos.setId, false, true, championFusionDataCreature);
        activePopup.creatureColor.sprite = CreatureManager.Instance.InfoHeaders.GetSpriteWithID((int)RPC_LS_ClientDatabaseInit.instance.GetResourceWithID(minion.CreatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE).idSetColor);

        duelPopup = true;

        activePopup.GetComponent<RectTransform>().sizeDelta = new Vector2(1075, 250);
        InitIcon(visualization).GetComponent<RectTransform>().sizeDelta = new Vector2(320f, 320f);
        icon.transform.localPosition = new Vector3(0, -5, 0f);
        activePopup.championSkillIcon.color = Color.clear;
        activePopup.creatureTypeIcon.sprite = activePopup.minionIcon;

        activePopup.creatureTypeText.text = Localization.Get("DUEL_HEADER_MINION");

        activePopup.SetIconsAlpha(255);
        activePopup.bodyImage.sprite = activePopup.minionBody;
    }

    public static void InitCreatureInfo(RPC_Data_DS_Champion champion, bool isPopupUpper, GameObject visualization, float destroyDelay = 1f)
    {
        CreatureInfo.destroyDelay = destroyDelay;

        InitPopup();
        // Placement follows ownership as for minions: upper for the local player's champion, lower
        // otherwise.
        activePopup.gameObject.transform.localPosition = DuelManager.init.getPlayerIDOfCreature(champion.GUID) == RPC_LS_ClientDatabaseInit.instance.playerData.playerId ? activePopup.upperPos : activePopup.lowerPos;

        activePopup.creatureName.text = Localization.Get("CreatureName" + champion.CreatureID.ToString("00"));

        CreatureFusionData creatureFusionData = ((Champion)GeneralUnit.GetGeneralUnit(champion.GUID, true)).mFusionData;

        uint playerIDCreature = DuelManager.init.getPlayerIDOfCreature(champion.GUID);
        CreatureFusionData championFusionDataCreature = DuelManager.GetChampionFusionDataForPlayer(playerIDCreature);

        activePopup.deckIcon.sprite = CreatureManager.Instance.DeckIcons.GetSpriteWithID(RPC_LS_ClientDatabaseInit.instance.GetSetIDForCreature(champion.CreatureID));

        activePopup.creatureDescriptionOne.text = FusionMaster.FormatLoca(creatureFusionData, (int)creatureFusionData.creature.abilityPos.setId, false, true, championFusionDataCreature);
        activePopup.creatureColor.sprite = CreatureManager.Instance.InfoHeaders.GetSpriteWithID((int)RPC_LS_ClientDatabaseInit.instance.GetResourceWithID(champion.CreatureID, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE).idSetColor);

        duelPopup = true;

        activePopup.GetComponent<RectTransform>().sizeDelta = new Vector2(1075, 388);
        InitIcon(visualization).GetComponent<RectTransform>().sizeDelta = new Vector2(380f, 433f);
        icon.transform.localPosition = new Vector3(0, -5, 0f);

        activePopup.creatureTypeIcon.sprite = activePopup.championIcon;
        // Only champion pop-ups show the skill icon: it is made opaque here and given the sprite
        // stored under the champion's creature ID, whereas the other entry points clear it.
        activePopup.championSkillIcon.color = Color.white;
        int icon_index = RPC_LS_ClientDatabaseInit.instance.GetSetIDForCreature(champion.CreatureID);
        activePopup.championSkillIcon.sprite = CreatureManager.Instance.ChampionSkillIconSprites.GetSpriteWithID(champion.CreatureID);

        activePopup.creatureTypeText.text = Localization.Get("DUEL_HEADER_CHAMPION");

        activePopup.SetIconsAlpha(255);
        activePopup.bodyImage.sprite = activePopup.championBody;
    }

    public static void InitCreatureInfo(CraftingCreature cCreature)
    {
        destroyDelay = 1f;

        InitPopup();
        // A fixed position is used because there is no board to place the pop-up against.
        activePopup.gameObject.transform.localPosition = new Vector3(0f, 400f, 0f);

        activePopup.creatureName.text = string.Empty;

        // Without duel state, fusion data is looked up by creature id with -1, and FormatLoca is
        // given no champion data.
        CreatureFusionData creatureFusionData = FusionMaster.GetCreatureFusionData(cCreature.id, -1);
        // Creature types not listed here leave the description untouched.
        switch(cCreature.creatureType)
        {
            case CREATURE_TYPE.CREATURE_TYPE_MINION:
                activePopup.creatureDescriptionOne.text = FusionMaster.FormatLoca(creatureFusionData, (int)creatureFusionData.creature.abilityPos.setId, false, false, null);
                break;
            case CREATURE_TYPE.CREATURE_TYPE_MONSTER:
                activePopup.creatureDescriptionOne.text = Localization.Get("CREATURE_INFO_PLAYER") + "\n";
                activePopup.creatureDescriptionOne.text += FusionMaster.FormatLoca(creatureFusionData, (int)creatureFusionData.creature.abilityPos.setId, false, false, null) + "\n \n";
                activePopup.creatureDescriptionOne.text += Localization.Get("CREATURE_INFO_RIVAL") + "\n";
                activePopup.creatureDescriptionOne.text += FusionMaster.FormatLoca(creatureFusionData, (int)creatureFusionData.creature.abilityNeg.setId, false, false, null);
                break;
            case CREATURE_TYPE.CREATURE_TYPE_CHAMPION:
                activePopup.creatureDescriptionOne.text = FusionMaster.FormatLoca(creatureFusionData, (int)creatureFusionData.creature.abilityPos.setId, false, false, null);
                break;
        }
        // Outside a duel there is no CreatureManager: the headers come from their bundle, as CreatureManager loads them.
        SingletonMonobehaviour<GameInitializer>.Instance.StartCoroutine(AssetBundleDownloader.GetObject<GameObject>("craftresources.core", "CreatureInfoHeaders", delegate (GameObject result)
        {
            activePopup.creatureColor.sprite = result.GetComponent<SpriteHolder>().GetSpriteWithID((int)RPC_LS_ClientDatabaseInit.instance.GetResourceWithID(cCreature.id, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE).idSetColor);
        }));

        // Cleared so that CleanupInfo destroys this pop-up at once instead of after the delay.
        duelPopup = false;

        if (cCreature.creatureType == CREATURE_TYPE.CREATURE_TYPE_MINION)
        {
            // The icon is copied from the board prefab's first child and then sized for the
            // crafting layout.
            InitIcon(Resources.Load<GameObject>("BoardMinion").transform.GetChild(0).gameObject).GetComponent<RectTransform>().sizeDelta = new Vector2(268f, 232f);
            icon.transform.localPosition = new Vector3(0, 0, 0f);
        }
        else if (cCreature.creatureType == CREATURE_TYPE.CREATURE_TYPE_MONSTER)
        {
            InitIcon(Resources.Load<GameObject>("BoardMonster").transform.GetChild(0).gameObject).GetComponent<RectTransform>().sizeDelta = new Vector2(262f, 302f);
            icon.GetComponent<RawImage>().enabled = true;
            icon.transform.localPosition = new Vector3(0, 0, 0f);
        }
        else
        {
            InitIcon(Resources.Load<GameObject>("BoardChampion").gameObject).GetComponent<RectTransform>().sizeDelta = new Vector2(354f, 404f);
            icon.transform.localPosition = new Vector3(0, 0, 0f);
            // These multipliers are written to a copy of the material, because InitIcon only copies
            // materials for RawImage icons.
            icon.GetComponent<Graphic>().material = new Material(icon.GetComponent<Graphic>().material);
            icon.GetComponent<Graphic>().material.SetFloat("_MonsterWidthMultiplier", 1.4463277f);
            icon.GetComponent<Graphic>().material.SetFloat("_MonsterHeightMultiplier", 1.2673267f);
        }

        // The texture arrives later from an asset bundle. The callback writes only to the icon of
        // this pop-up, and skips it if that icon has been destroyed by then.
        if(activePopup.creatureIconHolder.transform.childCount > 0)
        {
            // The target graphic is captured now, so the callback updates this pop-up's icon even
            // if another pop-up has replaced activePopup by the time the bundle arrives.
            Graphic holderGraphic = activePopup.creatureIconHolder.transform.GetChild(0).GetComponent<Graphic>();
            SingletonMonobehaviour<GameInitializer>.Instance.StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(RPC_LS_ClientDatabaseInit.instance.getABStringFromResource(cCreature.id, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE), RPC_LS_ClientDatabaseInit.instance.getABPrefabFromResource(cCreature.id, CRAFTING_INGREDIENT_TYPE.CRAFTING_INGREDIENT_TYPE_CREATURE), delegate (GameObject result)
            {
                if (holderGraphic != null)
                    holderGraphic.material.SetTexture("_MonsterTex", result.GetComponent<SpriteHolder>().GetSpriteWithID(cCreature.id).texture);
            }));

            // The effect strength is set right away, before the texture from the bundle has
            // arrived.
            activePopup.creatureIconHolder.transform.GetChild(0).GetComponent<Graphic>().material.SetFloat("_EffectMonsterStrength", 1f);
        }
    }

    /// <summary>
    /// Copies a visualization into the active pop-up's icon holder, centres it with both anchors at
    /// the middle and the source's size, records it in icon and returns it. A null visualization
    /// returns null without creating anything.
    /// </summary>
    private static GameObject InitIcon(GameObject visualization)
    {
        if (visualization == null)
        {
            return null;
        }

        GameObject iconGo = Instantiate<GameObject>(visualization);
        iconGo.transform.SetParent(activePopup.creatureIconHolder.transform);

        iconGo.transform.localPosition = Vector3.zero;
        iconGo.transform.localScale = Vector3.one;
        iconGo.transform.localRotation = Quaternion.Euler(Vector3.zero);

        iconGo.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 0.5f);
        iconGo.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 0.5f);
        iconGo.GetComponent<RectTransform>().sizeDelta = visualization.GetComponent<RectTransform>().sizeDelta;

        if (iconGo.GetComponent<RawImage>())
        {
            RawImage rawImage = iconGo.GetComponent<RawImage>();
            if (rawImage != null)
            {
                if (!rawImage.enabled)
                    rawImage.enabled = true;

                // create new material because the static object would otherwise share it globally on ALL boards.

                rawImage.material = new Material(iconGo.GetComponent<RawImage>().material);
                rawImage.color = Color.white;
                rawImage.material.SetFloat(Shader.PropertyToID("_EffectMonsterStrength"), 1f);
                rawImage.material.SetColor(Shader.PropertyToID("_Color"), Color.white);

            }
        }

        icon = iconGo;

        // A copied activator would let a hold on the pop-up's own icon open another pop-up, so it
        // is removed from the copy.
        if (iconGo.GetComponent<CreatureInfoActivator>() != null)
        {
            Destroy(iconGo.GetComponent<CreatureInfoActivator>());
        }

        // Every child of the copy is destroyed, leaving only its root graphic in the pop-up.
        for (int i = icon.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(icon.transform.GetChild(i).gameObject);
        }


        return iconGo;
    }

    /// <summary>
    /// Dispatches on the exact runtime type, so a subclass of one of the three data types is not
    /// matched and only logs an error.
    /// </summary>
    public static void InitCreatureInfo(ICreature creature, bool popupisUpper, GameObject visualization, float destroyDelay = 1f)
    {
        if (creature.GetType() == typeof(RPC_Data_DS_Minion))
        {
            InitCreatureInfo((RPC_Data_DS_Minion)creature, popupisUpper, visualization, destroyDelay);
        }
        else if (creature.GetType() == typeof(RPC_Data_DS_Champion))
        {
            InitCreatureInfo((RPC_Data_DS_Champion)creature, popupisUpper, visualization, destroyDelay);
        }
        else if (creature.GetType() == typeof(RPC_Data_DS_Monster))
        {
            InitCreatureInfo((RPC_Data_DS_Monster)creature, popupisUpper, visualization, destroyDelay);
        }
        else
        {
            Debug.LogError("Unhandled CreatureInfo: " + creature.GetType().ToString());
        }
    }

    /// <summary>
    /// Keeps at most one pop-up: any existing one is destroyed before a new one is instantiated
    /// from the CreatureInfo resource under the pop-up canvas. Destroy takes effect at the end of
    /// the frame, but activePopup is replaced at once, so the rest of the calling entry point works
    /// only on the new pop-up.
    /// </summary>
    static CreatureInfo InitPopup()
    {
        if (activePopup != null)
        {
            Destroy(activePopup.gameObject);
        }

        GameObject popupGo = Instantiate<GameObject>(Resources.Load<GameObject>("CreatureInfo"));
        popupGo.transform.SetParent(PopUpCanvas.Instance.transform);

        // Reset after reparenting so the pop-up starts at the canvas origin at unit scale; each
        // caller then sets its final position.
        popupGo.transform.localPosition = Vector3.zero;
        popupGo.transform.localScale = Vector3.one;

        activePopup = popupGo.GetComponent<CreatureInfo>();

        return popupGo.GetComponent<CreatureInfo>();
    }

    /// <summary>
    /// Duel pop-ups remain for destroyDelay seconds, 1 by default, while crafting pop-ups go at
    /// once; activePopup keeps referring to the pop-up until it is actually destroyed.
    /// </summary>
    public static void CleanupInfo()
    {
        if (activePopup != null)
        {
            Destroy(activePopup.gameObject, duelPopup ? destroyDelay : 0);
        }
    }

    /// <summary>
    /// Set only in InitPopup and read by every method that fills or removes the pop-up.
    /// </summary>
    public static CreatureInfo activePopup = null;
}
