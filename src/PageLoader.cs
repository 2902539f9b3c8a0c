/*
 * Swaps the single active UI page under the scene's "Canvas" when a menu state changes or when
 * LoadPage is called. Each handler marks a transition, usually turns off the Canvas raycaster,
 * records the target GAME_PAGES value and starts a coroutine that names an asset bundle and
 * prefab. LoadMainMenuPage starts the prefab download, waits for the current page to deactivate
 * and the download to finish, then destroys that page and may unload its bundle. It then
 * instantiates the new page and makes it activeMenu. All coroutines run on the MAINMENUSTATE
 * manager singleton, because a static class has no MonoBehaviour of its own.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class PageLoader
{

    /// <summary>
    /// The page currently on screen; null until the first InstantiateMenu call. DisableActivePage
    /// reads it to take down the outgoing page, and InstantiateMenu replaces it.
    /// </summary>
    public static IPage activeMenu;

    /// <summary>
    /// Written by every handler except the combat tutorial ones, and by LoadPage. InstantiateMenu
    /// reads it to start the version check, so it must be set before the load coroutine reaches
    /// that point.
    /// </summary>
    private static GAME_PAGES _upcomingGamePage;

    /// <summary>
    /// Set only in DisableActivePage from the outgoing page, so it stays null until one page has
    /// replaced another.
    /// </summary>
    private static string _previousPageAssetBundle;
    public static string previousPageAssetBundle
    {
        get { return _previousPageAssetBundle; }
    }

    private static string _previousPageName;
    public static string previousPageName
    {
        get { return _previousPageName; }
    }

    /// <summary>
    /// Runtime type name of the outgoing page, passed as the first argument of
    /// MainMenuPageInitializeEvent; null on the first page load.
    /// </summary>
    private static string _previousPageTypeName;

    /// <summary>
    /// Starts with an empty handler, so InstantiateMenu can call Invoke without a null check even
    /// when nothing else has subscribed.
    /// </summary>
    public static event PageChangeDelegate MainMenuPageInitializeEvent = (previousPage, currentPage) => { };

    /// <summary>
    /// True from the moment a load is requested until one frame after the new page is instantiated.
    /// LoadPageCoroutine also clears it when there is no previous page to return to.
    /// </summary>
    public static bool ActiveTransition { get; private set; } = false;

    /// <summary>
    /// A static constructor runs on the first access to any PageLoader member, so none of these
    /// state handlers exist until other code has touched PageLoader. Each subscription is made once
    /// per domain load.
    /// </summary>
    static PageLoader()
    {
        BaseManager<MAINMENUSTATE>.GetStateEvent(MAINMENUSTATE.GAME).EventStateChange += OnMainMenuGameInit;
        BaseManager<MAINMENUSTATE>.GetStateEvent(MAINMENUSTATE.SHOP).EventStateChange += OnMainMenuShopInit;
        BaseManager<MAINMENUSTATE>.GetStateEvent(MAINMENUSTATE.CRAFTING).EventStateChange += OnMainMenuCraftingInit;
        BaseManager<MAINMENUSTATE>.GetStateEvent(MAINMENUSTATE.SUPPORT).EventStateChange += OnMainMenuSupportInit;
        BaseManager<MAINMENUSTATE>.GetStateEvent(MAINMENUSTATE.QUEST).EventStateChange += OnMainMenuQuestsInit;
        BaseManager<MAINMENUSTATE>.GetStateEvent(MAINMENUSTATE.PLAYER_DEX).EventStateChange += OnMainMenuPlayerDexInit;
        BaseManager<MAINMENUSTATE>.GetStateEvent(MAINMENUSTATE.STORY).EventStateChange += OnMainMenuStoryInit;
        BaseManager<MAINMENUSTATE>.GetStateEvent(MAINMENUSTATE.REWARDS).EventStateChange += OnMainMenuRewardsMenuInit;

        BaseManager<GAMEMENUSTATE>.GetStateEvent(GAMEMENUSTATE.RADAR).EventStateChange += OnGameMenuRadarInit;
        BaseManager<GAMEMENUSTATE>.GetStateEvent(GAMEMENUSTATE.PORTAL).EventStateChange += OnGameMenuPortalInit;
        BaseManager<GAMEMENUSTATE>.GetStateEvent(GAMEMENUSTATE.DUEL).EventStateChange += OnGameMenuDuellInit;
        BaseManager<GAMEMENUSTATE>.GetStateEvent(GAMEMENUSTATE.COMBAT_TUTORIAL).EventStateChange += OnGameMenuCombatTutorialInit;

        BaseManager<CRAFTINGMENUSTATE>.GetStateEvent(CRAFTINGMENUSTATE.CRAFTRESOURCEPAGE).EventStateChange += OnCraftingMenuResourceInit;
        BaseManager<CRAFTINGMENUSTATE>.GetStateEvent(CRAFTINGMENUSTATE.CRAFTRESOURCES).EventStateChange += OnCraftingMenuCraftResInit;
        BaseManager<CRAFTINGMENUSTATE>.GetStateEvent(CRAFTINGMENUSTATE.CRAFTCREATURES).EventStateChange += OnCraftingMenuCraftCreInit;
        BaseManager<CRAFTINGMENUSTATE>.GetStateEvent(CRAFTINGMENUSTATE.CRAFTCREATUREPAGE).EventStateChange += OnCraftingMenuCreatureInit;

        BaseManager<DUEL_MENU_STATE>.GetStateEvent(DUEL_MENU_STATE.MATCH_MAKING).EventStateChange += OnDuelMatchMakingInit;
        BaseManager<DUEL_MENU_STATE>.GetStateEvent(DUEL_MENU_STATE.DUEL).EventStateChange += OnDuelInit;
        BaseManager<DUEL_MENU_STATE>.GetStateEvent(DUEL_MENU_STATE.END_OF_MATCH).EventStateChange += OnEndOfMatchInit;
    }

    /// <summary>
    /// Every state handler below follows the same order. It raises ActiveTransition and turns off
    /// the Canvas GraphicRaycaster so UI clicks are ignored during the swap. Most also record the
    /// target page, then start a loader coroutine. This handler leaves _upcomingGamePage at
    /// whatever value the last transition wrote.
    /// </summary>
    private static void OnGameMenuCombatTutorialInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadCombatTutorial("CombatTutorial"));
    }

    private static void OnGameMenuDuellInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.DECK_SELECTION;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadDeckSelectionPage("DeckSelectionPage"));
    }

    /// <summary>
    /// Public entry for the tutorial's end screen. Unlike the state handlers, it neither turns off
    /// the raycaster nor sets _upcomingGamePage. It loads the "CTEndOfMatchPage" prefab from the
    /// same bundle as the combat tutorial.
    /// </summary>
    public static void OnTutorialEndOfMatchInit()
    {
        ActiveTransition = true;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadCombatTutorial("CTEndOfMatchPage"));
    }

    private static void OnDuelMatchMakingInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.MATCH_MAKING;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadMatchMakingPage("MatchMakingPage"));
    }

    private static void OnDuelInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.DUEL;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadDuellMenuPage("DuellPage"));
    }

    private static void OnEndOfMatchInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.END_OF_MATCH;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadEndOfMatchPage("EndOfMatchPage"));
    }

    private static void OnCraftingMenuCreatureInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.CRAFTING_CREATURES;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadCraftingMenuPage("CraftCreaturePage"));
    }

    private static void OnCraftingMenuCraftResInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.CRAFTING_CRAFT;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadCraftingMenuPage("CraftingResources"));
    }

    /// <summary>
    /// Shares CRAFTING_CRAFT with OnCraftingMenuCraftResInit. ConvertPageNameToEnum also maps both
    /// "CraftingResources" and "CraftingCreatures" to that value.
    /// </summary>
    private static void OnCraftingMenuCraftCreInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.CRAFTING_CRAFT;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadCraftingMenuPage("CraftingCreatures"));
    }

    private static void OnCraftingMenuResourceInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.CRAFTING_RESOURCES;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadCraftingMenuPage("CraftResourcePage"));
    }

    private static void OnMainMenuShopInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.SHOP_LANDING;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadMainMenuPage("mainmenushop.core", "ShopPage"));
    }

    private static void OnGameMenuRadarInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.RADAR;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadGameMenuPage("RadarPage"));
    }

    private static void OnGameMenuPortalInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.PORTAL;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadGameMenuPage("PortalPage"));
    }

    private static void OnMainMenuCraftingInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.CRAFTING_LANDING;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadMainMenuPage("deckcustomization.core", "DeckCustomizationPage"));
    }

    /// <summary>
    /// Records LANDINGPAGE for the version check while instantiating the RadarPage prefab from the
    /// game menu bundle.
    /// </summary>
    private static void OnMainMenuGameInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.LANDINGPAGE;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadGameMenuPage("RadarPage"));
    }

    private static void OnMainMenuSupportInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.SUPPORT;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadMainMenuPage("mainmenusupport.core", "SupportPage"));
    }

    private static void OnMainMenuQuestsInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.QUESTS;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadMainMenuPage("mainmenuquests.core", "QuestPage"));
    }

    private static void OnMainMenuPlayerDexInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.PLAYER_DEX;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadMainMenuPage("mainmenuplayerdex.core", "PlayerDexPage"));
    }

    private static void OnMainMenuStoryInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.STORY;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadMainMenuPage("storypage.core", "StoryPage"));
    }

    private static void OnMainMenuRewardsMenuInit()
    {
        ActiveTransition = true;
        GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = false;
        _upcomingGamePage = GAME_PAGES.REWARDS;
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadMainMenuPage("rewardsmenu.core", "RewardsPage"));
    }

    /// <summary>
    /// The wrappers below differ only in the bundle name they pair with the given prefab name.
    /// Pages that share a bundle, such as RadarPage and PortalPage in "gamemenu.core", do not cause
    /// a bundle unload when switching between them.
    /// </summary>
    private static IEnumerator LoadDeckSelectionPage(string menuName)
    {
        return LoadMainMenuPage("deckselection.core", menuName);
    }

    private static IEnumerator LoadMatchMakingPage(string menuName)
    {
        return LoadMainMenuPage("matchmaking.core", menuName);
    }

    private static IEnumerator LoadDuellMenuPage(string menuName)
    {
        return LoadMainMenuPage("duellmenu.core", menuName);
    }

    private static IEnumerator LoadCombatTutorial(string menuName)
    {
        return LoadMainMenuPage("combattutorial.tutorial", menuName);
    }

    private static IEnumerator LoadEndOfMatchPage(string menuName)
    {
        return LoadMainMenuPage("endofmatch.core", menuName);
    }

    private static IEnumerator LoadCraftingMenuPage(string menuName)
    {
        return LoadMainMenuPage("craftingmenu.core", menuName);
    }

    private static IEnumerator LoadGameMenuPage(string menuName)
    {
        return LoadMainMenuPage("gamemenu.core", menuName);
    }

    private static IEnumerator LoadRedirectPage(string menuName)
    {
        return LoadMainMenuPage("redirectpage.core", menuName);
    }

    /// <summary>
    /// The download and the outgoing page's deactivation run at the same time, and
    /// DisableActivePage waits for both. tmp is filled by the callback inside the download
    /// coroutine and read only after DisableActivePage has waited on loadOp. The instantiation
    /// coroutine is started but not awaited, so this coroutine finishes before the new page is
    /// built.
    /// </summary>
    private static IEnumerator LoadMainMenuPage(string bundleName, string menuName, bool async = true)
    {
        GameObject tmp = null;
        Coroutine loadOp = SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(bundleName, menuName, (result) => { tmp = result; }, async));
        // The new page's bundle is passed so DisableActivePage can keep the old bundle loaded when
        // both pages come from it.
        yield return SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(DisableActivePage(bundleName, loadOp));
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(InstantiateMenu(tmp, bundleName, menuName));
    }

    /// <summary>
    /// Maps a prefab name to its GAME_PAGES value for LoadPage, which only receives strings. For
    /// example, "CraftResourcePage" gives CRAFTING_RESOURCES, while "CraftingResources" gives
    /// CRAFTING_CRAFT. Names not listed, including "CTEndOfMatchPage", log an error and return
    /// INVALIDE, which the version check then receives.
    /// </summary>
    private static GAME_PAGES ConvertPageNameToEnum(string pageName)
    {
        GAME_PAGES gamePage = GAME_PAGES.INVALIDE;
        switch (pageName)
        {
            case "GameLandingPage":
                gamePage = GAME_PAGES.LANDINGPAGE;
                break;
            case "RadarPage":
                gamePage = GAME_PAGES.RADAR;
                break;
            case "PortalPage":
                gamePage = GAME_PAGES.PORTAL;
                break;
            case "DeckSelectionPage":
                gamePage = GAME_PAGES.DECK_SELECTION;
                break;
            case "MatchMakingPage":
                gamePage = GAME_PAGES.MATCH_MAKING;
                break;
            case "DuellPage":
                gamePage = GAME_PAGES.DUEL;
                break;
            case "EndOfMatchPage":
                gamePage = GAME_PAGES.END_OF_MATCH;
                break;
            case "PlayerDexPage":
                gamePage = GAME_PAGES.PLAYER_DEX;
                break;
            case "CraftingLandingPage":
                gamePage = GAME_PAGES.CRAFTING_LANDING;
                break;
            case "CraftCreaturePage":
                gamePage = GAME_PAGES.CRAFTING_CREATURES;
                break;
            case "CraftResourcePage":
                gamePage = GAME_PAGES.CRAFTING_RESOURCES;
                break;
            case "CraftingResources":
            case "CraftingCreatures":
                gamePage = GAME_PAGES.CRAFTING_CRAFT;
                break;
            case "ShopPage":
                gamePage = GAME_PAGES.SHOP_LANDING;
                break;
            case "ShopBoosterDetailsPage":
                gamePage = GAME_PAGES.SHOP_BOOSTER;
                break;
            case "RewardsPage":
                gamePage = GAME_PAGES.REWARDS;
                break;
            case "DeckCustomizationPage":
                gamePage = GAME_PAGES.DECK_CUSTOMIZATION;
                break;
            case "QuestPage":
                gamePage = GAME_PAGES.QUESTS;
                break;
            case "StoryPage":
                gamePage = GAME_PAGES.STORY;
                break;
            default:
                Debug.LogError(pageName + " is not handled yet to convert to GAME_PAGES");
                break;
        }
        return gamePage;
    }

    /// <summary>
    /// Public way to load a page by bundle and prefab name, such as returning to
    /// previousPageAssetBundle and previousPageName. It sets the transition flag but leaves the
    /// raycaster as it is.
    /// </summary>
    public static void LoadPage(string assetBundleName, string pageName)
    {
        ActiveTransition = true;
        _upcomingGamePage = ConvertPageNameToEnum(pageName);
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(LoadPageCoroutine(assetBundleName, pageName));
    }

    private static IEnumerator LoadPageCoroutine(string assetBundleName, string pageName)
    {
        // Both previous-page fields are written only together in DisableActivePage, so this branch
        // runs only after at least one page has replaced another. Before that, the call only
        // resets ActiveTransition and loads nothing, whatever names were passed.
        if (_previousPageName != null && _previousPageAssetBundle != null)
        {
            GameObject tmp = null;
            Coroutine loadOp = SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(AssetBundleDownloader.GetObject<GameObject>(assetBundleName, pageName, (result) => { tmp = result; }, true));
            // The new page's bundle is passed as the comparison bundle, as in LoadMainMenuPage.
            yield return SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(DisableActivePage(assetBundleName, loadOp));
            SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(InstantiateMenu(tmp, assetBundleName, pageName));
        }
        else
        {
            ActiveTransition = false;
        }
    }

    /// <summary>
    /// Must run before InstantiateMenu, because it reads activeMenu before InstantiateMenu
    /// overwrites it. It also stores the outgoing page's bundle, name and type for later use.
    /// </summary>
    private static IEnumerator DisableActivePage(string pageAssetBundle, Coroutine loadOp)
    {
        if (activeMenu != null)
        {
            // These fields are captured before the page is destroyed, because the page's own
            // properties are gone once its GameObject is destroyed.
            _previousPageAssetBundle = activeMenu.pageAssetBundle;
            _previousPageName = activeMenu.pageName;
            AudioManager.PlayAudio(SFXFILES.SWITCHSCREEN, false);
            _previousPageTypeName = activeMenu.GetType().ToString();

            // The page's own coroutine runner drives the deactivation, and this coroutine waits
            // for it to end.
            yield return activeMenu.StartPageCoroutine(activeMenu.DeactivatePage());
            // Waiting for the download here keeps the old page alive until the new prefab is
            // available, so the Canvas is not left without a page while the download is still
            // running.
            yield return loadOp;
            GameObject.Destroy(activeMenu.getAttachedObject());
            // The old bundle is unloaded only when all three hold. The new page must come from a
            // different bundle, the new bundle name must not be empty, and the outgoing page must
            // ask for unloading. For example, leaving RadarPage ("gamemenu.core") for ShopPage
            // ("mainmenushop.core") unloads "gamemenu.core" only if the radar page's flag is set.
            if (_previousPageAssetBundle != pageAssetBundle && pageAssetBundle != string.Empty && activeMenu.unloadAssetBundleWhenLeaving)
            {
                AssetBundleDownloader.Unload(_previousPageAssetBundle, true);
            }
        }
        else
        {
            // With no page to take down, this is the only place in this code that turns the
            // raycaster back on. It happens before the download finishes.
            GameObject.Find("Canvas").GetComponent<GraphicRaycaster>().enabled = true;
            yield return loadOp;
        }
    }

    /// <summary>
    /// Builds the new page from the downloaded prefab and makes it activeMenu. It stamps the page's
    /// bundle and prefab name onto it so the next DisableActivePage can decide whether to unload
    /// that bundle.
    /// </summary>
    private static IEnumerator InstantiateMenu(GameObject menu, string targetPageAssetBundle, string targetPageName)
    {
        // Runs before instantiation and uses the page recorded by the handler or LoadPage, not
        // targetPageName.
        SingletonMonobehaviour<VersionChecker>.Instance.StartVersionCheck(_upcomingGamePage);
        activeMenu = GameObject.Instantiate(menu).GetComponent<IPage>();
        activeMenu.getAttachedObject().transform.SetParent(GameObject.Find("Canvas").transform);
        // Index 0 makes the page the first child of the Canvas, so UI siblings after it draw on
        // top of it.
        activeMenu.getAttachedObject().transform.SetSiblingIndex(0);
        activeMenu.getAttachedObject().transform.localScale = Vector3.one;
        activeMenu.getAttachedObject().transform.localPosition = new Vector3(-3000.0f, 0f, 0f);
        // Zero offsets on both corners make the page's rect edges match its anchors.
        activeMenu.getAttachedObject().GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
        activeMenu.getAttachedObject().GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
        // InstantiateMenu is the only place in this code that sets these two values;
        // DisableActivePage reads them when the page is later replaced.
        activeMenu.pageAssetBundle = targetPageAssetBundle;
        activeMenu.pageName = targetPageName;
        // Activation is started but not awaited, so the event below and the flag reset can happen
        // while the page's activation is still running.
        SingletonMonobehaviour<BaseManager<MAINMENUSTATE>>.Instance.StartCoroutine(activeMenu.ActivatePage());
        // The first argument is null on the very first page, because no outgoing page has been
        // recorded yet.
        MainMenuPageInitializeEvent.Invoke(_previousPageTypeName, activeMenu.GetType().ToString());
        // Waiting one frame keeps ActiveTransition true until the new page has been through a
        // render pass.
        yield return new WaitForEndOfFrame();
        ActiveTransition = false;
    }
}
