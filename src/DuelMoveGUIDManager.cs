/*
 * Plays the client-side visuals for server moves of units between field elements such as hands,
 * decks, graveyards, the battleground and activation slots. Each transition in a move message gets
 * its own coroutine, so several can run at once. _movesRunning counts them: it rises in
 * StartMoveGUID and falls when a coroutine finishes, and the static movesRunning exposes that
 * count. StartTransition picks movement settings, plays a sound and starts a unit-specific
 * animation based on the start and end elements. It then either lerps the visualization each frame
 * through Move or just waits out the chosen duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DuelMoveGUIDManager : SingletonMonobehaviour<DuelMoveGUIDManager>
{
    /// <summary>
    /// Number of StartTransition coroutines not yet finished, read from outside through the static
    /// movesRunning.
    /// </summary>
    int _movesRunning = 0;

    /// <summary>
    /// Used when no entry in movementValues matches the transition's moveBehaviour.
    /// </summary>
    public MovementValues defaultMoveValue;
    /// <summary>
    /// Searched by movementBehaviour; if several entries match, the last one wins because the
    /// search does not stop at the first hit.
    /// </summary>
    public List<MovementValues> movementValues = new List<MovementValues>();

    protected override void Init()
    {
        DuelManager.GetActionEvent<RPC_DS_Action_MoveGUID>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MOVEGUID).ActionEvent += OnMoveGUID;
    }

    protected override void CleanUp()
    {
        DuelManager.GetActionEvent<RPC_DS_Action_MoveGUID>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MOVEGUID).ActionEvent -= OnMoveGUID;
    }

    public void OnMoveGUID(RPC_DS_Action_MoveGUID rpc)
    {
        StartMoveGUID(rpc);
    }

    /// <summary>
    /// Runs one transition over several frames. The duration starts as the matched
    /// MovementValues.time and is overridden by the start and end cases below, with later cases
    /// winning and the GUID == endGUID check last of all. customAnim set to true means the unit
    /// animates itself and Move is skipped.
    /// </summary>
    IEnumerator StartTransition(RPC_Data_DS_MoveAction transition)
    {
        var gu = GeneralUnit.GetGeneralUnit(transition.GUID, true);

        var mValue = defaultMoveValue;

        for (int a = 0; a < movementValues.Count; a++)
        {
            if (movementValues[a].movementBehaviour == transition.moveBehaviour)
            {
                mValue = movementValues[a];
            }
        }

        float animationDuration = mValue.time;

        // The start and end GUIDs double as FIELD_ELEMENTS values, so the sound choice below can
        // compare them by name.
        var guidStart = (FIELD_ELEMENTS)transition.startGUID;
        var guidEnd = (FIELD_ELEMENTS)transition.endGUID;

        // At most one sound plays, picked by the start/end pair on the same player's side: hand to
        // deck, graveyard to deck, or deck to graveyard; any other pair stays silent.
        if ((guidStart == FIELD_ELEMENTS.HAND_P1 && guidEnd == FIELD_ELEMENTS.DECK_P1) ||
           (guidStart == FIELD_ELEMENTS.HAND_P2 && guidEnd == FIELD_ELEMENTS.DECK_P2))
        {
            AudioManager.PlayAudio(SFXFILES.DUELABILITYSLEEP);
        }
        else if ((guidStart == FIELD_ELEMENTS.GRAVEYARD_P1 && guidEnd == FIELD_ELEMENTS.DECK_P1) ||
           (guidStart == FIELD_ELEMENTS.GRAVEYARD_P2 && guidEnd == FIELD_ELEMENTS.DECK_P2))
        {
            AudioManager.PlayAudio(SFXFILES.DUELABILITYREVIVE);
        }
        else if ((guidStart == FIELD_ELEMENTS.DECK_P1 && guidEnd == FIELD_ELEMENTS.GRAVEYARD_P1) ||
           (guidStart == FIELD_ELEMENTS.DECK_P2 && guidEnd == FIELD_ELEMENTS.GRAVEYARD_P2))
        {
            AudioManager.PlayAudio(SFXFILES.DUELABILITYMINIONCARDDECKDESTROY);
        }

        bool customAnim = false;

        switch (transition.startGUID)
        {
            case (int)FIELD_ELEMENTS.DECK_P1:
            case (int)FIELD_ELEMENTS.DECK_P2:
                // Units without an Animation component keep the default duration and customAnim
                // false, so Move lerps them instead.
                if (gu.GetComponent<Animation>() != null)
                {
                    // Only a fifth of the clip is waited on; for a 2 s clip the coroutine waits
                    // 0.4 s while the clip keeps playing.
                    animationDuration = gu.GetComponent<Animation>().clip.length * 0.2f;
                    gu.GetComponent<Animation>().Play();

                    // The reveal clip is queued after the current one only when the unit belongs
                    // to the local player.
                    if (DuelManager.init.getPlayerIDOfCreature( gu.generalUnitID )== RPC_LS_ClientDatabaseInit.instance.playerData.playerId )
                    {
                        gu.GetComponent<Animation>().PlayQueued("MinionReveal");
                    }
                    customAnim = true;
                }
                break;
            case (int)FIELD_ELEMENTS.GRAVEYARD_P1:
            case (int)FIELD_ELEMENTS.GRAVEYARD_P2:
                // Graveyard to graveyard is not a revival; any other destination revives the
                // creature with a 0.2 s wait, and customAnim stays false so Move still lerps
                // unless an end case below sets it.
                if (transition.endGUID != (int)FIELD_ELEMENTS.GRAVEYARD_P1 &&
                    transition.endGUID != (int)FIELD_ELEMENTS.GRAVEYARD_P2)
                {
                    animationDuration = 0.2f;
                    ((Creature)gu).ReviveCreature();
                }
                break;
        }
        switch (transition.endGUID)
        {
            case (int)FIELD_ELEMENTS.HAND_P1:
                // A unit taken from P2's hand into P1's hand is reparented under P1's hand holder,
                // which is the own or enemy one depending on whether the local player is P1.
                if (transition.startGUID == (int)FIELD_ELEMENTS.HAND_P2)
                {
                    bool isOwnPlayer = RPC_LS_ClientDatabaseInit.instance.playerData.playerId == DuelManager.init.p1.id;
                    var handHolderBottom = (isOwnPlayer) ? CreatureManager.Instance.wrapper.ownHandHolderLeft.transform : CreatureManager.Instance.wrapper.enemyHandHolderLeft.transform;
                    // The left holder takes three cards; once it already has three children the
                    // unit goes into the right holder.
                    if (handHolderBottom.childCount == 3)
                        handHolderBottom = (isOwnPlayer) ? CreatureManager.Instance.wrapper.ownHandHolderRight.transform : CreatureManager.Instance.wrapper.enemyHandHolderRight.transform;

                    gu.gameObject.transform.SetParent(handHolderBottom);
                }
                break;
            case (int)FIELD_ELEMENTS.HAND_P2:
                if (transition.startGUID == (int)FIELD_ELEMENTS.HAND_P1)
                {
                    bool isOwnPlayer = RPC_LS_ClientDatabaseInit.instance.playerData.playerId == DuelManager.init.p2.id ;
                    var handHolderTop = (isOwnPlayer) ? CreatureManager.Instance.wrapper.ownHandHolderLeft.transform : CreatureManager.Instance.wrapper.enemyHandHolderLeft.transform;
                    if (handHolderTop.childCount == 3)
                        handHolderTop = (isOwnPlayer) ? CreatureManager.Instance.wrapper.ownHandHolderRight.transform : CreatureManager.Instance.wrapper.enemyHandHolderRight.transform;

                    gu.gameObject.transform.SetParent(handHolderTop);
                }
                break;
            case (int)FIELD_ELEMENTS.BATTLEGROUND:
                // IsSubclassOf is false for an exact Creature instance, so only types derived from
                // Creature take this branch.
                if (gu.GetType().IsSubclassOf(typeof(Creature)))
                {
                    ScreenDimmer.ScreenDim(DUELLUI.Moves, true);
                    // The wait is read from remainingMoveTime before ActivateCreature is called.
                    animationDuration = ((Creature)gu).remainingMoveTime;
                    ((Creature)gu).ActivateCreature();
                    customAnim = true;
                }
                break;
            case (int)FIELD_ELEMENTS.ACTIVATION_P1:
            case (int)FIELD_ELEMENTS.ACTIVATION_P2:
                if (gu.GetType().IsSubclassOf(typeof(Creature)))
                {
                    ScreenDimmer.ScreenDim(DUELLUI.BoardConfrimation, true);
                    // One second longer than the creature's remaining move time; with 1.5 s
                    // remaining the coroutine waits 2.5 s.
                    animationDuration = ((Creature)gu).remainingMoveTime + 1f;
                    bool imP1 = DuelManager.init.p1.id == RPC_LS_ClientDatabaseInit.instance.playerData.playerId;
                    // The creature goes to the local player's activation position when the slot's
                    // side matches the local player's side (P1 with ACTIVATION_P1, or P2 with
                    // ACTIVATION_P2), otherwise to the enemy position.
                    bool creaturesAtP1ActivationPos = transition.endGUID == (int)FIELD_ELEMENTS.ACTIVATION_P1;

                    Vector3 posToActivate = Vector3.zero;

                    // Has to be activated on our own pos?
                    if ((imP1 && creaturesAtP1ActivationPos) || (!imP1 && !creaturesAtP1ActivationPos))
                    {
                        posToActivate = CreatureManager.Instance.wrapper.OwnCreatureActivationPos.transform.position;
                    }
                    else
                    {
                        posToActivate = CreatureManager.Instance.wrapper.EnemyCreatureActivationPos.transform.position;
                    }
                    ((Creature)gu).MoveToActivationPosition(posToActivate);
                    customAnim = true;
                }
                break;
            case (int)FIELD_ELEMENTS.GRAVEYARD_P1:
            case (int)FIELD_ELEMENTS.GRAVEYARD_P2:
                // Every move into a graveyard destroys the creature and waits 0.2 s without
                // lerping.
                animationDuration = 0.2f;
                ((Creature)gu).DestroyCreature();
                customAnim = true;
                break;
            case (int)FIELD_ELEMENTS.DECK_P1:
            case (int)FIELD_ELEMENTS.DECK_P2:
                // Only hand to deck puts the creature to sleep; other moves into a deck keep the
                // earlier duration and are lerped by Move.
                if (guidStart == FIELD_ELEMENTS.HAND_P1 ||
                   guidStart == FIELD_ELEMENTS.HAND_P2)
                {
                    animationDuration = 0.2f;
                    ((Creature)gu).SleepCreature();
                    customAnim = true;
                }
                break;
        }

        // A unit whose GUID equals the end element is already at its destination, so its
        // visualization is reset and the coroutine waits 0.2 s without lerping, overriding any
        // duration set above.
        if (transition.GUID == transition.endGUID)
        {
            gu.ResetVisualizationPosition();
            customAnim = true;
            animationDuration = 0.2f;
        }

        // Captured once so graveyard moves lerp from where the visualization stood when the loop
        // began.
        var startPos = gu.visualization.transform.position;
        var startAnimDuration = animationDuration;
        // Progress runs from 0 towards 1 as the remaining time drops; with 0.5 s in total, after
        // 0.1 s progress is 0.2. The >= test lets one more frame run when the time lands exactly
        // on zero.
        while (animationDuration >= 0)
        {
            if (!customAnim)
            {
                Move(gu, transition, (startAnimDuration - animationDuration) / startAnimDuration, mValue, startPos);
            }
            animationDuration -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The finished callback runs before the counter is lowered, so movesRunning stays above zero
        // until it completes.
        yield return StartCoroutine(gu.MoveGUIDFinished(transition.startGUID, transition.endGUID));

        _movesRunning--;
    }

    /// <summary>
    /// Each transition becomes its own coroutine, so the transitions of one message play in
    /// parallel rather than in sequence.
    /// </summary>
    private void StartMoveGUID(RPC_DS_Action_MoveGUID rpc)
    {
        for (int a = 0; a < rpc.transitions.Count; a++)
        {
            // Counted before the coroutine starts so movesRunning is already non-zero on the same
            // frame.
            _movesRunning++;
            StartCoroutine(StartTransition(rpc.transitions[a]));
        }
    }

    /// <summary>
    /// Places the visualization for one frame. progress goes through the movement curve before the
    /// lerp, so the curve sets the easing, and the endpoints depend on the destination element.
    /// </summary>
    void Move(GeneralUnit gu, RPC_Data_DS_MoveAction action, float progress, MovementValues mValues, Vector3 startPos)
    {
        switch (action.endGUID)
        {
            case (int)FIELD_ELEMENTS.HAND_P1:
            case (int)FIELD_ELEMENTS.HAND_P2:
                // Into a hand, the source is the start element's visualization and the target is
                // the unit's own transform, which StartTransition may have reparented into a hand
                // holder.
                gu.visualization.transform.position = Vector3.Lerp(GeneralUnit.GetGeneralUnit(action.startGUID, true).visualization.transform.position, gu.transform.position, mValues.movement.Evaluate(progress));
                break;
            case (int)FIELD_ELEMENTS.GRAVEYARD_P1:
            case (int)FIELD_ELEMENTS.GRAVEYARD_P2:
                // Into a graveyard, the lerp starts at the captured startPos and ends at the
                // graveyard's visualization.
                gu.visualization.transform.position = Vector3.Lerp(startPos, GeneralUnit.GetGeneralUnit(action.endGUID, true).visualization.transform.position, mValues.movement.Evaluate(progress));
                break;
            case (int)FIELD_ELEMENTS.BATTLEGROUND:
                // Special Treatment for Battlefield!
                // we don't want to move the card up to the battlefield, we just want to run a move down animation 
                // later
                break;
            default:
                // Other destinations lerp between the transforms, not the visualizations, of the
                // start and end elements.
                gu.visualization.transform.position = Vector3.Lerp(GeneralUnit.GetGeneralUnit(action.startGUID, true).transform.position, GeneralUnit.GetGeneralUnit(action.endGUID, true).transform.position, mValues.movement.Evaluate(progress));
                break;
        }
    }

    /// <summary>
    /// Reports 0 when no manager instance exists, so callers get a count without checking for an
    /// instance.
    /// </summary>
    public static int movesRunning
    {
        get
        {
            if( SingletonMonobehaviour<DuelMoveGUIDManager>.Instance == null)
            {
                return 0;
            }

            return SingletonMonobehaviour<DuelMoveGUIDManager>.Instance._movesRunning;

        }
    }
}
