using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: registers the scenes and the prefab table, then runs the player loop. The scenes are
/// built here as the engine's scene data would hold them: plain GameObjects with their components
/// and the inspector values the game needs. The first optional argument names the scene to begin
/// with (a developer tool's scene is named after the tool), the second the connection mode.
/// </summary>
public static class GameStart
{
    public static int Main(string[] args)
    {
        // The second optional argument is the developer's switch of the servers' connection mode.
        Utility.connectToServer = args.Length > 1 ? (CONNECTION_MODE)Enum.Parse(typeof(CONNECTION_MODE), args[1]) : CONNECTION_MODE.LOCALHOST;

        EngineHost.RegisterScene(0, "start", BuildStart);
        EngineHost.RegisterScene(1, "tutorial", BuildTutorial);
        EngineHost.RegisterScene(2, "landingpage", BuildLandingPage);

        // Prefabs that the game loads by a name other than their component's, with the components
        // it takes from the instance.
        EngineHost.RegisterPrefab("Blur", typeof(RawImage));
        EngineHost.RegisterPrefab("NoInternetOverlay", typeof(RawImage), typeof(NoInternetOverlay), typeof(Text));
        SetUpTutorialSteps();
        EngineHost.RegisterPrefabSetup("SupportPage", page => { SetUpSupportLogin(page); SetUpSupportTabs(page); });
        EngineHost.RegisterPrefabSetup("LoginPopUp", SetUpLoginPopUp);
        EngineHost.RegisterPrefab("PrivacyPolicyText", typeof(Text));
        EngineHost.RegisterPrefabSetup("NoInternetOverlay", SetUpNoInternetOverlay);
        EngineHost.RegisterPrefabSetup("AssetBundleDownloadError", go =>
        {
            Label(go, "ASSETBUNDLE_DOWNLOAD_ERROR_HEADER");
            Button(go, "RestartButton", go.GetComponent<AssetBundleDownloadError>().OnRestart);
        });
        Type[] tools = { typeof(NetworkDebugTool), typeof(DEV_TCP_Connection_LS), typeof(DEV_TCP_Connection_MMS), typeof(DEV_TCP_Connection_PS),
            typeof(DEV_TCP_Connection_SS), typeof(DEV_TCP_Connection_VS) };
        FL_SERVER[] servers = { FL_SERVER.FL_SERVER_LOGIN, FL_SERVER.FL_SERVER_LOGIN, FL_SERVER.FL_SERVER_MACHTMAKING, FL_SERVER.FL_SERVER_PROFILE,
            FL_SERVER.FL_SERVER_SHOP, FL_SERVER.FL_SERVER_VERSION };
        for (int i = 0; i < tools.Length; i++)
        {
            Type tool = tools[i];
            FL_SERVER server = servers[i];
            EngineHost.RegisterScene(20 + i, tool.Name, () => BuildDevScene(tool, server));
        }
        EngineHost.RegisterPrefab("CurrencyView", typeof(CurrencyView), typeof(Button));
        foreach (string box in new[] { "InfoBox", "InfoBoxWithStoreLink", "NotificationPopUp", "QuestionBox", "PauseBox", "ReconnectionBox",
            "BuyDialog", "ShopOfferBuyPopUp", "HardCurrencySuccessBuyPopUp" })
        {
            EngineHost.RegisterPrefab(box, typeof(InfoManager), typeof(Animation));
            EngineHost.RegisterPrefabSetup(box, SetUpInfoBox);
        }
        EngineHost.RegisterPrefabSetup("PlayerDexPage", SetUpPlayerDexPage);
        EngineHost.RegisterPrefab("InboxItem", typeof(Notification), typeof(LayoutElement));
        EngineHost.RegisterPrefab("FriendlistItem", typeof(FriendItem));
        EngineHost.RegisterPrefabSetup("RadarPage", SetUpRadarXpButton);
        EngineHost.RegisterPrefab("QuestPage", typeof(QuestPage), typeof(Animation));
        EngineHost.RegisterPrefabSetup("QuestPage", SetUpQuestPage);
        SetUpShopAndRewards();
        SetUpDuelPrefabs();
        EngineHost.RegisterScene(40, "FLDuellDebugGUI", BuildDuelDebugGUI);
        EngineHost.RegisterScene(41, "FLDuelDebugController", BuildDuelDebugController);
        SetUpRadar();
        EngineHost.RegisterScene(30, "DEV_FLWorldMovementGUI", BuildWorldMovementTool);

        SetUpCrafting();
        return EngineHost.Run(args.Length > 0 ? args[0] : null);
    }

