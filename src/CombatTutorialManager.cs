using UnityEngine;
using System.Collections;

/// <summary>
/// Routes card and play events to whichever tutorial step is current; states without a case are
/// ignored.
/// </summary>
public class CombatTutorialManager : SingletonMonobehaviour<CombatTutorialManager>
{
    /// <summary>
    /// variable to check if the player is in his turn
    /// </summary>
    public bool IsPlayerTurn { get; set; }

    /// <summary>
    /// variable to show if a reset happens
    /// </summary>
    [HideInInspector]
    public bool isResetActiv = false;

    /// <summary>
    /// shows if the first card has been clicked
    /// </summary>
    [HideInInspector]
    public bool FirstCard;

    /// <summary>
    /// shows if the second card has been clicked
    /// </summary>
    [HideInInspector]
    public bool SecondCard;

    /// <summary>
    /// variable to show if the clcked card was the first
    /// </summary>
    [HideInInspector]
    public bool firstCardSetted = false;

    [HideInInspector]
    public CombatTutorialMonster CompareOne;
    [HideInInspector]
    public CombatTutorialMonster CompareTwo;

    /// <summary>
    /// Calls the method for the correct step
    /// </summary>
    public void assignTexture(CombatTutorialMonster reference)
    {
        // Only steps 04, 09 and 18 supply textures; in other states MonsterTexture stays null and
        // the first-time branch runs again on each flip.
        switch (TutorialManager.Instance.currentState)
        {
            case TUTORIAL_STATE.TUTORIAL_STATE_04:
                TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_04>().assignTexture(reference);
                break;
            case TUTORIAL_STATE.TUTORIAL_STATE_09:
                TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_09>().assignTexture(reference);
                break;
            case TUTORIAL_STATE.TUTORIAL_STATE_18:
                TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_18>().assignTexture(reference);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Disables the board, to prevent from clicking any unmatched card
    /// </summary>
    public void DisableBoard()
    {
        // set the elements interactable to false until they are revealed
        switch (TutorialManager.Instance.currentState)
        {
            case TUTORIAL_STATE.TUTORIAL_STATE_04:
                TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_04>().deactivateGameBoard();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Enables the board after revealing is finished
    /// </summary>
    public IEnumerator EnableBoard()
    {
        switch (TutorialManager.Instance.currentState)
        {
            case TUTORIAL_STATE.TUTORIAL_STATE_04:
                // Short delay before the board reenables so the final click does not reach a card
                // that just became interactable.
                yield return new WaitForSeconds(0.1f);
                StartCoroutine(TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_04>().ActivateGameBoard());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Callst the method which checks if the clicked cards are the same
    /// </summary>
    public IEnumerator CheckForReveal()
    {
        // The board is locked first so no third card can be flipped while the pair is shown;
        // delays differ per step.
        switch (TutorialManager.Instance.currentState)
        {
            case TUTORIAL_STATE.TUTORIAL_STATE_04:
                TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_04>().deactivateGameBoard();
                yield return new WaitForSeconds(0.5f);
                TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_04>().CheckForReveal(FirstCard, SecondCard, CompareOne, CompareTwo);
                break;
            case TUTORIAL_STATE.TUTORIAL_STATE_09:
                TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_09>().deactivateGameBoard();
                yield return new WaitForSeconds(1.1f);
                TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_09>().CheckForReveal(FirstCard, SecondCard, CompareOne, CompareTwo);
                break;
            case TUTORIAL_STATE.TUTORIAL_STATE_18:
                TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_18>().deactivateGameBoard();
                yield return new WaitForSeconds(0f);
                TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_18>().CheckForReveal(FirstCard, SecondCard, CompareOne, CompareTwo);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// called if the player has played a champion
    /// </summary>
    public void ChampionPlayed()
    {
        switch (TutorialManager.Instance.currentState)
        {
            case TUTORIAL_STATE.TUTORIAL_STATE_09:
                StartCoroutine(TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_09>().ChampionPlayed());
                break;
            case TUTORIAL_STATE.TUTORIAL_STATE_18:
                StartCoroutine(TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_18>().ChampionPlayed());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// called if the player has played a minion
    /// </summary>
    public void MinionPlayed(CreatureData playedMinion)
    {
        switch (TutorialManager.Instance.currentState)
        {
            case TUTORIAL_STATE.TUTORIAL_STATE_18:
                StartCoroutine(TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_18>().MinionPlayed(playedMinion));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resets data for a new reveal process
    /// </summary>
    public void ResetData()
    {
        firstCardSetted = false;
        FirstCard = false;
        SecondCard = false;
        CompareOne = null;
        CompareTwo = null;
    }

    /// <summary>
    /// calls the method to fadeout characters in the current step
    /// </summary>
    public void FadeoutDeadChampions()
    {
        switch (TutorialManager.Instance.currentState)
        {
            case TUTORIAL_STATE.TUTORIAL_STATE_04:
                TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_04>().NextState();
                break;
            case TUTORIAL_STATE.TUTORIAL_STATE_09:
                TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_09>().NextState();
                break;
            case TUTORIAL_STATE.TUTORIAL_STATE_18:
                TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_18>().NextState();
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Disable the player's champion and minions per function to check if the player double clicked
    /// </summary>
    public void DisableChampionAndMinions()
    {
        // Only step 18 has playable champion and minions.
        switch (TutorialManager.Instance.currentState)
        {
            case TUTORIAL_STATE.TUTORIAL_STATE_18:
                TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_18>().DeactivateChampion();
                TutorialManager.Instance.currentPopUp.GetComponent<Tutorial_Step_18>().DeactivateMinions();
                break;
            default:
                break;
        }
    }
}
