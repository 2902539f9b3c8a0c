/*
 * Ties the crafting menu's own states to the main menu's states. Entering the main CRAFTING state
 * opens the landing page, and entering the craft-resource page sets the main menu state to NONE.
 * Init subscribes both handlers and CleanUp removes them.
 */
using UnityEngine;

public class CraftingMenuManager : BaseManager<CRAFTINGMENUSTATE>
{
    protected override void Init()
    {
        BaseManager<MAINMENUSTATE>.GetStateEvent(MAINMENUSTATE.CRAFTING).EventStateChange += OnInitCraftingMenu;
        GetStateEvent(CRAFTINGMENUSTATE.CRAFTRESOURCEPAGE).EventStateChange += OnInitCraftResources;

        // Runs after both subscriptions so that OnInitCraftingMenu is already registered when the
        // CRAFTING state event is activated.
        BaseManager<MAINMENUSTATE>.ActivateLatestEventIfActive(MAINMENUSTATE.CRAFTING);
	}

    private void OnInitCraftResources()
    {
        BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.NONE);
    }

    /// <summary>
    /// Takes an int so it can be wired to UI events; the value is cast to CRAFTINGMENUSTATE without
    /// a range check.
    /// </summary>
    public void ChangeLocalStateTo(int state)
    {
        ChangeStateTo((CRAFTINGMENUSTATE)state);
    }

    private void OnInitCraftingMenu()
    {
        ChangeStateTo(CRAFTINGMENUSTATE.LANDINGPAGE);
    }

    protected override void CleanUp()
    {
        BaseManager<MAINMENUSTATE>.GetStateEvent(MAINMENUSTATE.CRAFTING).EventStateChange -= OnInitCraftingMenu;
        GetStateEvent(CRAFTINGMENUSTATE.CRAFTRESOURCEPAGE).EventStateChange -= OnInitCraftResources;
    }
}