    /// <summary>
    /// Scene 0. Connections first, then Utility, then GameInitializer, then the rest (Awake runs in
    /// this order). Everything the restart path destroys by hand is kept across loads.
    /// </summary>
    private static void BuildStart()
    {
        Stage("Main Camera", typeof(Camera));
        Stage("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));

        GameObject generator = Kept("RPCGenerator");
        foreach (Type connection in new[] { typeof(LIVE_TCP_Connection_TS), typeof(LIVE_TCP_Connection_VS), typeof(LIVE_TCP_Connection_LS),
            typeof(LIVE_TCP_Connection_PS), typeof(LIVE_TCP_Connection_WS), typeof(LIVE_TCP_Connection_CS), typeof(LIVE_TCP_Connection_SS),
            typeof(LIVE_TCP_Connection_MMS), typeof(LIVE_TCP_Connection_DS) })
        {
            generator.AddComponent(connection);
        }
        LIVE_TCP_Connection_VS vs = generator.GetComponent<LIVE_TCP_Connection_VS>();
        vs.connectionMode = CONNECTION_MODE.LOCALHOST;

        Utility utility = Kept("Utility", typeof(Utility)).GetComponent<Utility>();
        // One colour a SET_COLOR, from INVALIDE to RAINBOW.
        utility.ResourceColorTypes = new[] { Color.gray, Color.red, Color.green, new Color(0f, 0f, 1f), Color.yellow, new Color(1f, 0.5f, 0f), new Color(0.6f, 0.2f, 0.8f), Color.white };
        utility.FusionProgressColorTypes = new[] { Color.yellow, Color.green };
        utility.CapReachingColors = new[] { new Utility.CapReachingColor { percentage = 90f, color = Color.red } };
        Child(generator, "GameInitializer", typeof(GameInitializer));

        InternetManager internet = Child(generator, "InternetManager", typeof(InternetManager)).GetComponent<InternetManager>();
        Set(internet, "_timeoutInMS", 10000);
        Set(internet, "_maxReconnectTries", 3);
        Set(internet, "_overlayGameObject", Resources.Load<GameObject>("NoInternetOverlay"));
        Set(internet, "_assetBundleErrorOverlay", Resources.Load<GameObject>("AssetBundleDownloadError"));

        BuildAudio();
        Child(generator, "Services", typeof(Services));
        Kept("PopupCanvas", typeof(Canvas), typeof(PopUpCanvas));
        Kept("BorderCanvas", typeof(Canvas));
        Stage("TransitionCanvas", typeof(Canvas));
        Child(generator, "VersionChecker", typeof(VersionChecker));
        Child(generator, "RadarManager", typeof(MobileGPS), typeof(RadarManager));
        Child(generator, "EfficencyManager", typeof(EfficencyManager));
        Child(generator, "HourlyBoosterManager", typeof(HourlyBoosterManager));
        Child(generator, "XpManager", typeof(XpManager));
        Child(generator, "AdManager", typeof(AdManager));
        Child(generator, "MainMenuLoadingScreen", typeof(MainMenuLoadingScreen));
        Child(generator, "TutorialGameLoopManager", typeof(TutorialGameLoopManager));
        Child(generator, "GUILockManager", typeof(GUILockManager));
        Set(Child(generator, "BlurManager", typeof(BlurManager)).GetComponent<BlurManager>(), "_blurGO", Resources.Load<GameObject>("Blur"));

        BuildMainMenuBar();
        SetUpLevelBadges(generator.GetComponentInChildren<XpManager>());
    }

    /// <summary>
    /// The audio manager with one sound object a sound and one music object a track, each registering
    /// itself under its file.
    /// </summary>
    private static void BuildAudio()
    {
        GameObject audio = Kept("AudioManager", typeof(AudioManager));
        foreach (SFXFILES file in Enum.GetValues(typeof(SFXFILES)))
        {
            Set(Child(audio, file.ToString(), typeof(AudioFile)).GetComponent<AudioFile>(), "_file", file);
        }
        foreach (BGMFILES file in Enum.GetValues(typeof(BGMFILES)))
        {
            Set(Child(audio, file.ToString(), typeof(BGMFile)).GetComponent<BGMFile>(), "_file", file);
        }
    }

    /// <summary>
    /// The bottom menu bar: one button a section, each wired to NewMainMenuButton.OnSelect as the
    /// inspector wires it.
    /// </summary>
    private static void BuildMainMenuBar()
    {
        GameObject holder = Kept("MainMenuHolder");
        MainMenuHolder menu = holder.AddComponent<MainMenuHolder>();
        List<NewMainMenuButton> buttons = new List<NewMainMenuButton>();
        foreach (MAINMENUSTATE state in new[] { MAINMENUSTATE.GAME, MAINMENUSTATE.CRAFTING, MAINMENUSTATE.DUEL, MAINMENUSTATE.SHOP, MAINMENUSTATE.PLAYER_DEX })
        {
            GameObject go = Child(holder, state + "Button", typeof(Button), typeof(LayoutElement), typeof(NewMainMenuButton));
            NewMainMenuButton button = go.GetComponent<NewMainMenuButton>();
            Set(button, "_targetPage", state);
            go.GetComponent<Button>().onClick.AddListener(button.OnSelect);
            buttons.Add(button);
        }
        Set(menu, "_mainMenuButtons", buttons);
    }

    /// <summary>
    /// The tutorial: the background, the area a dragged creature is played on, TutorialManager under
    /// the Canvas with the combat tutorial's managers, its step prefabs (Tutorial_Step_01 to 24 in
    /// their TUTORIAL_STATE order, starting at the first) and its click overlay (`tap ClickOverlay`).
    /// </summary>
    private static void BuildTutorial()
    {
        Stage("Main Camera", typeof(Camera));
        GameObject canvas = Stage("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
        RawImage background = Child(canvas, "Background", typeof(RawImage)).GetComponent<RawImage>();
        Child(canvas, "CreatureActivator", typeof(Image), typeof(CreatureActivator));
        // The combat tutorial's managers sit above the steps, where the board's cards look them up.
        TutorialManager tutorial = Child(canvas, "TutorialManager", typeof(TutorialManager), typeof(CombatTutorialManager), typeof(TutorialAbilityManager))
            .GetComponent<TutorialManager>();
        Set(tutorial, "_backgroundReference", background);
        GameObject overlay = Child(tutorial.gameObject, "ClickOverlay", typeof(Image), typeof(Button));
        overlay.GetComponent<Button>().onClick.AddListener(tutorial.ExecuteClickEvent);
        Set(tutorial, "_clickOverlay", overlay);
        List<GameObject> steps = new List<GameObject>();
        for (int i = 1; i < (int)TUTORIAL_STATE.COUNT; i++)
        {
            steps.Add(Resources.Load<GameObject>("Tutorial_Step_" + i.ToString("00")));
        }
        Set(tutorial, "_tutorialPopUps", steps);
        Set(tutorial, "_initState", TUTORIAL_STATE.TUTORIAL_STATE_01);
    }

    /// <summary>
    /// The tutorial's step prefabs: each tracks its own state and hands on to the next (22 to the
    /// story, 24, then 23, which registers), with the lists the steps read.
    /// </summary>
    private static void SetUpTutorialSteps()
    {
        foreach (Type animated in new[] { typeof(Tutorial_Step_04), typeof(Tutorial_Step_09), typeof(Tutorial_Step_16), typeof(Tutorial_Step_18),
            typeof(Tutorial_Step_20), typeof(Tutorial_Step_21) })
        {
            EngineHost.RegisterPrefab(animated.Name, animated, typeof(Animation));
        }
        // A board card: a tap uncovers it; half way through the flip, its animation event turns the picture.
        EngineHost.RegisterPrefab("CTMonster", typeof(RawImage), typeof(Animation), typeof(Button), typeof(CombatTutorialMonster), typeof(CombatEventForward));
        EngineHost.RegisterPrefabSetup("CTMonster", go =>
        {
            CombatTutorialMonster card = go.GetComponent<CombatTutorialMonster>();
            Set(card, "_visualization", go.GetComponent<RawImage>());
            Set(card, "_button", go.GetComponent<Button>());
            go.GetComponent<Button>().onClick.AddListener(card.PlayUncoverAnimation);
            card.statusEffectIcon = Child(go, "Blocked", typeof(Image)).GetComponent<Image>();
            card.statusEffectIconForText = Child(go, "BlockedTurns", typeof(Image)).GetComponent<Image>();
            card.MonsterTexture = null;
            Replace(card, "CTutorialManager", null);
            Replace(go.GetComponent<CombatEventForward>(), "CTMonster", null);
            AnimationClip flip = new AnimationClip { length = 0.5f };
            flip.AddEvent(new AnimationEvent { functionName = "SwitchTexture", time = 0.25f });
            go.GetComponent<Animation>().AddClip(flip, "CTMonsterBoardFlip");
        });
        EngineHost.RegisterPrefab("CTRow", typeof(HorizontalLayoutGroup));
        // A minion card of the second duel's hands.
        EngineHost.RegisterPrefab("CTMinion", typeof(RawImage), typeof(Animation), typeof(CombatTutorialMinion));
        EngineHost.RegisterPrefabSetup("CTMinion", go => Set(go.GetComponent<CombatTutorialMinion>(), "_visualization", go.GetComponent<RawImage>()));
        for (int i = 1; i < (int)TUTORIAL_STATE.COUNT; i++)
        {
            TUTORIAL_STATE state = (TUTORIAL_STATE)i;
            TUTORIAL_STATE next = state == TUTORIAL_STATE.TUTORIAL_STATE_22 ? TUTORIAL_STATE.TUTORIAL_STATE_24
                : state == TUTORIAL_STATE.TUTORIAL_STATE_24 ? TUTORIAL_STATE.TUTORIAL_STATE_23 : state + 1;
            EngineHost.RegisterPrefabSetup("Tutorial_Step_" + i.ToString("00"), go =>
            {
                TutorialBasePopUp step = go.GetComponent<TutorialBasePopUp>();
                Set(step, "_trackingState", state);
                Set(step, "_targetState", next);
                SetUpTutorialStep(step);
            });
        }
    }

    /// <summary>
    /// A step's inspector values: two texts (or pictures) to tap through, arrows hidden until a step
    /// points one, the currency views' labels, a rewards page with one creature that finishes the
    /// step, and what the single steps read.
    /// </summary>
    private static void SetUpTutorialStep(TutorialBasePopUp step)
    {
        string key = step.name.ToUpper() + "_";
        foreach (FieldInfo f in step.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            object value = f.GetValue(step);
            if (f.Name == "_locaKeys")
            {
                f.SetValue(step, new List<string> { key + 0, key + 1 });
            }
            else if (f.Name == "_tutorialLocaData")
            {
                f.SetValue(step, new List<TutorialLocaData> { new TutorialLocaData { key = key + 0, tabToContinueActive = true }, new TutorialLocaData { key = key + 1, tabToContinueActive = true } });
            }
            else if (f.Name == "_textures")
            {
                f.SetValue(step, new List<Texture2D> { new Texture2D(), new Texture2D() });
            }
            else if (f.Name == "_advisorData" && value is List<TutorialAdvisorData>)
            {
                f.SetValue(step, Advisor(0, key + 0, key + 1, key + 2).advisorData);
            }
            else if (f.Name.EndsWith("Particle") && value is GameObject particle)
            {
                particle.AddComponent<ParticleSystem>();
            }
            else if (f.Name == "_arrowLocation")
            {
                f.SetValue(step, ARROW_LOCATION.ARROW_LOCATION_TOP);
            }
            else if (value is TutorialArrow arrow)
            {
                arrow.gameObject.SetActive(false);
            }
            else if (value is TutorialCurrencyViewController currencies)
            {
                foreach (string view in new[] { "_softCurrencyView", "_hardCurrencyView", "_resourceCurrencyView" })
                {
                    TutorialCurrencyView currency = Get<TutorialCurrencyView>(currencies, view);
                    Set(currency, "_amountText", Child(currency.gameObject, "Amount", typeof(Text)).GetComponent<Text>());
                }
            }
            else if (value is TutorialRewardsPage page)
            {
                page.EventOnFinish.AddListener(step.NextState);
                MinionsForFirstMonsterHandler minions = Get<TutorialRewardCreatureView>(page, "_creatureView").MinionsView;
                Set(minions, "_minionHolder", Child(minions.gameObject, "Minions"));
                foreach (MonoBehaviour view in new MonoBehaviour[] { Get<TutorialRewardCreatureView>(page, "_creatureView"), Get<TutorialRewardCurrencyView>(page, "_currencyView") })
                {
                    AdvisorView advisor = Get<AdvisorView>(view, "_advisorView");
                    advisor.AdvisorText = Child(advisor.gameObject, "Text", typeof(Text)).GetComponent<Text>();
                }
                Set(page, "_effects", new[] { Child(page.gameObject, "Effect") });
                Set(step, "_rewards", new List<TutorialRewardData> { new TutorialRewardData { rewardType = REWARD_TYPE.REWARD_TYPE_CREATURE,
                    locaKeyName = "CreatureName1", fusionData = new CreatureFusionData { Level = 1, DuplicatesAvailable = 1, DuplicatesNeeded = 2 },
                    advisorLocaKeys = new[] { key + "REWARD" }, texture = new Texture2D() } });
            }
        }
        switch (step)
        {
            case Tutorial_Step_04 s:
                // The opponent uncovers cards 0 and 4, the player is led to 2 and 6 (a pair), then picks
                // freely; on its second turn the opponent pairs creature 0, which beats the player.
                SetUpDuel(s, new[] { 0, 1, 2, 2, 0, 3, 1, 3 }, 7);
                Set(s, "_enemySecondMonsterIndex", 4);
                List<TutorialAdvisorDataList> advisor = Get<List<TutorialAdvisorDataList>>(s, "_advisorData");
                advisor[2] = Advisor(2, key + 2);
                advisor[3] = Advisor(6, key + 3);
                break;
            case Tutorial_Step_06 s:
                SetUpDecks(s);
                break;
            case Tutorial_Step_09 s:
                // The player's first creature, uncovered first, beats the opponent at once.
                SetUpDuel(s, new[] { 1, 1, 2, 2, 3, 3, 4, 4 }, 2);
                Replace(s, "PlayerChampion", Get<CombatTutorialChampion>(s, "_playerChampion").gameObject);
                Replace(s, "EnemyChampion", Get<CombatTutorialChampion>(s, "_enemyChampion").gameObject);
                break;
            case Tutorial_Step_11 s:
                // The radar at the step's place; the minigame waits hidden for the transition's event, and
                // its button's picture takes taps once the advisor unlocks it.
                PrefabField(s, "_radarViewPrefab", "RadarView");
                Set(s, "_radarModel", new TextAsset("{\"Weather\":0,\"Time\":12}"));
                Set(s, "_maxXP", 100);
                Set(s, "_advisorData", new List<TutorialAdvisorDataList> { Advisor(0, key + 0), Advisor(0, key + 1, key + 2) });
                PrefabField(s, "_minigameTransition", "MinigameTransition");
                Get<GameObject>(s, "_minigame").SetActive(false);
                Get<Button>(s, "_minigameOpenButton").gameObject.AddComponent<Image>();
                break;
            case Tutorial_Step_14 s:
                SetUpDecks(s);
                break;
            case Tutorial_Step_16 s:
                Tutorial_Step_16.CraftInfo info = new Tutorial_Step_16.CraftInfo { CountText = "0 / 2", Costs = 10 };
                Set(s, "_craftInfos", new List<Tutorial_Step_16.CraftInfo> { info, info, info });
                break;
            case Tutorial_Step_18 s:
                // Twelve cards; the hands: the player draws creatures 5, 6 and 7, the opponent 2, 6 and 8.
                SetUpDuel(s, new[] { 2, 3, 2, 3, 4, 4, 5, 5, 1, 1, 0, 0 }, 4);
                Set(s, "tutorialMonster", Resources.Load<GameObject>("CTMonster"));
                Set(s, "tutorialMinion", Resources.Load<GameObject>("CTMinion"));
                Replace(s, "PlayerChampion", Get<CombatTutorialChampion>(s, "_playerChampion").gameObject);
                Replace(s, "EnemyChampion", Get<CombatTutorialChampion>(s, "_enemyChampion").gameObject);
                Set(s, "_playerMinionData", new List<CreatureData> { Creature(5, false, null), Creature(6, false, null), Creature(7, false, null) });
                Set(s, "_playerMinionOrderById", new List<int> { 5, 6, 7 });
                Set(s, "_enemyMinionData", new List<CreatureData> { Creature(2, true, null), Creature(6, true, null), Creature(8, true, null) });
                Set(s, "_enemyMinionOrderById", new List<int> { 2, 6, 8 });
                Set(s, "_enemyMinionPlayOrderById", new List<int> { 2, 6, 8 });
                foreach (string deck in new[] { "_ownDeck", "_enemyDeck" })
                {
                    Get<GameObject>(s, deck).AddComponent<Animation>();
                    Child(Get<GameObject>(s, deck), "Count", typeof(Text));
                }
                break;
            case Tutorial_Step_20 s:
                Get<GameObject>(s, "_descriptionContainer").AddComponent<Animation>();
                Get<GameObject>(s, "_dublicatesBackground").AddComponent<Image>();
                break;
            case Tutorial_Step_22 s:
                Set(s, "_advisorData", new List<TutorialAdvisorDataList> { Advisor(0, key + 0, key + 1) });
                break;
            case Tutorial_Step_24 s:
                Set(s, "_loopImages", new List<Sprite> { Resources.Load<Sprite>("TutorialStory_0"), Resources.Load<Sprite>("TutorialStory_1") });
                break;
        }
    }

    /// <summary>
    /// The deck view of steps 06 and 14: a row holding three decks.
    /// </summary>
    private static void SetUpDecks(TutorialBasePopUp step)
    {
        GameObject row = Child(step.gameObject, "Row", typeof(HorizontalLayoutGroup), typeof(DeckHolder));
        for (int i = 0; i < 3; i++)
        {
            row.GetComponent<DeckHolder>().decks.Add(Child(row, "Deck", typeof(Deck)).GetComponent<Deck>());
        }
        Set(step, "_rowHolder", new List<HorizontalLayoutGroup> { row.GetComponent<HorizontalLayoutGroup>() });
    }

    /// <summary>
    /// A duel step: the board's card and row prefabs, the turn badge (shown 1.5 s), both champions, one creature a
    /// card (the ids in the order the cards are uncovered; on a pair creature 0, the opponent's, deals
    /// the player's champion its health, creature 1 the opponent's) and an advisor text for each
    /// script index.
    /// </summary>
    private static void SetUpDuel(TutorialDuelBase duel, int[] ids, int advisors)
    {
        GameObject go = duel.gameObject;
        Set(duel, "tutorialCreature", Resources.Load<GameObject>("CTMonster"));
        Set(duel, "rowHolder", Resources.Load<GameObject>("CTRow"));
        GameObject badge = Child(go, "TurnBadge", typeof(Animation));
        badge.GetComponent<Animation>().clip = new AnimationClip { length = 1.5f };
        Child(badge, "Text", typeof(Text));
        Set(duel, "turnBadge", badge);
        List<CreatureData> creatures = new List<CreatureData>();
        List<Texture> textures = new List<Texture>();
        foreach (int id in ids)
        {
            creatures.Add(Creature(id, id == 0, id > 1 ? null : new TutorialAbility { abilityType = AbilityType.DAMAGE, target = id == 0 ? TARGET.PLAYER : TARGET.ENEMY, value = 100 }));
            textures.Add(new Texture2D());
        }
        Set(duel, "_monsterData", creatures);
        Set(duel, "_monsterTexture", textures);
        Set(duel, "_championData", new List<CreatureData> { Creature(10, false, null), Creature(11, true, null) });
        Set(duel, "enemyHealth", 100);
        Set(duel, "playerHealth", 100);
        Set(duel, "enemyHealthPerSegment", 10u);
        Set(duel, "playerHealthPerSegment", 10u);
        List<TutorialAdvisorDataList> advisor = new List<TutorialAdvisorDataList>();
        for (int i = 0; i < advisors; i++)
        {
            advisor.Add(Advisor(0, duel.GetType().Name.ToUpper() + "_" + i));
        }
        Set(duel, "_advisorData", advisor);
        foreach (string field in new[] { "_playerChampion", "_enemyChampion" })
        {
            CombatTutorialChampion champion = Get<CombatTutorialChampion>(duel, field);
            Set(champion, "_visualization", Child(champion.gameObject, "Visualization", typeof(RawImage)).GetComponent<RawImage>());
            foreach (GameObject effect in new[] { champion.HitEffect, champion.HealthEffect })
            {
                effect.AddComponent<ParticleSystem>();
                effect.AddComponent<AudioPlayer>();
            }
            champion.HealthUI.AddComponent<Animation>();
            champion.Hand.AddComponent<Animation>();
        }
    }

    /// <summary>
    /// A reference the prefab sets to another of its objects, or leaves empty for the code to fill:
    /// the stand-in's blank for it is put away.
    /// </summary>
    private static void Replace(object target, string field, UnityEngine.Object value)
    {
        object blank = Get<object>(target, field);
        (blank as GameObject ?? (blank as Component)?.gameObject)?.SetActive(false);
        Set(target, field, value);
    }

    private static CreatureData Creature(int id, bool enemy, TutorialAbility? ability)
    {
        List<TutorialAbility> abilities = new List<TutorialAbility>();
        if (ability.HasValue)
        {
            abilities.Add(ability.Value);
        }
        return new CreatureData { CreatureID = id, isEnemyCreature = enemy, creatureNameLocaKey = "CreatureName" + id, texture = new Texture2D(),
            tutorialAbilitiesPositive = abilities, tutorialAbilitiesNegative = new List<TutorialAbility>() };
    }

    /// <summary>
    /// Advisor texts to tap through, pointing at a card.
    /// </summary>
    private static TutorialAdvisorDataList Advisor(int card, params string[] locaKeys)
    {
        return new TutorialAdvisorDataList { advisorData = locaKeys.Select(k => new TutorialAdvisorData { locaKey = k, tabToContinueActive = true, monsterPositionIndex = card }).ToList() };
    }

    /// <summary>
    /// The landing page: the menu managers that page loads run on and the managers the main menu's
    /// pages find by Instance.
    /// </summary>
    private static void BuildLandingPage()
    {
        Stage("Main Camera", typeof(Camera));
        Stage("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
        GameObject managers = Stage("Managers");
        Child(managers, "MainMenuManager", typeof(MainMenuManager));
        Child(managers, "GameMenuManager", typeof(GameMenuManager));
        Child(managers, "CraftingMenuManager", typeof(CraftingMenuManager));
        Stage("PreParticleCanvas", typeof(Canvas), typeof(PreParticleCanvas));
        Child(managers, "DuelMenuManager", typeof(DuelMenuManager));
        Child(managers, "RewardsManager", typeof(RewardsManager));
    }

    /// <summary>
    /// The shop's category views (offer stripes in a list, packages in a grid), offer slots with their
    /// buttons wired, package buttons and the thumbnails of the stand-in server's offer packages 1 and
    /// 2; the reward page's tier effects and sprite holders, one sprite a tier (the creature set's, one
    /// a set of the client database); the radar page's ad button and hourly booster view with their
    /// buttons wired.
    /// </summary>
    private static void SetUpShopAndRewards()
    {
        EngineHost.RegisterPrefab("OffersView", typeof(AreaOffersViewController));
        EngineHost.RegisterPrefabSetup("OffersView", go => Set(go.GetComponent<AreaOffersViewController>(), "_layoutGroup", Child(go, "Offers", typeof(VerticalLayoutGroup)).GetComponent<LayoutGroup>()));
        EngineHost.RegisterPrefab("BoxView", typeof(AreaOffersViewController));
        EngineHost.RegisterPrefabSetup("BoxView", go => Set(go.GetComponent<AreaOffersViewController>(), "_layoutGroup", Child(go, "Packages", typeof(GridLayoutGroup)).GetComponent<LayoutGroup>()));
        EngineHost.RegisterPrefab("ShopOfferSlot", typeof(ShopOffer));
        EngineHost.RegisterPrefabSetup("ShopOfferSlot", go => Get<Button>(go.GetComponent<ShopOffer>(), "_button").onClick.AddListener(go.GetComponent<ShopOffer>().OnClickOffer));
        EngineHost.RegisterPrefab("HardCurrencyButton", typeof(HardCurrencyPackageButton));
        for (int i = 1; i <= 2; i++)
        {
            EngineHost.RegisterPrefab("ShopOfferThumbsPackage" + i, typeof(SpriteHolderOffers));
            EngineHost.RegisterPrefabSetup("ShopOfferThumbsPackage" + i, go => go.GetComponent<SpriteHolderOffers>().shopOffersBoosterSprites.Add(new ShopOfferSpriteValues(Resources.Load<Sprite>(go.name))));
        }
        EngineHost.RegisterPrefabSetup("RewardsPage", go =>
        {
            RewardsPage page = go.GetComponent<RewardsPage>();
            Set(page, "_effects", new[] { 0, 1, 2, 3 }.Select(tier => Resources.Load<GameObject>("RewardEffect" + tier)).ToArray());
            // The reward views sit on one object, whose animator is the page's reward animator; each view keeps its
            // texts and pictures where they are.
            GameObject views = Get<RewardCreatureView>(page, "_creatureView").gameObject;
            foreach (string field in new[] { "_specificCurrencyCapView", "_allCurrencyCapView", "_currenciesView", "_currenciesCappedView", "_experienceView", "_portalView", "_creatureSetView" })
            {
                MonoBehaviour blank = Get<MonoBehaviour>(page, field), view = (MonoBehaviour)views.AddComponent(blank.GetType());
                for (Type t = blank.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(view, f.GetValue(blank));
                    }
                }
                Set(page, field, view);
            }
            // Shown (Visible), its clip sends the count's start and end; hidden, the hide, on which the shown view credits its reward.
            Animator animator = views.GetComponent<Animator>();
            Replace(page, "_rewardAnimatorController", animator);
            AnimationClip show = new AnimationClip { length = 0.6f }, hide = new AnimationClip { length = 0.2f };
            show.AddEvent(new AnimationEvent { functionName = "OnStartAdd", time = 0f });
            show.AddEvent(new AnimationEvent { functionName = "OnEndAdd", time = 0.5f });
            hide.AddEvent(new AnimationEvent { functionName = "OnHide", time = 0f });
            animator.AddClip(show, "Visible", true);
            animator.AddClip(hide, "Visible", false);
        });
        List<string> holders = new List<string> { "ShopRewardAllCurrencyCap", "ShopRewardPlayerXpHolder", "ShopRewardCreatureSetHolder" };
        foreach (CURRENCY_LIST currency in Enum.GetValues(typeof(CURRENCY_LIST)))
        {
            holders.AddRange(new[] { "ShopRewardCurrencies_" + (int)currency, "ShopRewardSpecificCurrencyCap_" + (int)currency });
        }
        foreach (string holder in holders)
        {
            EngineHost.RegisterPrefab(holder, typeof(SpriteHolder));
            EngineHost.RegisterPrefabSetup(holder, go => go.GetComponent<SpriteHolder>().spriteValues.AddRange((holder == "ShopRewardCreatureSetHolder"
                ? RPC_LS_ClientDatabaseInit.instance.laborData.craftingSetsCreatures.SelectMany(c => c.craftingSets).Select(s => s.setID) : new[] { 0, 1, 2, 3 })
                .Select(id => new SpriteValues(Resources.Load<Sprite>(go.name + "_" + id)) { spriteID = id })));
        }
        EngineHost.RegisterPrefabSetup("RadarPage", go =>
        {
            Transform page = go.GetComponent<RadarPage>().GamePage.transform;
            AdButton ad = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("AdButton"), page).GetComponent<AdButton>();
            ad.name = "AdButton";
            ad.transform.Find("_button").GetComponent<Button>().onClick.AddListener(ad.OnClickHandler);
            HourlyBoosterView booster = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("HourlyBoosterView"), page).GetComponent<HourlyBoosterView>();
            booster.name = "HourlyBoosterView";
            booster.transform.Find("_collectButton").GetComponent<Button>().onClick.AddListener(booster.OnCollectClicked);
        });
    }

