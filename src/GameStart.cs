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

        Kept("Utility", typeof(Utility));
        Child(generator, "GameInitializer", typeof(GameInitializer));

        InternetManager internet = Child(generator, "InternetManager", typeof(InternetManager)).GetComponent<InternetManager>();
        Set(internet, "_timeoutInMS", 10000);
        Set(internet, "_maxReconnectTries", 3);

        Kept("AudioManager", typeof(AudioManager));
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
        Child(generator, "BlurManager", typeof(BlurManager));

        BuildMainMenuBar();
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

    private static void BuildTutorial()
    {
        Stage("Main Camera", typeof(Camera));
        Stage("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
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
