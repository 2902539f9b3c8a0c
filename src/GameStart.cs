using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: registers the scenes and the prefab table, then runs the player loop. The scenes are
/// built here as the engine's scene data would hold them: plain GameObjects with their components
/// and the inspector values the game needs. The one optional argument names the scene to begin with.
/// </summary>
public static class GameStart
{
    public static int Main(string[] args)
    {
        Utility.connectToServer = CONNECTION_MODE.LOCALHOST;

        EngineHost.RegisterScene(0, "start", BuildStart);
        EngineHost.RegisterScene(1, "tutorial", BuildTutorial);
        EngineHost.RegisterScene(2, "landingpage", BuildLandingPage);

        // Prefabs that the game loads by a name other than their component's, with the components
        // it takes from the instance.
        EngineHost.RegisterPrefab("Blur", typeof(RawImage));
        EngineHost.RegisterPrefab("NoInternetOverlay", typeof(RawImage), typeof(NoInternetOverlay), typeof(Text));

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
    /// The tutorial: TutorialManager under the Canvas with its step prefabs, Tutorial_Step_01 to 24
    /// in their TUTORIAL_STATE order, starting at the first.
    /// </summary>
    private static void BuildTutorial()
    {
        Stage("Main Camera", typeof(Camera));
        GameObject canvas = Stage("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
        TutorialManager tutorial = Child(canvas, "TutorialManager", typeof(TutorialManager)).GetComponent<TutorialManager>();
        List<GameObject> steps = new List<GameObject>();
        for (int i = 1; i < (int)TUTORIAL_STATE.COUNT; i++)
        {
            steps.Add(Resources.Load<GameObject>("Tutorial_Step_" + i.ToString("00")));
        }
        Set(tutorial, "_tutorialPopUps", steps);
        Set(tutorial, "_initState", TUTORIAL_STATE.TUTORIAL_STATE_01);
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
        Child(managers, "DuelMenuManager", typeof(DuelMenuManager));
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
        GameObject go = Stage(name, components);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>
    /// Sets a serialized field, as the engine does from scene data.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
