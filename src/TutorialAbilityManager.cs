/*
 * Static helpers that carry out tutorial abilities on the two champions and on the card board. The
 * static lists and the champion and deck references must be filled before HandleAbilities runs as
 * a coroutine; it routes each ability by its target to one of two HandleAbilityType overloads.
 * Board abilities block cards, and champion abilities change health or damage or banish a minion,
 * which is removed from its active list, announced through EventTutorialBanishMinionReady and
 * animated into its deck. Reset swaps in empty lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;



public class TutorialAbilityManager : SingletonMonobehaviour<TutorialAbilityManager> {

    /// <summary>
    /// Empty lambdas let these events be raised with no subscribers.
    /// </summary>
    public static event TutorialBanishMinionReady EventTutorialBanishMinionReady = (int monsterId) => { };
    public static event TutorialSequenzReady EventTutorialSequenzReady = () => { };


    public static CombatTutorialChampion enemyChampion;
    public static CombatTutorialChampion playerChampion;

    public static List<GameObject> boardElements = new List<GameObject>();
    /// <summary>
    /// Cards that the next BLOCK_RANDOM_MONSTERS ability blocks before any random ones; the list is
    /// cleared after that ability runs.
    /// </summary>
    public static List<GameObject> _specificBlockTarget = new List<GameObject>();

    public static List<GameObject> activePlayerMinions = new List<GameObject>();
    public static List<GameObject> activeEnemyMinions = new List<GameObject>();

    public static GameObject playerDeck;
    public static GameObject enemyDeck;

    /// <summary>
    /// CreatureID that the banish ability searches for; set it before the ability runs.
    /// </summary>
    public static int minionIdToBanish;


    /// <summary>
    /// Reset lists and avoids errors
    /// </summary>
    public static void Reset()
    {
        // New lists are created instead of cleared, so any other reference to the old lists keeps
        // its old contents.
        boardElements = new List<GameObject>();
        _specificBlockTarget = new List<GameObject>();

        activePlayerMinions = new List<GameObject>();
        activeEnemyMinions = new List<GameObject>();
    }


    /// <summary>
    /// Loops through all given abilities and executes them
    /// </summary>
    public static IEnumerator HandleAbilities(List<TutorialAbility> abilityList)
    {
        // Only SEQUENZ abilities wait 1.5 seconds before running; one such ability anywhere in the
        // list also adds the final 1-second pause and the ready event.
        bool isSequenz = false;
        foreach (TutorialAbility ability in abilityList)
        {
            // pauses a bit if you should do things in sequenz :3
            if(ability.order == ABILITY_TARGET_ORDER.SEQUENZ)
            {
                isSequenz = true;
                yield return new WaitForSeconds(1.5f);
            }

            switch (ability.target)
            {
                case TARGET.PLAYER:
                    HandleAbilityType(playerChampion, ability);
                    break;

                case TARGET.ENEMY:
                    HandleAbilityType(enemyChampion, ability);
                    break;

                // The enemy champion is handled before the player's.
                case TARGET.BOTH:
                    HandleAbilityType(enemyChampion, ability);
                    HandleAbilityType(playerChampion, ability);
                    break;

                case TARGET.BOARD:
                    HandleAbilityType(ability);
                    break;

                default:
                    Debug.LogError("UNKNOWN TARGET in ToturialAbility: " + ability.target);
                    break;
            }

        }
        // if it should be in sequenz, it will wait a bit after the abilities has been executed so you can see the change for a tiny second
        if(isSequenz)
        {
            yield return new WaitForSeconds(1.0f);
            EventTutorialSequenzReady();
        }
    }

    /// <summary>
    /// Gets the corresponding method for each ability
    /// </summary>
    private static void HandleAbilityType(TutorialAbility ability)
    {
        // Only BLOCK_RANDOM_MONSTERS is handled here; other board abilities have no case and do
        // nothing.
        switch (ability.abilityType)
        {
            case AbilityType.BLOCK_RANDOM_MONSTERS:
                int blockTargetCount = _specificBlockTarget.Count;
                // With value 3 and one specific target, that target is blocked and 2 random cards
                // follow; with more specific targets than value, every specific target is still
                // blocked and no random card is.
                int normalBlockingCount = (int) ability.value - blockTargetCount;

                if(blockTargetCount > 0)
                {
                    foreach (GameObject target in _specificBlockTarget)
                    {
                        target.GetComponent<CombatTutorialMonster>().HandleBlock(2);
                    }
                }

                _specificBlockTarget.Clear();
                // only on the start enemy will have starting fixed blocked monsters ^^

                if (normalBlockingCount > 0)
                {
                    for (int i = 0; i < normalBlockingCount; i++)
                    {
                        // HandleBlock sets isBlocked, so a card blocked in an earlier pass is not
                        // chosen again.
                        GameObject target = GetUnrevealedMonster();
                        target.GetComponent<CombatTutorialMonster>().HandleBlock(2);

                    }
                }
                break;
        }
    }


    /// <summary>
    /// Returns a not uncovered gameobject fro the list
    /// </summary>
    private static GameObject GetUnrevealedMonster()
    {
        GameObject target = null;
        // Prefers cards that were never revealed, are face down and are not blocked; the fallback
        // also allows cards that were revealed before.
        List<GameObject> unrevealedMonsters = boardElements.Where(m => m.GetComponent<CombatTutorialMonster>().revealed == false
        && m.GetComponent<CombatTutorialMonster>().wasRevealed == false
        && m.GetComponent<CombatTutorialMonster>().frontFacing == false
        && m.GetComponent<CombatTutorialMonster>().isBlocked == false).ToList();

        if(unrevealedMonsters.Count == 0)
        {
            unrevealedMonsters = boardElements.Where(m => m.GetComponent<CombatTutorialMonster>().revealed == false
            && m.GetComponent<CombatTutorialMonster>().frontFacing == false
            && m.GetComponent<CombatTutorialMonster>().isBlocked == false).ToList();
        }

        // The int overload of Random.Range excludes the upper bound, so the index lies inside the
        // list; an empty candidate list makes the indexing throw.
        int blockedMonster = Random.Range(0, unrevealedMonsters.Count);
        target = unrevealedMonsters[blockedMonster];
        return target;
    }

    /// <summary>
    /// Executes the ability for the corresponding creature
    /// </summary>
    private static void HandleAbilityType(CombatTutorialChampion target, TutorialAbility ability)
    {
        uint abilityValue = 0;
        switch (ability.abilityType)
        {
            case AbilityType.HEALTH:
                target.AddHealth(ability.value);
                break;
            // For example, value 2 with 3 active player minions adds 6 health; the champion is
            // matched by reference to pick the list.
            case AbilityType.HEALTH_PER_MINION:
                if (target == playerChampion)
                    abilityValue = ability.value * (uint)activePlayerMinions.Count;
                else
                    abilityValue = (ability.value * (uint)activeEnemyMinions.Count);

                target.AddHealth(abilityValue);
                break;
            case AbilityType.DAMAGE:
                target.AddDamage(ability.value);
                break;
            case AbilityType.DAMAGE_PER_MINION:
                if (target == playerChampion)
                    abilityValue = ability.value * (uint)activePlayerMinions.Count;
                else
                    abilityValue = ability.value * (uint)activeEnemyMinions.Count;

                target.AddDamage(abilityValue);
                break;
            case AbilityType.BANISH_RANDOM_RIVAL_MINION:

                // The side is chosen by ability.target, not by the champion passed in.
                if (ability.target == TARGET.PLAYER)
                {
                    GameObject targetToBanish_player = GetMinionToBanish(activePlayerMinions, minionIdToBanish);
                    // The static method has no MonoBehaviour of its own, so the coroutine runs on
                    // the CombatTutorialManager instance.
                    SingletonMonobehaviour<CombatTutorialManager>.Instance.StartCoroutine(BanishMinion(targetToBanish_player, playerDeck));
                }
                else
                {
                    GameObject targetToBanish_enemy = GetMinionToBanish(activeEnemyMinions, minionIdToBanish);
                    SingletonMonobehaviour<CombatTutorialManager>.Instance.StartCoroutine(BanishMinion(targetToBanish_enemy, enemyDeck));
                }

                break;
            case AbilityType.DRAW_MINIONS:
                // Accepted without effect, so it is not logged as unhandled.
                break;

            default:
                Debug.LogError(ability.abilityType + " is not handled in Tutorial!!!");
                break;
        }
    }

    /// <summary>
    /// Searches for the wanted monster to remove from the game
    /// </summary>
    private static GameObject GetMinionToBanish(List<GameObject> targets, int minionId)
    {
        // If no minion matches, the last list element is returned and removed; an empty list
        // returns null.
        GameObject minionToBanish = null;
        for (int i = 0; i < targets.Count; i++)
        {
            minionToBanish = targets[i];

            if (minionToBanish.GetComponent<CombatTutorialMinion>().data.CreatureID == minionId)
            {
                break;
            }
        }
        targets.Remove(minionToBanish);

        return minionToBanish;
    }

    /// <summary>
    /// Plays the banish animation
    /// </summary>
    private static IEnumerator BanishMinion(GameObject minion, GameObject deckReference)
    {
        // The banish event is raised before the card starts moving.
        CombatTutorialCreature target = minion.GetComponent<CombatTutorialMinion>();
        EventTutorialBanishMinionReady(target.data.CreatureID);
        yield return MoveToTarget(target, target.transform.position, deckReference.transform.position);
    }

    /// <summary>
    /// Moves the given gameobject to the target with scaling down
    /// </summary>
    private static IEnumerator MoveToTarget(CombatTutorialCreature objToMove, Vector3 startPos, Vector3 targetPos)
    {
        // The timer advances by frame time, so the move and the shrink to zero take about one
        // second; Vector3.Lerp clamps its t argument to 1, so the last step doesn't overshoot.
        float animationDuration = 0.0f;
        Vector3 startScale = objToMove.gameObject.transform.localScale;

        // move and scale the card down
        while (animationDuration <= 1.0f)
        {
            objToMove.visualization.transform.position = Vector3.Lerp(startPos, targetPos, animationDuration);
            animationDuration += Time.deltaTime;
            objToMove.visualization.transform.localScale = Vector3.Lerp(startScale, Vector3.zero, animationDuration);
            yield return new WaitForEndOfFrame();
        }

        // make sure the position is the final one :D
        objToMove.visualization.transform.position = targetPos;
        // The card waits one more second at the deck before it is destroyed.
        yield return new WaitForSeconds(1.0f);
        // destroy the gameobject after it has been scaled down and moved away :D
        Destroy(objToMove.gameObject);
    }

}
