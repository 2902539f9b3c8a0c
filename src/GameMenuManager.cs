/*
 * Drives the game menu's sub-states. Entering GAME in the main menu opens the LANDINGPAGE
 * sub-state, and entering RADAR or DUEL sets the main menu to NONE. ChangeLocalStateTo switches
 * sub-state from an int and allows RADAR only when location services are usable.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMenuManager : BaseManager<GAMEMENUSTATE>
{
    public RawImage portalMaterial;

    protected override void Init()
    {
        BaseManager<MAINMENUSTATE>.GetStateEvent(MAINMENUSTATE.GAME).EventStateChange += OnInitGameMenu;
        GetStateEvent(GAMEMENUSTATE.RADAR).EventStateChange += OnInitRadar;
        GetStateEvent(GAMEMENUSTATE.DUEL).EventStateChange += OnInitDuel;

        // Runs after the subscriptions, so anything it raises for GAME already reaches
        // OnInitGameMenu.
        BaseManager<MAINMENUSTATE>.ActivateLatestEventIfActive(MAINMENUSTATE.GAME);
    }

    private void OnInitRadar()
    {
        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.NONE);
    }

    private void OnInitDuel()
    {
        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.NONE);
    }

    /// <summary>
    /// The int is cast to GAMEMENUSTATE without a range check. RADAR is entered only when the user
    /// has enabled location and its status is not Failed; otherwise a notification is shown and the
    /// state stays as it is.
    /// </summary>
    public void ChangeLocalStateTo(int state)
    {
        if ((GAMEMENUSTATE)state == GAMEMENUSTATE.RADAR)
        {
            if (Input.location.isEnabledByUser && Input.location.status != LocationServiceStatus.Failed )
            {
                ChangeStateTo((GAMEMENUSTATE)state);
            }
            else
            {
                InfoManager.ShowNotification(
                    Localization.Get("GPS_NOT_REACHABLE_BODY"),
                    Localization.Get("GPS_NOT_REACHABLE_HEADER"),
                    "NotificationPopUp",
                    null
                );
            }
        }
        else
        {
            ChangeStateTo((GAMEMENUSTATE)state);
        }
    }

    /// <summary>
    /// Method als callback to Init the Game-Menu
    /// </summary>
    private void OnInitGameMenu()
    {
        ChangeStateTo(GAMEMENUSTATE.LANDINGPAGE);
    }

    //cleanup all the stuff!
    protected override void CleanUp()
    {
        BaseManager<MAINMENUSTATE>.GetStateEvent(MAINMENUSTATE.GAME).EventStateChange -= OnInitGameMenu;
        GetStateEvent(GAMEMENUSTATE.RADAR).EventStateChange -= OnInitRadar;
        GetStateEvent(GAMEMENUSTATE.DUEL).EventStateChange -= OnInitDuel;
    }
}
