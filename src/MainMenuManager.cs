using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Runs the main menu states and hosts the page loads. Reaching the MAINMENU game state opens the
/// GAME page, as the sub-menu managers open their landing pages when their parent state is
/// entered, so it must exist before that (in the landing scene or kept from the first).
/// </summary>
public class MainMenuManager : BaseManager<MAINMENUSTATE>
{
    protected override void Init()
    {
        GamestateManager.GetGamestateEvent(GAMESTATE.MAINMENU).EventGamestateChange += OnInitMainMenu;
    }

    private void OnInitMainMenu()
    {
        ChangeStateTo(MAINMENUSTATE.GAME);
    }

    /// <summary>
    /// Switches off the glow of the bottom bar button, if its saved flag says it glows (as
    /// RadarPage does for GAME).
    /// </summary>
    public static void EndGlowing(MAINMENUBUTTONGLOW glow)
    {
        MAINMENUSTATE target = MAINMENUSTATE.NONE;
        switch (glow)
        {
            case MAINMENUBUTTONGLOW.BAZAR:
                target = MAINMENUSTATE.SHOP;
                break;
            case MAINMENUBUTTONGLOW.RADAR:
                target = MAINMENUSTATE.GAME;
                break;
            case MAINMENUBUTTONGLOW.LAB:
                target = MAINMENUSTATE.CRAFTING;
                break;
            case MAINMENUBUTTONGLOW.FIGHT:
                target = MAINMENUSTATE.DUEL;
                break;
        }

        if (ObscuredPrefs.GetInt(target.ToString()) == 1)
        {
            MainMenuHolder.Instance.ActivateGlowOnButtonByTargetState(target, false);
        }
    }

    protected override void CleanUp()
    {
        GamestateManager.GetGamestateEvent(GAMESTATE.MAINMENU).EventGamestateChange -= OnInitMainMenu;
    }
}
