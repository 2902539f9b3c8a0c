/*
 * Keeps one event provider per game state in a static list and raises the matching provider when
 * the state changes. Providers are created on first request, so handlers can subscribe before the
 * state is ever entered.
 */
using System.Collections.Generic;
using UnityEngine;


public class GamestateManager
{
    /// <summary>
    /// currently active gamestate
    /// </summary>
    public static GAMESTATE activestate
    {
        get { return m_activeGamestate; }
    }

    /// <summary>
    /// List of the delegate's for the gamestates
    /// </summary>
    private static List<GamestateEventProvider> gamestateChanges = new List<GamestateEventProvider>();

    private static GAMESTATE m_activeGamestate = GAMESTATE.INITIALIZING;

    public static void Init()
    {
        ChangeGamestateTo(GAMESTATE.INITIALIZING);
    }

    public static void ChangeGamestateTo(GAMESTATE gamestate)
    {
        Utility.Debug("Gamestate changed to: " + gamestate.ToString(), LogType.Log);
        // Walks backwards so that providers appended by handlers during this loop are not visited.
        // The active state is set only after the handlers run, so inside them activestate still
        // returns the previous state.
        for (int x = gamestateChanges.Count - 1; x >= 0; --x)
        {
            if (gamestate == gamestateChanges[x].activeGamestate)
            {
                gamestateChanges[x].callEvent();
            }
        }

        m_activeGamestate = gamestate;
    }

    public static GamestateEventProvider GetGamestateEvent(GAMESTATE gamestate)
    {
        // A linear search that returns the first provider for the state, so each state keeps a
        // single shared provider.
        foreach (GamestateEventProvider e in gamestateChanges)
        {
            if (e.activeGamestate == gamestate)
            {
                return e;
            }
        }

        //If nothing found create a new one
        GamestateEventProvider newEvent = new GamestateEventProvider(gamestate);
        gamestateChanges.Add(newEvent);

        //return it to the caller
        return newEvent;
    }


    public class GamestateEventProvider
    {
        public GAMESTATE activeGamestate;

        /// <summary>
        /// Starts with an empty handler, so callEvent works even with no subscribers.
        /// </summary>
        public event GenerericGamestateChangeDelegate EventGamestateChange = () => { };

        public GamestateEventProvider(GAMESTATE gamestate)
        {
            this.activeGamestate = gamestate;
        }

        public void callEvent()
        {
            EventGamestateChange();
        }
    }
}
