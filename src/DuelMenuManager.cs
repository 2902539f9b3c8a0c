/*
 * State machine for DUEL_MENU_STATE. It sets the main menu state to NONE when the game menu enters
 * DUEL, and lets UI set the duel menu state by integer.
 */
using UnityEngine;
using UnityEngine.UI;

public class DuelMenuManager : BaseManager<DUEL_MENU_STATE>
{
	protected override void Init()
	{
		BaseManager<GAMEMENUSTATE>.GetStateEvent(GAMEMENUSTATE.DUEL).EventStateChange += OnInitDuel;
	}

	void OnInitDuel()
	{
		BaseManager<MAINMENUSTATE>.ChangeStateTo(MAINMENUSTATE.NONE);
	}

	public void ChangeLocalStateTo(int state)
	{
		// Any int is accepted; a value with no named member still becomes the state.
		ChangeStateTo((DUEL_MENU_STATE)state);
	}

	protected override void CleanUp()
	{
		BaseManager<GAMEMENUSTATE>.GetStateEvent(GAMEMENUSTATE.DUEL).EventStateChange -= OnInitDuel;
	}
}