    /// <summary>
    /// The support page's login with a switch code: the code view, its login popup and the popup's
    /// two input fields and button, wired as the inspector wires them.
    /// </summary>
    private static void SetUpSupportLogin(GameObject page)
    {
        SupportCodeView codeView = Child(page, "SupportCodeView", typeof(SupportCodeView)).GetComponent<SupportCodeView>();
        Set(codeView, "_codeText", Child(codeView.gameObject, "Code", typeof(Text)).GetComponent<Text>());
        Child(codeView.gameObject, "LoginWithCodeButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(codeView.OnLoginButtonClick);
        GameObject popupObject = Child(page, "LoginPopUp", typeof(LoginPopUp));
        popupObject.SetActive(false);
        Set(codeView, "_loginPopup", popupObject);
        SetUpLoginPopUp(popupObject);
    }

    /// <summary>
    /// The login popup's two input fields and button; a prefab of its own too, which a refused registration's notice opens.
    /// </summary>
    private static void SetUpLoginPopUp(GameObject popupObject)
    {
        LoginPopUp popup = popupObject.GetComponent<LoginPopUp>();
        Replace(popup, "_accountName", InputText(popupObject, "AccountName", popup.OnAccountNameChange));
        Replace(popup, "_switchCode", InputText(popupObject, "SwitchCode", popup.OnSwitchCodeChange));
        Replace(popup, "_errorHandlingText", Child(popupObject, "Error", typeof(Text)).GetComponent<Text>());
        Button login = Child(popupObject, "LoginButton", typeof(Button)).GetComponent<Button>();
        login.onClick.AddListener(popup.LoginWithCode);
        Replace(popup, "_loginButton", login);
    }

    /// <summary>
    /// The info boxes' accept and right buttons (and the store link's), wired as the inspector wires them: each
    /// runs its handler, then closes the box.
    /// </summary>
    private static void SetUpInfoBox(GameObject box)
    {
        InfoManager info = box.GetComponent<InfoManager>();
        Button accept = box.transform.Find("_acceptButton").GetComponent<Button>(), right = Child(box, "RightButton", typeof(Button)).GetComponent<Button>();
        accept.onClick.AddListener(info.OnButtonClicked);
        right.onClick.AddListener(info.OnButtonRightClicked);
        accept.onClick.AddListener(info.ClosePopupBox);
        right.onClick.AddListener(info.ClosePopupBox);
        if (box.name == "InfoBoxWithStoreLink")
        {
            StoreButton store = Child(box, "StoreButton", typeof(Button), typeof(StoreButton)).GetComponent<StoreButton>();
            store.GetComponent<Button>().onClick.AddListener(store.OnClick);
        }
    }

    /// <summary>
    /// An input field whose typed text shows in its Text and goes to onChange.
    /// </summary>
    private static Text InputText(GameObject parent, string name, UnityEngine.Events.UnityAction<string> onChange)
    {
        GameObject go = Child(parent, name, typeof(Text), typeof(InputField));
        InputField field = go.GetComponent<InputField>();
        field.textComponent = go.GetComponent<Text>();
        field.onValueChanged.AddListener(onChange);
        return field.textComponent;
    }

    /// <summary>
    /// The player dex: inventory and inbox belong to the profile tab, whose inbox list is the page's
    /// (three messages before "more"); the friend list's add-friend popup with its code field and
    /// send button (reached with `call EnterFriendCodePopUp.OnSendCodeClicked`).
    /// </summary>
    private static void SetUpPlayerDexPage(GameObject go)
    {
        Transform profile = go.transform.Find("_profilView");
        NotificationView inbox = profile.Find("_notificationView").GetComponent<NotificationView>();
        go.transform.Find("_notificationView").gameObject.SetActive(false);
        go.transform.Find("_inventoryView").SetParent(profile, false);
        Set(go.GetComponent<PlayerDexPage>(), "_notificationView", inbox);
        Set(inbox, "_amountItemsToDisplay", 3u);

        GameObject popup = go.transform.Find("_friendListView/_addFriendPopUp").gameObject;
        EnterFriendCodePopUp enterCode = popup.AddComponent<EnterFriendCodePopUp>();
        Set(enterCode, "_codeInputField", Child(popup, "_codeInputField", typeof(InputField)).GetComponent<InputField>());
        Set(enterCode, "_sendButton", Child(popup, "_sendButton", typeof(Button)).GetComponent<Button>());
        popup.SetActive(false);
    }

    /// <summary>
    /// The radar page's level and XP button, on its game page.
    /// </summary>
    private static void SetUpRadarXpButton(GameObject go)
    {
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("PlayerDexRadarXpButton"), go.GetComponent<RadarPage>().GamePage.transform).name = "PlayerDexRadarXpButton";
    }

    /// <summary>
    /// The quest page builds its slots from the QuestSlot prefab; buying a slot's reward costs 10 gems.
    /// </summary>
    private static void SetUpQuestPage(GameObject go)
    {
        GameObject slot = Resources.Load<GameObject>("QuestSlot");
        Set(slot.GetComponent<QuestSlot>(), "_rewardPrice", 10u);
        Set(go.GetComponent<QuestPage>(), "_slotGameObject", slot);
    }

    /// <summary>
    /// The XP manager's level badges: one from level 1 on.
    /// </summary>
    private static void SetUpLevelBadges(XpManager xpManager)
    {
        Type badgeType = typeof(XpManager).GetNestedType("LevelBadge", BindingFlags.NonPublic);
        object badge = Activator.CreateInstance(badgeType);
        Set(badge, "Level", 1u);
        Set(badge, "Sprite", Resources.Load<Sprite>("LevelBadge1"));
        Set(badge, "SmallSprite", Resources.Load<Sprite>("LevelBadge1Small"));
        System.Collections.IList badges = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(badgeType));
        badges.Add(badge);
        Set(xpManager, "LevelBadges", badges);
    }

    /// <summary>
    /// The support page's four tabs under SupportAreaCategoryController, each a button with its
    /// selection marker and a sliding view: help, the account (shown first), the privacy policy with
    /// its "show more" button, and the settings with the language switch and the sound button.
    /// </summary>
    private static void SetUpSupportTabs(GameObject page)
    {
        GameObject list = Child(page, "List");
        SupportAreaCategoryController tabs = Child(list, "Tabs", typeof(SupportAreaCategoryController)).GetComponent<SupportAreaCategoryController>();
        UnityEngine.Events.UnityAction[] clicks = { tabs.onClickLeft, tabs.onClickMiddle, tabs.onClickRight, tabs.onClickSettings };
        string[] names = { "Help", "Account", "Privacy", "Settings" }, fields = { "_left", "_middle", "_right", "_settings" };
        GameObject[] views = new GameObject[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            GameObject button = Child(tabs.gameObject, names[i] + "Tab", typeof(Button));
            button.GetComponent<Button>().onClick.AddListener(clicks[i]);
            Label(button, "SUPPORT_TAB_" + names[i].ToUpper());
            AreaButtonSelectedHandler selected = Child(button, "Selected", typeof(AreaButtonSelectedHandler)).GetComponent<AreaButtonSelectedHandler>();
            Set(selected, "_arrowGameObject", Child(selected.gameObject, "Arrow", typeof(Animation)));
            Set(selected, "_backgroundGameObject", Child(selected.gameObject, "Background", typeof(Animation)));
            Set(tabs, fields[i] + "ButtonSelectedBackground", selected);
            views[i] = Child(list, names[i] + "View", typeof(AreaCategoryViewAnimation));
            Set(views[i].GetComponent<AreaCategoryViewAnimation>(), "_gameObjectToAnimate", views[i]);
            Set(tabs, fields[i] + "View", views[i]);
            views[i].SetActive(false);
        }
        Label(views[0], "SUPPORT_HELP_BODY");
        Label(views[1], "SUPPORT_ACCOUNT_BODY");

        PrivacyPolicyView privacy = Child(views[2], "PrivacyPolicyView", typeof(PrivacyPolicyView)).GetComponent<PrivacyPolicyView>();
        Set(privacy, "_localizationKey", "PRIVACY_POLICY_1");
        Set(privacy, "_localizationKey2", "PRIVACY_POLICY_2");
        Set(privacy, "_textParent", Child(privacy.gameObject, "Text").transform);
        Set(privacy, "_textPrototype", Resources.Load<GameObject>("PrivacyPolicyText").GetComponent<Text>());
        Button(views[2], "ShowMoreButton", privacy.OnShowMore);

        Label(views[3], "SETTINGS_LANGUAGE");
        LanguageSelectButton language = Child(views[3], "LanguageSelectButton", typeof(LanguageSelectButton)).GetComponent<LanguageSelectButton>();
        Set(language, "_languageText", Child(language.gameObject, "Language", typeof(Text)).GetComponent<Text>());
        Button(language.gameObject, "PrevLanguageButton", language.OnPrevLanguageClick);
        Button(language.gameObject, "NextLanguageButton", language.OnNextLanguageClick);
        AudioButton audio = Child(views[3], "AudioButton", typeof(Image), typeof(AudioButton)).GetComponent<AudioButton>();
        audio.GetComponent<Button>().targetGraphic = audio.GetComponent<Image>();
        audio.GetComponent<Button>().onClick.AddListener(audio.OnButtonClick);
        Set(audio, "_text", Child(audio.gameObject, "Label", typeof(Text)).GetComponent<Text>());
    }

    /// <summary>
    /// A label that shows its text key in the current language (LocalizeText).
    /// </summary>
    private static void Label(GameObject parent, string key)
    {
        LocalizeText label = Child(parent, key, typeof(LocalizeText)).GetComponent<LocalizeText>();
        label.key = key;
        label.OnValueChanged = new UnityEngine.Events.UnityEvent();
    }

    /// <summary>
    /// The no-internet overlay: the counter is the Text on the overlay itself; its pop-up, hidden until
    /// the reconnection tries run out, holds the notice and the retry and cancel buttons.
    /// </summary>
    private static void SetUpNoInternetOverlay(GameObject go)
    {
        NoInternetOverlay overlay = go.GetComponent<NoInternetOverlay>();
        GameObject popUp = Get<GameObject>(overlay, "_popUp");
        popUp.SetActive(false);
        Label(popUp, "NO_INTERNET_BODY");
        Button(popUp, "RetryButton", overlay.OnRetry);
        Button(popUp, "CancelButton", overlay.OnCancel);
    }

    /// <summary>
    /// A developer scene: the camera, Utility (logging every RPC, but for the login loop's tool) and
    /// the tool with the connection component it uses for server. The version server follows
    /// Utility.connectToServer; another server gets the address on this machine that the version
    /// server's push would give it. The version check and some replies' readers read the player's
    /// client database, which here is an empty one (no player logged in).
    /// </summary>
    private static void BuildDevScene(Type tool, FL_SERVER server)
    {
        Stage("Main Camera", typeof(Camera));
        Stage("Utility", typeof(Utility)).GetComponent<Utility>().rpcDebug = tool != typeof(NetworkDebugTool);
        GameObject go = Stage(tool.Name, tool == typeof(NetworkDebugTool) ? new[] { typeof(LIVE_TCP_Connection_LS), tool } : new[] { tool });
        TCP_Base connection = go.GetComponent<TCP_Base>();
        RPC_LS_ClientDatabaseInit.instance = new RPC_LS_ClientDatabaseInit();
        if (server != FL_SERVER.FL_SERVER_VERSION)
        {
            connection.connectionMode = CONNECTION_MODE.AUTO;
            connection.setConnectionData(new RPC_Data_ServerConnection(server, "127.0.0.1", ConnectionManager.getPort(server, CONNECTION_MODE.LOCALHOST)));
        }
    }

    /// <summary>
    /// The duel's prefabs. The duel page carries the managers the duel finds by Instance (board,
    /// turns, start animation, input, moves, ability states and effects, the drop zone with its
    /// picture); its start clip's event builds the board up; the board's hand holders for the hands 3
    /// and 4 are units themselves; its buttons and the deck selection's
    /// fight button are wired as the inspector wires them. The board's row and card prefabs, the
    /// champions, the sprite holders the duel loads, the colour backgrounds (one a SET_COLOR) and the
    /// default ability effect; the name input that matchmaking opens (its closing animation's event
    /// calls DestroyPopUp); the matchmaking page's close button; the end of match page's result
    /// banners, hidden until the result shows one; the deck selection page's four reward milestones
    /// with one look a skin.
    /// </summary>
    private static void SetUpDuelPrefabs()
    {
        EngineHost.RegisterPrefab("DuellPage", typeof(DuellPage), typeof(CreatureManager), typeof(VerticalLayoutGroup), typeof(GeneralUnit), typeof(AnimationManager),
            typeof(TurnManager), typeof(DuelInputManager), typeof(DuelMoveGUIDManager), typeof(AbilityStatusManager), typeof(DuelAbilityManager), typeof(CreatureActivator), typeof(Image));
        EngineHost.RegisterPrefabSetup("DuellPage", go =>
        {
            BoardWrapper wrapper = go.GetComponent<CreatureManager>().wrapper;
            wrapper.row = Resources.Load<GameObject>("BoardRow");
            wrapper.monster = Resources.Load<GameObject>("BoardMonster");
            wrapper.minion = Resources.Load<GameObject>("BoardMinion");
            wrapper.ownHandHolderLeft.gameObject.AddComponent<GeneralUnit>();
            wrapper.enemyHandHolderLeft.gameObject.AddComponent<GeneralUnit>();
            AnimationClip start = new AnimationClip();
            start.AddEvent(new AnimationEvent { functionName = "SendAnimationMessage", stringParameter = "BoardBuildup" });
            go.GetComponent<AnimationManager>().animValues.Add(new AnimationManager.AnimValues { animationType = AnimationManager.ANIMATIONS.DUELSTART, animClip = start });
            go.GetComponent<DuelAbilityManager>().defaultParticleTime.AddRange(Enumerable.Repeat(0.3f, (int)DUEL_PARTICEL_EFFECT.PARTIKEL_COUNT));
            wrapper.endTurn.onClick.AddListener(go.GetComponent<DuellPage>().OnEndTurnButtonClicked);
            wrapper.surrender.onClick.AddListener(go.GetComponent<DuellPage>().OnSurrenderButtonClicked);
            wrapper.selectCheck.onClick.AddListener(go.GetComponent<DuelInputManager>().LocalCheckForResponse);
        });
        EngineHost.RegisterPrefabSetup("DeckSelectionPage", go =>
            Get<FightButton>(go.GetComponent<DeckSelectionPage>(), "_fightButton").GetComponent<Button>().onClick.AddListener(go.GetComponent<DeckSelectionPage>().StartMatchMaking));
        EngineHost.RegisterPrefab("BoardRow", typeof(HorizontalLayoutGroup));
        EngineHost.RegisterPrefab("BoardMonster", typeof(Monster), typeof(Animation));
        EngineHost.RegisterPrefabSetup("BoardMonster", go =>
        {
            Monster monster = go.GetComponent<Monster>();
            monster._visualization = Child(go, "Visualization", typeof(RawImage), typeof(Animation)).GetComponent<RawImage>();
            monster.statusEffectIcon = Child(go, "Blocked", typeof(Image)).GetComponent<Image>();
            monster.statusEffectIconForText = Child(go, "BlockedTurns", typeof(Image)).GetComponent<Image>();
        });
        EngineHost.RegisterPrefab("BoardMinion", typeof(Minion), typeof(Animation));
        EngineHost.RegisterPrefabSetup("BoardMinion", go => Set(go.GetComponent<Minion>(), "_visualization", Child(go, "Visualization", typeof(RawImage)).GetComponent<RawImage>()));
        EngineHost.RegisterPrefab("Champion", typeof(Champion), typeof(Animation));
        EngineHost.RegisterPrefabSetup("Champion", go => go.GetComponent<Champion>().icon = Child(go, "Icon", typeof(RawImage)).GetComponent<RawImage>());
        foreach (string holder in new[] { "CraftingSliderBackgrounds", "CreatureInfoHeaders", "DuelChampionSkillIcons", "DuelPlayerStatusSprites" })
        {
            EngineHost.RegisterPrefab(holder, typeof(SpriteHolder));
        }
        EngineHost.RegisterPrefab("DuelColorBackgrounds", typeof(SpriteHolder));
        EngineHost.RegisterPrefabSetup("DuelColorBackgrounds", go => go.GetComponent<SpriteHolder>().spriteValues.AddRange(Enum.GetValues(typeof(SET_COLOR)).Cast<int>()
            .Select(color => new SpriteValues(Resources.Load<Sprite>("FL_duel_background_" + color)) { spriteID = color })));
        EngineHost.RegisterPrefab("DuelParticle/DefaultParticle", typeof(ParticleSystem));
        EngineHost.RegisterPrefabSetup("MatchMakingPage", go =>
            Get<RectTransform>(go.GetComponent<MatchMakingPage>(), "_closeButtonTransform").gameObject.AddComponent<Button>().onClick.AddListener(go.GetComponent<MatchMakingPage>().BackToDeckSelection));
        EngineHost.RegisterPrefabSetup("EndOfMatchPage", go =>
        {
            foreach (string result in new[] { "_resultDefeatReference", "_resultVictoryReference", "_resultDrawReference" })
            {
                Get<Result>(go.GetComponent<EndOfMatchPage>(), result).gameObject.SetActive(false);
            }
        });
        EngineHost.RegisterPrefab("TutorialRegisterPopUp", typeof(TutorialNameInput), typeof(Animator));
        EngineHost.RegisterPrefabSetup("TutorialRegisterPopUp", go =>
        {
            TutorialNameInput input = go.GetComponent<TutorialNameInput>();
            Get<InputField>(input, "_nameInput").onValueChanged.AddListener(input.OnNameChanged);
            Get<Button>(input, "_confirmButton").onClick.AddListener(input.OnNameConfirmed);
        });
        EngineHost.RegisterPrefabSetup("EloRewardViews", go =>
        {
            EloRewardViews views = go.GetComponent<EloRewardViews>();
            System.Collections.IList looks = Get<System.Collections.IList>(views, "_leaderBoardRewardData");
            Type look = looks.GetType().GetGenericArguments()[0];
            for (int skin = 1; skin < (int)LEADERBOARD_REWARD_SKIN_COMBAT.COUNT; skin++)
            {
                object data = Activator.CreateInstance(look);
                look.GetField("skin").SetValue(data, (LEADERBOARD_REWARD_SKIN_COMBAT)skin);
                look.GetField("backgroundImage").SetValue(data, Resources.Load<Sprite>("FL_elo_reward_portal_" + skin));
                look.GetField("decorationImage").SetValue(data, Resources.Load<Sprite>("FL_elo_reward_decoration_" + skin));
                looks.Add(data);
            }
            for (int i = 0; i < 4; i++)
            {
                GameObject holder = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("EloRewardViewHolder"), go.transform);
                holder.name = "EloReward" + i;
                Get<List<EloRewardViewHolder>>(views, "_listEloRewardViewHolders").Add(holder.GetComponent<EloRewardViewHolder>());
            }
        });
    }

    /// <summary>
    /// The manual duel client's scene: Utility (logging every RPC) and the tool on its duel server
    /// connection, aimed at the duel server on this machine, with the input fields whose texts it
    /// reads (duel id, input response) and its log view; the turns its input responses read.
    /// </summary>
    private static void BuildDuelDebugGUI()
    {
        Stage("Main Camera", typeof(Camera));
        Stage("Utility", typeof(Utility)).GetComponent<Utility>().rpcDebug = true;
        DuelDebugTurns();
        GameObject go = Stage("FLDuellDebugGUI", typeof(DEV_TCP_Connection_DS), typeof(FLDuellDebugGUI));
        go.GetComponent<DEV_TCP_Connection_DS>().autoConnectTo = new RPC_Data_ServerConnection(FL_SERVER.FL_SERVER_DUELL, "127.0.0.1",
            ConnectionManager.getPort(FL_SERVER.FL_SERVER_DUELL, CONNECTION_MODE.LOCALHOST));
        FLDuellDebugGUI gui = go.GetComponent<FLDuellDebugGUI>();
        gui.TxtDuelId = DuelInputField(go, "DuelId").textComponent;
        gui.TxtInputResponseP1 = DuelInputField(go, "InputResponse").textComponent;
        gui.logElement = DuelLog(go);
    }

    /// <summary>
    /// The duel debug controller's scene: Utility (logging every RPC) and the controller on its
    /// connection, which starts at the matchmaking server on this machine and is sent on to the duel
    /// server by the matchmaking answer; the player id, GUID fields and the log view. The matchmaking
    /// answer reads the client database, here an empty one (no player logged in); the turns its
    /// input responses read.
    /// </summary>
    private static void BuildDuelDebugController()
    {
        Stage("Main Camera", typeof(Camera));
        Stage("Utility", typeof(Utility)).GetComponent<Utility>().rpcDebug = true;
        DuelDebugTurns();
        GameObject go = Stage("FLDuelDebugController", typeof(Debug_TCP_Connection_DS), typeof(FLDuelDebugController));
        FLDuelDebugController controller = go.GetComponent<FLDuelDebugController>();
        controller.mConnection = go.GetComponent<Debug_TCP_Connection_DS>();
        controller.mConnection.autoConnectTo = new RPC_Data_ServerConnection(FL_SERVER.FL_SERVER_MACHTMAKING, "127.0.0.1",
            ConnectionManager.getPort(FL_SERVER.FL_SERVER_MACHTMAKING, CONNECTION_MODE.LOCALHOST));
        controller.InputPlayerID = DuelInputField(go, "PlayerID");
        controller.InputActivateGUID = DuelInputField(go, "ActivateGUID");
        controller.InputSelectGUIDs = DuelInputField(go, "SelectGUIDs");
        controller.OutputLog = DuelLog(go);
        RPC_LS_ClientDatabaseInit.instance = new RPC_LS_ClientDatabaseInit();
    }

    /// <summary>
    /// A developer duel scene's TurnManager: an input response takes its turn from the TurnManager's
    /// last turn start. The duel page's TurnManager gets it through DuelManager's queue with the
    /// board, which these scenes lack, so here it gets each turn start as it arrives.
    /// </summary>
    private static void DuelDebugTurns()
    {
        TurnManager turns = Stage("TurnManager", typeof(TurnManager)).GetComponent<TurnManager>();
        NetworkResponseManager.GetRPCEvent<RPC_DS_Action_TurnStart>(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_TURN_START).GenericRPCEvent += rpc => turns.turnStartRPC = rpc;
    }

    private static InputField DuelInputField(GameObject parent, string name)
    {
        InputField field = Child(parent, name, typeof(InputField)).GetComponent<InputField>();
        field.textComponent = Child(field.gameObject, "Text", typeof(Text)).GetComponent<Text>();
        return field;
    }

    private static ScrollRect DuelLog(GameObject parent)
    {
        ScrollRect log = Child(parent, "Log", typeof(ScrollRect)).GetComponent<ScrollRect>();
        log.content = (RectTransform)Child(log.gameObject, "Content", typeof(Text)).transform;
        log.verticalScrollbar = Child(log.gameObject, "Scrollbar", typeof(Scrollbar)).GetComponent<Scrollbar>();
        return log;
    }

    /// <summary>
    /// The radar: the page (its view and the minigame's transition are prefabs, the minigame waits
    /// hidden for the transition, the game page has its GPS screen), the view with its map, points of
    /// interest, camera and weather, and the address of the points-of-interest service: the stand-in
    /// server on this machine.
    /// </summary>
    private static void SetUpRadar()
    {
        Coala.ServerAddress = "http://127.0.0.1:26080";
        EngineHost.RegisterPrefabSetup("RadarPage", SetUpRadarPage);
        EngineHost.RegisterPrefabSetup("RadarView", SetUpRadarView);
        EngineHost.RegisterPrefabSetup("PopUpPOI", SetUpPopUpPoi);
        EngineHost.RegisterPrefab("PointsOfInterestMarker", typeof(PointsOfInterestMarker), typeof(Animator));
        EngineHost.RegisterPrefabSetup("PointsOfInterestMarker", go => PrefabField(go.GetComponent<PointsOfInterestMarker>(), "_popupPOI", "PopUpPOI"));
        EngineHost.RegisterPrefab("DynamicPointOfInterest", typeof(DynamicPointOfInterest), typeof(Animator));
        EngineHost.RegisterPrefabSetup("DynamicPointOfInterest", go =>
        {
            PrefabField(go.GetComponent<DynamicPointOfInterest>(), "_popupPOI", "PopUpPOI");
            PrefabField(go.GetComponent<DynamicPointOfInterest>(), "_groundPlane", "CellHighlight");
        });
        EngineHost.RegisterPrefab("CellHighlight", typeof(Animator));
        // The rewards page's reroll panel, shown when a portal's reward is out, runs its own animation; a
        // creature's duplicates, fusion progress and a first monster's minions show on pictures.
        EngineHost.RegisterPrefabSetup("RewardsPage", go =>
        {
            GameObject reroll = Get<GameObject>(go.GetComponent<RewardsPage>(), "_miniGame");
            reroll.AddComponent<Animator>();
            reroll.SetActive(false);
            RewardCreatureView creature = Get<RewardCreatureView>(go.GetComponent<RewardsPage>(), "_creatureView");
            Get<GameObject>(creature.FusionView, "_dublicatesBackground").AddComponent<Image>();
            Get<GameObject>(creature, "FusionProgressBarBackground").AddComponent<Image>();
            MinionImages(creature.MinionsView);
        });
        // The minigame's creature boosters show their set's picture.
        EngineHost.RegisterPrefab("MinigameBoosterCreatureSprites", typeof(SpriteHolder));
        EngineHost.RegisterPrefabSetup("MinigameBoosterCreatureSprites", go => go.GetComponent<SpriteHolder>().spriteValues.AddRange(
            Enumerable.Range(1, 4).Select(set => new SpriteValues(Resources.Load<Sprite>("MinigameBoosterSet" + set)) { spriteID = set })));
        // The transition's animation raises EnableNextScreen (`call AnimatorEvents.FireEvent EnableNextScreen`).
        EngineHost.RegisterPrefab("MinigameTransition", typeof(AnimatorEvents));
        EngineHost.RegisterPrefabSetup("MinigameTransition", go => Set(go.GetComponent<AnimatorEvents>(), "Events",
            new[] { new AnimatorEvents.EventWrapper { EventName = "EnableNextScreen", Event = new UnityEngine.Events.UnityEvent() } }));
    }

    /// <summary>
    /// The minigame's booster rows and one token button a colour (`call
    /// MinigameRainbowTokenHolder.OnClickColorButton N`, N a SET_COLOR), its open button; the game
    /// page's GPS screen with its full-experience button.
    /// </summary>
    private static void SetUpRadarPage(GameObject go)
    {
        RadarPage page = go.GetComponent<RadarPage>();
        PrefabField(page, "_radarViewPrefab", "RadarView");
        PrefabField(page, "_minigameTransition", "MinigameTransition");
        Minigame minigame = Get<Minigame>(page, "_minigame");
        minigame.gameObject.SetActive(false);
        PrefabField(minigame, "_minigameBoosterItem", "MinigameBoosterItem");
        Get<Button>(minigame, "_enterMinigameButton").onClick.AddListener(minigame.OnClickOpen);
        MinigameRainbowTokenHolder tokens = Get<MinigameRainbowTokenHolder>(minigame, "_rainbowTokenHolder");
        Set(tokens, "_sizes", Enumerable.Range(0, (int)SET_COLOR.SET_COLOR_COUNT).Select(n => 120f * n).ToList());
        List<MinigameRainbowTokenHolder.RainbowButton> buttons = new List<MinigameRainbowTokenHolder.RainbowButton>();
        for (SET_COLOR colour = SET_COLOR.SET_COLOR_RED; colour <= SET_COLOR.SET_COLOR_RAINBOW; colour++)
        {
            GameObject button = Child(tokens.gameObject, colour.ToString(), typeof(RawImage), typeof(Button));
            button.SetActive(false);
            buttons.Add(new MinigameRainbowTokenHolder.RainbowButton { color = colour, button = button.GetComponent<Button>(),
                backgroundProgress = Child(button, "Progress", typeof(Image)).GetComponent<Image>(), ring = Child(button, "Ring", typeof(Image)).GetComponent<Image>(),
                check = Child(button, "Check", typeof(Image)).GetComponent<Image>(), icon = Child(button, "Icon", typeof(Image)).GetComponent<Image>() });
        }
        Set(tokens, "_buttons", buttons);

        GameObject screen = Get<GameObject>(page.GamePage, "_gpsScreen");
        GpsScreen gps = screen.AddComponent<GpsScreen>();
        Set(gps, "_gpsChecker", Get<GpsChecker>(page.GamePage, "_gpsChecker"));
        // The checker, first on the game page, reads the permission state before the screen shows it.
        Get<GpsChecker>(page.GamePage, "_gpsChecker").transform.SetSiblingIndex(0);
        Set(gps, "_text", Child(screen, "Text", typeof(Text)).GetComponent<Text>());
        Set(gps, "_subText", Child(screen, "SubText", typeof(Text)).GetComponent<Text>());
        Set(gps, "_permissionHolder", Child(screen, "Permission"));
        Set(gps, "_sensorErrorHolder", Child(screen, "SensorError"));
        Set(gps, "_transformsToRebuild", new List<RectTransform>());
        Child(screen, "FullExperienceButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(gps.OnFullExperienceButton);
    }

    /// <summary>
    /// The radar's 3D scene: the camera orbits the player's figure; the tiles around the player's at
    /// zoom 16 come from the stand-in server, the map's (roads as lines, primary roads wider,
    /// buildings raised, land use and water flat) and the points of interest (one kind a label of the
    /// server's data, one a radar event); one weather effect a WEATHER_TYPS.
    /// </summary>
    private static void SetUpRadarView(GameObject go)
    {
        RadarView view = go.GetComponent<RadarView>();
        view.RadarCamera.gameObject.AddComponent<Camera>();
        Set(view.RadarCamera, "_target", view.Player.transform);
        MapManager map = Get<MapManager>(view, "_mapManager");
        Set(map, "_url", "http://127.0.0.1:26080/tiles/{0}/{1}/{2}/{3}.mvt?access_token={4}");
        Set(map, "_bufferRadiusInTiles", 1);
        // A corner tile of the 3 x 3 lies up to 1300 m away (at the equator), so none is unloaded as it loads.
        Set(map, "_unloadDistance", 1500f);
        FilterConfigPair primary = new FilterConfigPair { RenderConfig = new RenderConfig { LineWidth = 12f }, Filters = new[] { new MapFilter { Property = "kind", Values = new[] { "primary" } } } };
        Set(map, "_layers", new[] { MapLayer("roads", false, new RenderConfig { LineWidth = 6f }, primary), MapLayer("buildings", true, new RenderConfig { PolygonHeight = 12f }),
            MapLayer("landuse", true, new RenderConfig { YOffset = 0.05f }), MapLayer("water", true, new RenderConfig { YOffset = 0.1f }) });
        PointsOfInterestManager pois = Get<PointsOfInterestManager>(view, "_pointsOfInterestManager");
        Set(pois, "_url", "http://127.0.0.1:26080/coala?zoom={0}&tile_x={1}&tile_y={2}&format=JSON&api_key={3}&content=poi");
        Set(pois, "_bufferRadiusInTiles", 1);
        Set(pois, "_pointsOfInterest", new[] { "fountain", "museum", "park", "monument", "library" }.Select(label => new PoiConfig { Label = label,
            NameKey = "POI_" + label.ToUpper(), DescriptionKey = "POI_" + label.ToUpper() + "_DESCRIPTION", Icon = Resources.Load<Sprite>("Poi_" + label) }).ToArray());
        Get<PoiRenderConfig>(pois, "_renderConfig").Prefab.gameObject.SetActive(false);
        Set(pois, "_renderConfig", new PoiRenderConfig { Prefab = Resources.Load<PointsOfInterestMarker>("PointsOfInterestMarker"), YOffset = 1f });
        Set(pois, "_eventTypes", new[] { RADAR_SPECIAL_EVENT.DOUBLE_ALL, RADAR_SPECIAL_EVENT.DOUBLE_RESOURCES, RADAR_SPECIAL_EVENT.DOUBLE_CREATURES }.Select(e => new RadarEventConfig
        {
            EventType = e, Prefab = Resources.Load<GameObject>("DynamicPointOfInterest"), Sprite = Resources.Load<Sprite>("RadarEvent_" + e),
            NameKey = "SPECIAL_POI_" + (int)e, DescriptionKey = "SPECIAL_POI_DESCRIPTION_" + (int)e,
        }).ToArray());
        GameObject[] weather = new GameObject[(int)WEATHER_TYPS.WEATHER_TYPS_COUNT];
        for (int i = 1; i < weather.Length; i++)
        {
            weather[i] = Child(go, ((WEATHER_TYPS)i).ToString(), typeof(ParticleSystem));
            weather[i].SetActive(false);
        }
        Set(view, "_weatherParticles", weather);
    }

    private static LayerConfig MapLayer(string name, bool polygons, RenderConfig render, params FilterConfigPair[] configs)
    {
        return new LayerConfig { LayerName = name, Lines = !polygons, Polygons = polygons, Default = new FilterConfigPair { RenderConfig = render, Filters = new MapFilter[0] }, Configs = configs };
    }

    /// <summary>
    /// The point-of-interest pop-up: header and description, and the countdown only a timed radar
    /// event shows. Hidden (Visible false), the pop-up's own animator plays the hide clip, whose event
    /// destroys the pop-up.
    /// </summary>
    private static void SetUpPopUpPoi(GameObject go)
    {
        PopUpPOI popup = go.GetComponent<PopUpPOI>();
        Animator animator = go.AddComponent<Animator>();
        Replace(popup, "_animatorController", animator);
        AnimationClip hide = new AnimationClip();
        hide.AddEvent(new AnimationEvent { functionName = "OnHide", time = 0f });
        animator.AddClip(hide, "Visible", false);
        GameObject timed = Child(go, "Timed");
        Get<Text>(popup, "_timeLeftText").transform.SetParent(timed.transform, false);
        Get<Image>(popup, "_timeLeftCircle").transform.SetParent(timed.transform, false);
        Set(popup, "_typeExclusiveElements", new[] { new PopUpPOI.GameObjectType { poiType = PopUpPOI.POIType.Timed, gameObject = timed } });
    }

    /// <summary>
    /// A field that references a prefab points at it; the blank child made for the field is put away.
    /// </summary>
    private static void PrefabField(Component owner, string field, string prefab)
    {
        object blank = Get<object>(owner, field);
        (blank as GameObject ?? (blank as Component)?.gameObject)?.SetActive(false);
        Type type = Field(owner, field).FieldType;
        Set(owner, field, type == typeof(GameObject) ? Resources.Load<GameObject>(prefab) : (object)Resources.Load(prefab, type));
    }

    /// <summary>
    /// The world movement tool's scene: the camera, Utility (logging every RPC) and the tool with its
    /// world connection, pointed at the stand-in server's world port on this machine.
    /// </summary>
    private static void BuildWorldMovementTool()
    {
        Stage("Main Camera", typeof(Camera));
        Stage("Utility", typeof(Utility)).GetComponent<Utility>().rpcDebug = true;
        DEV_TCP_Connection_WS connection = Stage("DEV_FLWorldMovementGUI", typeof(DEV_TCP_Connection_WS), typeof(DEV_FLWorldMovementGUI)).GetComponent<DEV_TCP_Connection_WS>();
        Set(connection, "_host", "127.0.0.1");
        Set(connection, "_port", ConnectionManager.getPort(FL_SERVER.FL_SERVER_WORLD, CONNECTION_MODE.LOCALHOST));
    }

    /// <summary>
    /// The collection and crafting pages. The deck customisation page: a row of three decks (one a
    /// set of the shown colour), the colour buttons of the stand-in server's colours, the slider
    /// they move on, the 4 × 4 grid of recipe tiles (the champion has its own tile), the story and
    /// crafting buttons (crafting opens the crafting page, state 2). The crafting page shows the
    /// same grid; the craft page (CraftingCreatures, also on the CraftingResources prefab) has its
    /// craft buttons in the holder each belongs to, the fusion, info, shop and close buttons, the
    /// backgrounds a quality and the three minions a first monster brings. The sprite holders the
    /// pages load by name (a set's creature sprites from the client database); the board creatures
    /// and champion picture the details popup copies.
    /// </summary>
    private static void SetUpCrafting()
    {
        EngineHost.RegisterPrefab("CraftingRecipe", typeof(CraftingRecipe), typeof(Button), typeof(Animation));
        EngineHost.RegisterPrefabSetup("CraftingRecipe", go =>
        {
            CraftingRecipe recipe = go.GetComponent<CraftingRecipe>();
            recipe.dublicatesBackground.AddComponent<Image>();
            go.GetComponent<Button>().onClick.AddListener(recipe.OnReceiptClicked);
        });
        EngineHost.RegisterPrefab("Deck", typeof(Deck), typeof(Button));
        EngineHost.RegisterPrefab("ChampionStatsView", typeof(ChampionStatsView), typeof(Image));
        EngineHost.RegisterPrefab("FlyingXp", typeof(FlyingXp), typeof(Animator));
        EngineHost.RegisterPrefab("CreatureInfo", typeof(CreatureInfo), typeof(Image));
        // The details popup copies a board creature's first child, its visualization.
        foreach (string board in new[] { "BoardMonster", "BoardMinion" })
        {
            EngineHost.RegisterPrefabSetup(board, go => go.transform.Find("Visualization").SetSiblingIndex(0));
        }
        EngineHost.RegisterPrefabSetup("DeckCustomizationPage", go =>
        {
            DeckCustomizationPage page = go.GetComponent<DeckCustomizationPage>();
            GameObject row = Child(go, "Decks", typeof(HorizontalLayoutGroup), typeof(DeckHolder));
            for (int i = 1; i <= 3; i++)
            {
                Deck deck = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Deck"), row.transform).GetComponent<Deck>();
                deck.name = "Deck" + i;
                Set(deck, "_id", i);
                deck.GetComponent<Button>().onClick.AddListener(() => page.SelectedDeck(deck));
                row.GetComponent<DeckHolder>().decks.Add(deck);
            }
            Set(page, "_rowHolder", new List<HorizontalLayoutGroup> { row.GetComponent<HorizontalLayoutGroup>() });
            Child(go, "Slider", typeof(Slider), typeof(SliderManager)).GetComponent<SliderManager>().animCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            List<SliderElement> colors = new List<SliderElement>();
            foreach (SET_COLOR color in new[] { SET_COLOR.SET_COLOR_RED, SET_COLOR.SET_COLOR_GREEN, SET_COLOR.SET_COLOR_BLUE })
            {
                SliderElement element = Child(go, "Color" + color.ToString().Substring(10), typeof(RawImage), typeof(Button), typeof(SliderElement)).GetComponent<SliderElement>();
                Set(element, "_id", (int)color);
                Set(element, "_background", element.GetComponent<RawImage>());
                element.GetComponent<Button>().onClick.AddListener(element.OnClickColorButton);
                colors.Add(element);
            }
            Set(page, "_colorButtons", colors);
            Button(go, "SwipeLeft", () => page.OnSwipeChangeViaButton(-1));
            Button(go, "SwipeRight", () => page.OnSwipeChangeViaButton(1));
            page.rowHolders = RecipeGrid(go);
            Image story = Get<Image>(page, "_storyButton");
            story.gameObject.AddComponent<Button>().onClick.AddListener(page.LoadStoryPage);
            Button(go, "CraftingButton", () =>
            {
                page.OnCraftingButton();
                ((CraftingMenuManager)SingletonMonobehaviour<BaseManager<CRAFTINGMENUSTATE>>.Instance).ChangeLocalStateTo((int)CRAFTINGMENUSTATE.CRAFTRESOURCEPAGE);
            });
        });
        EngineHost.RegisterPrefab("CraftCreaturePage", typeof(CraftResourcePage));
        foreach (string name in new[] { "CraftResourcePage", "CraftCreaturePage" })
        {
            EngineHost.RegisterPrefabSetup(name, go =>
            {
                CraftResourcePage page = go.GetComponent<CraftResourcePage>();
                page.rowHolders = RecipeGrid(go);
                Button(go, "BackButton", page.BackToPreviousPage);
            });
        }
        foreach (string name in new[] { "CraftingCreatures", "CraftingResources" })
        {
            EngineHost.RegisterPrefab(name, typeof(CraftingCreatures), typeof(Animation));
            EngineHost.RegisterPrefabSetup(name, SetUpCraftingCreatures);
        }
        EngineHost.RegisterPrefabSetup("StoryPage", go => Get<RectTransform>(go.GetComponent<StoryPage>(), "_closeButtonTransform").gameObject.AddComponent<Button>().onClick.AddListener(go.GetComponent<StoryPage>().LoadPreviousPage));
        List<string> holders = new List<string> { "CraftingSliderIcons", "CraftingSliderIconsWhite", "CreatureChampionSprites", "DeckCustomizationHeaders" };
        for (int color = 1; color < (int)SET_COLOR.SET_COLOR_COUNT; color++)
        {
            for (int set = 1; set <= 4; set++)
            {
                holders.AddRange(new[] { "CreatureSpritesC" + color + "S" + set, "CreatureDetailSpritesC" + color + "S" + set });
            }
        }
        foreach (string holder in holders)
        {
            EngineHost.RegisterPrefab(holder, typeof(SpriteHolder));
        }
        // A set's sprite holders carry a sprite for each creature of that set in the client database.
        foreach (string holder in holders.Where(h => h.Contains("SpritesC")))
        {
            EngineHost.RegisterPrefabSetup(holder, go => go.GetComponent<SpriteHolder>().spriteValues.AddRange(RPC_LS_ClientDatabaseInit.instance.laborData.craftingSetsCreatures
                .SelectMany(c => c.craftingSets).SelectMany(s => s.receipts).Select(r => r.mResult.mIdResult)
                .Where(id => holder.EndsWith("C" + RPC_LS_ClientDatabaseInit.instance.GetColorAndTierLevelForCreature(id).Key + "S" + RPC_LS_ClientDatabaseInit.instance.GetColorAndTierLevelForCreature(id).Value))
                .Select(id => new SpriteValues(Resources.Load<Sprite>("Creature" + id)) { spriteID = id })));
        }
        EngineHost.RegisterPrefab("BoardChampion", typeof(RawImage));
        EngineHost.RegisterScene(50, "UnitTest_FusionMaster", () =>
        {
            BuildStart();
            GameObject.Find("RPCGenerator").AddComponent<UnitTest_FusionMaster>();
        });
    }

    /// <summary>
    /// The craft page's buttons, each in the holder that shows it, wired as the inspector wires them.
    /// </summary>
    private static void SetUpCraftingCreatures(GameObject go)
    {
        CraftingCreatures page = go.GetComponent<CraftingCreatures>();
        page.fuseButton.transform.SetParent(Get<GameObject>(page, "_defaultButtonHolder").transform, false);
        page.fuseButton.onClick.AddListener(() => page.OnFuseButtonPushed(1));
        Button single = Get<Button>(page, "_craftingButton2"), max = Get<Button>(page, "_fuseMaxButton"), discover = Get<Button>(page, "_discoverButton");
        single.transform.SetParent(Get<GameObject>(page, "_defaultButtonHolderMax").transform, false);
        single.onClick.AddListener(() => page.OnFuseButtonPushed(1));
        max.transform.SetParent(Get<GameObject>(page, "_defaultButtonHolderMax").transform, false);
        max.onClick.AddListener(page.OnFuseMaxButtonClicked);
        discover.transform.SetParent(Get<GameObject>(page, "_discoverButtonHolder").transform, false);
        discover.onClick.AddListener(() => page.OnFuseButtonPushed(1));
        foreach (string fusion in new[] { "_fusionButton", "_fusionButton2", "_fusionButton3" })
        {
            Get<Button>(page, fusion).onClick.AddListener(page.OnClickFusion);
        }
        Button(go, "InfoButton", page.OnInfoButtonClicked);
        Button(Get<GameObject>(page, "_shopButtonHolder"), "ShopButton", page.GoToShop);
        Get<RectTransform>(page, "_closeButtonTransform").gameObject.AddComponent<Button>().onClick.AddListener(page.LoadPreviousPage);
        for (int quality = 0; quality < (int)RESSOURCE_RARITY.RESSOURCE_RARITY_COUNT; quality++)
        {
            page.craftingBackgrounds.Add(new Texture2D());
        }
        MinionImages(Get<MinionsForFirstMonsterHandler>(page, "_minionsForFirstMonster"));
    }

    /// <summary>
    /// A first monster's three minions, each on its own picture.
    /// </summary>
    private static void MinionImages(MinionsForFirstMonsterHandler minions)
    {
        for (int i = 0; i < 3; i++)
        {
            Get<List<Image>>(minions, "_minionList").Add(Child(Get<GameObject>(minions, "_minionHolder"), "Minion" + i, typeof(Image)).GetComponent<Image>());
        }
    }

    /// <summary>
    /// The recipe grid: four rows of four tiles, Recipe0 to Recipe15 by ranking.
    /// </summary>
    private static List<HorizontalOrVerticalLayoutGroup> RecipeGrid(GameObject page)
    {
        List<HorizontalOrVerticalLayoutGroup> rows = new List<HorizontalOrVerticalLayoutGroup>();
        for (int r = 0; r < 4; r++)
        {
            GameObject row = Child(page, "Row" + r, typeof(HorizontalLayoutGroup), typeof(CraftingRecipeHolder));
            for (int c = 0; c < 4; c++)
            {
                GameObject tile = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("CraftingRecipe"), row.transform);
                tile.name = "Recipe" + (r * 4 + c);
                row.GetComponent<CraftingRecipeHolder>().receipts.Add(tile.GetComponent<CraftingRecipe>());
            }
            rows.Add(row.GetComponent<HorizontalLayoutGroup>());
        }
        return rows;
    }

    private static void Button(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        Child(parent, name, typeof(Button)).GetComponent<Button>().onClick.AddListener(onClick);
    }

    private static GameObject Stage(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    private static GameObject Kept(string name, params Type[] components)
    {
        GameObject go = Stage(name, components);
        UnityEngine.Object.DontDestroyOnLoad(go);
        return go;
    }

    private static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }

    /// <summary>
    /// Sets a serialized field, as the engine does from scene data.
    /// </summary>
    public static void Set(object target, string field, object value)
    {
        Field(target, field).SetValue(target, value);
    }

    private static T Get<T>(object target, string field)
    {
        return (T)Field(target, field).GetValue(target);
    }

    private static FieldInfo Field(object target, string field)
    {
        Type type = target.GetType();
        while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null)
        {
            type = type.BaseType;
        }
        return type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
    }
}
