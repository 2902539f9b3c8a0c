/*
 * Turns the duel server's input-request actions into local selection state, screen dimming and
 * static events that other code listens to. Init subscribes six handlers through
 * DuelManager.GetActionEvent, and CleanUp removes the same six. Three kinds of pending request are
 * kept side by side: an activation request, answered by a single pick; a selection request,
 * answered by exactly count picks; and a peek request. Picks arrive through selectTarget, which
 * toggles ids in the shared selectedTargets list. CheckForResponse sends the response over the
 * duel TCP connection, then resets the pending request and its listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DuelInputManager : SingletonMonobehaviour<DuelInputManager>
{
    /// <summary>
    /// Pending activation request for the local player, or null. While it is set, selectTarget
    /// checks it before selectRequest.
    /// </summary>
    public RPC_DS_Action_Request_ActivateGUID request;
    /// <summary>
    /// Pending selection request, or null. Its count is the exact number of picks needed before a
    /// response is sent.
    /// </summary>
    public RPC_DS_Action_Request_SelectGUIDs selectRequest;
    /// <summary>
    /// Last peek request addressed to the local player. Only AbortPeek sets it back to null.
    /// </summary>
    public RPC_DS_Action_Request_SelectGUIDsPartial peekRequest;
    /// <summary>
    /// Ids picked so far for whichever request is pending. The activation and selection flows share
    /// this list, and it is cleared after a response is sent or a selection is aborted.
    /// </summary>
    private List<int> selectedTargets = new List<int>();

    protected override void Init()
    {
        // Each handler is registered with the provider for its concrete RPC type. HandleAction
        // looks providers up by the runtime type of the received action, so the type argument here
        // must match what the server sends.
        DuelManager.GetActionEvent<RPC_DS_Action_TurnStart>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_START).ActionEvent += new ActionDelegate<RPC_DS_Action_TurnStart>(OnTurnStart);
        DuelManager.GetActionEvent<RPC_DS_Action_TurnEnd>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_END).ActionEvent += new ActionDelegate<RPC_DS_Action_TurnEnd>(OnTurnEnd);
        DuelManager.GetActionEvent<RPC_DS_Action_Request_ActivateGUID>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_ACTIVATEGUID).ActionEvent += new ActionDelegate<RPC_DS_Action_Request_ActivateGUID>(this.OnInputRequest);
        DuelManager.GetActionEvent<RPC_DS_Action_Request_SelectGUIDs>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_SELECTGUIDS).ActionEvent += new ActionDelegate<RPC_DS_Action_Request_SelectGUIDs>(this.OnSelectRequest);
        DuelManager.GetActionEvent<RPC_DS_Action_ShowGUID>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_SHOWGUID).ActionEvent += new ActionDelegate<RPC_DS_Action_ShowGUID>(this.OnShowGUID);
        DuelManager.GetActionEvent<RPC_DS_Action_Request_SelectGUIDsPartial>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_SELECTGUIDSPARTIAL).ActionEvent += new ActionDelegate<RPC_DS_Action_Request_SelectGUIDsPartial>(this.OnPeekRequest);
    }


    protected override void CleanUp()
    {
        // Removal works with a fresh delegate because delegates compare equal by target and
        // method. GetActionEvent also returns the same provider that Init subscribed to.
        DuelManager.GetActionEvent<RPC_DS_Action_TurnStart>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_START).ActionEvent -= new ActionDelegate<RPC_DS_Action_TurnStart>(OnTurnStart);
        DuelManager.GetActionEvent<RPC_DS_Action_TurnEnd>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_END).ActionEvent -= new ActionDelegate<RPC_DS_Action_TurnEnd>(OnTurnEnd);
        DuelManager.GetActionEvent<RPC_DS_Action_Request_ActivateGUID>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_ACTIVATEGUID).ActionEvent -= new ActionDelegate<RPC_DS_Action_Request_ActivateGUID>(this.OnInputRequest);
        DuelManager.GetActionEvent<RPC_DS_Action_Request_SelectGUIDs>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_SELECTGUIDS).ActionEvent -= new ActionDelegate<RPC_DS_Action_Request_SelectGUIDs>(this.OnSelectRequest);
        DuelManager.GetActionEvent<RPC_DS_Action_ShowGUID>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_SHOWGUID).ActionEvent -= new ActionDelegate<RPC_DS_Action_ShowGUID>(this.OnShowGUID);
        DuelManager.GetActionEvent<RPC_DS_Action_Request_SelectGUIDsPartial>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_SELECTGUIDSPARTIAL).ActionEvent -= new ActionDelegate<RPC_DS_Action_Request_SelectGUIDsPartial>(this.OnPeekRequest);
    }

    private void OnTurnStart(RPC_DS_Action_BaseReceiver rpc)
    {
        // When the turn-start action is addressed to another player, any pending activation
        // request is dropped and InputRequestDelegate listeners get an empty list.
        if (rpc.mIDReceiver != RPC_LS_ClientDatabaseInit.instance.playerData.playerId)
        {
            OnInputRequest();
        }
    }

    private void OnTurnEnd(RPC_DS_Action_TurnEnd rpc)
    {
        // A turn end addressed to the local player clears the pending activation request the same
        // way.
        if (rpc.mIDReceiver == RPC_LS_ClientDatabaseInit.instance.playerData.playerId)
        {
            OnInputRequest();
        }
    }


    public void OnInputRequest(RPC_DS_Action_Request_ActivateGUID rpc = null)
    {
        // A null rpc is how other methods reset this state: the request is forgotten and listeners
        // receive an empty target list. A request for another player is treated the same.
        if (rpc == null || rpc.mIDReceiver != RPC_LS_ClientDatabaseInit.instance.playerData.playerId)
        {
            request = null;
            InputRequestDelegate(new List<int>());
        }
        else
        {
            request = rpc;
            // Listeners receive the server's candidate ids. The request stays stored so that
            // selectTarget can validate picks against it.
            InputRequestDelegate(rpc.possibleTargets);
        }
    }

    private void OnShowGUID(RPC_DS_Action_ShowGUID rpc)
    {
        switch (rpc.mShowMode)
        {
            // When another player peeks, each affected unit gets a self-targeted ability
            // visualization: the peek particle if the entry is visible, no particle otherwise. The
            // last constructor argument always evaluates to true here, because this branch only
            // runs for a non-local receiver.
            case RPC_DS_Action_ShowGUID.SHOW_MODE.PEEK:
                if(rpc.mIDReceiver != RPC_LS_ClientDatabaseInit.instance.playerData.playerId) {
                    for (int i = 0; i < rpc.mData.Count; i++) {
                        if (rpc.mData[i].mVisible) {
                            RPC_DS_Action_Ability newRpc = new RPC_DS_Action_Ability(rpc.mData[i].mGUID, rpc.mData[i].mGUID, ABILITY_TARGET_ORDER.SEQUENZ, DUEL_PARTICEL_EFFECT.PARTICLE_PEEK_1_HIT, !(rpc.mIDReceiver == RPC_LS_ClientDatabaseInit.instance.playerData.playerId));
                            SingletonMonobehaviour<DuelAbilityManager>.Instance.OnVisualizeAbility(newRpc);
                        } else {
                            RPC_DS_Action_Ability newRpc = new RPC_DS_Action_Ability(rpc.mData[i].mGUID, rpc.mData[i].mGUID, ABILITY_TARGET_ORDER.SEQUENZ, DUEL_PARTICEL_EFFECT.PARTICLE_NONE, !(rpc.mIDReceiver == RPC_LS_ClientDatabaseInit.instance.playerData.playerId));
                            SingletonMonobehaviour<DuelAbilityManager>.Instance.OnVisualizeAbility(newRpc);
                        }
                    }
                }
                break;
            default:
                break;
        }
        // Only the receiving player updates the units themselves. For other players the
        // visualization above is all that happens.
        if (rpc.mIDReceiver != RPC_LS_ClientDatabaseInit.instance.playerData.playerId)
        {
            return;
        }
        // Peeks use OnRevealPeekGUID and every other show mode uses OnRevealGUID. Both receive the
        // entry's visibility and the performer id cast to int.
        if (rpc.mShowMode != RPC_DS_Action_ShowGUID.SHOW_MODE.PEEK) {
            for (int i = 0; i < rpc.mData.Count; i++) {
                GeneralUnit.GetGeneralUnit(rpc.mData[i].mGUID, true).OnRevealGUID(rpc.mData[i].mVisible, (int)rpc.IDPerformer);
            }
        } else {
            for (int i = 0; i < rpc.mData.Count; i++) {
                GeneralUnit.GetGeneralUnit(rpc.mData[i].mGUID, true).OnRevealPeekGUID(rpc.mData[i].mVisible, (int)rpc.IDPerformer);
            }
        }
    }

    /// <summary>
    /// The active creature stays lit for a peek meant for the local player; otherwise the screen
    /// is undimmed and the peek listeners are cleared.
    /// </summary>
    private void OnPeekRequest(RPC_DS_Action_Request_SelectGUIDsPartial rpc = null) {
        // Built before the receiver check but used only on the local branch; the other branch dims
        // with an empty list.
        List<int> highlightedIds = new List<int>();
        if (Creature.activeCreature != null) {
            highlightedIds.Add(Creature.activeCreature.generalUnitID);
        }
        if (rpc == null || rpc.mIDReceiver != RPC_LS_ClientDatabaseInit.instance.playerData.playerId) {
            ScreenDimmer.ScreenDim(false, new List<int>());
            PeekRequestDelegate(new List<int>());
        }else{
            // Kept until AbortPeek; a later peek for another player does not clear it.
            peekRequest = rpc;
            highlightedIds.AddRange(rpc.possibleTargets);
            ScreenDimmer.ScreenDim(true, highlightedIds);
            // Listeners get only the possible targets, not the active creature id that was added
            // for dimming.
            PeekRequestDelegate(rpc.possibleTargets);
        }
    }


    private void OnSelectRequest(RPC_DS_Action_Request_SelectGUIDs rpc = null)
    {
        // Null is the reset path used after a response or an abort: the screen is undimmed and
        // selection listeners get an empty list.
        if (rpc == null || rpc.mIDReceiver != RPC_LS_ClientDatabaseInit.instance.playerData.playerId)
        {
            ScreenDimmer.ScreenDim(false, new List<int>());
            SelectRequestDelegate(new List<int>());
        }
        else
        {
            // Shows the select-check control for the duration of the selection. CheckForResponse
            // and AbortSelection hide it again.
            SingletonMonobehaviour<CreatureManager>.Instance.wrapper.selectCheck.gameObject.SetActive(true);
            selectRequest = rpc;
            // Confirm is interactable only when the picks already equal count. With count 0 and no
            // picks, it is enabled at once.
            SingletonMonobehaviour<CreatureManager>.Instance.wrapper.selectCheck.interactable = (SingletonMonobehaviour<DuelInputManager>.Instance.selectRequest.count == SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets.Count);


            List<int> highlightedIds = new List<int>();
            highlightedIds.AddRange(rpc.possibleTargets);
            if (Creature.activeCreature != null) {
                highlightedIds.Add(Creature.activeCreature.generalUnitID);
            }
            ScreenDimmer.ScreenDim(true, highlightedIds);

            // With a count of 0, listeners are told of no targets. Only the confirm control then
            // applies.
            if (rpc.count > 0) {
                SelectRequestDelegate(rpc.possibleTargets);
            }
        }
    }

    /// <summary>
    /// These start as empty delegates, so they can be raised without a null check even when nothing
    /// subscribes.
    /// </summary>
    public static event InputRequestDelegate InputRequestDelegate = delegate { };
    public static event InputRequestDelegate SelectRequestDelegate = delegate { };
    public static event InputRequestDelegate PeekRequestDelegate = delegate { };

    /// <summary>
    /// Toggles a pick for the pending request. It returns false when the id was deselected and true
    /// otherwise, including when no request is pending. An id outside the request's possibleTargets
    /// throws.
    /// </summary>
    public static bool selectTarget(int guID)
    {
        if (SingletonMonobehaviour<DuelInputManager>.Instance.request != null)
        {
            if (!SingletonMonobehaviour<DuelInputManager>.Instance.request.possibleTargets.Contains(guID))
            {
                throw new Exception("Impossible guID Input with ID: " + guID);
            }
            else
            {
                if (SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets.Contains(guID))
                {
                    SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets.Remove(guID);
                    return false;
                }
                else
                {
                    SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets.Add(guID);
                    // An activation request is answered immediately once this pick leaves exactly
                    // one id in the list.
                    CheckForResponse();
                }
            }
        }
        else if (SingletonMonobehaviour<DuelInputManager>.Instance.selectRequest != null)
        {
            if (!SingletonMonobehaviour<DuelInputManager>.Instance.selectRequest.possibleTargets.Contains(guID))
            {
                throw new Exception("Impossible guID Input with ID: " + guID);
            }
            else
            {
                if (SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets.Contains(guID))
                {
                    SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets.Remove(guID);
                    // Deselecting reopens the full candidate set: listeners and the dimmer get all
                    // possible targets again, and confirm is re-evaluated. Example with count 2
                    // and targets {5,7,9}: after picking 5 and 7, picking 7 again leaves [5],
                    // restores {5,7,9} and disables confirm.
                    SelectRequestDelegate(SingletonMonobehaviour<DuelInputManager>.Instance.selectRequest.possibleTargets);

                    List<int> highlightedIds = new List<int>();
                    highlightedIds.AddRange(SingletonMonobehaviour<DuelInputManager>.Instance.selectRequest.possibleTargets);
                    if (Creature.activeCreature != null) {
                        highlightedIds.Add(Creature.activeCreature.generalUnitID);
                    }
                    ScreenDimmer.ScreenDim(true, highlightedIds);

                    SingletonMonobehaviour<CreatureManager>.Instance.wrapper.selectCheck.interactable = (SingletonMonobehaviour<DuelInputManager>.Instance.selectRequest.count == SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets.Count);
                    return false;
                }
                else
                {
                    SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets.Add(guID);

                    // Selection picks never send anything here. The response goes out when
                    // CheckForResponse runs, which LocalCheckForResponse exposes.
                    SingletonMonobehaviour<CreatureManager>.Instance.wrapper.selectCheck.interactable = (SingletonMonobehaviour<DuelInputManager>.Instance.selectRequest.count == SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets.Count);

                    // Once count is reached, the highlight narrows to the chosen ids plus the
                    // active creature, and listeners receive only the chosen ids. Example: with
                    // count 2, picking 5 then 7 gives listeners [5,7].
                    if (SingletonMonobehaviour<DuelInputManager>.Instance.selectRequest.count == SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets.Count)
                    {
                        List<int> highlightedIds = new List<int>();
                        highlightedIds.AddRange(SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets);
                        if (Creature.activeCreature != null) {
                            highlightedIds.Add(Creature.activeCreature.generalUnitID);
                        }
                        ScreenDimmer.ScreenDim(true, highlightedIds);

                        SelectRequestDelegate(SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets);
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Instance wrapper around the private static CheckForResponse, so code outside the class can
    /// trigger the send check.
    /// </summary>
    public void LocalCheckForResponse() {
        CheckForResponse();
    }

    /// <summary>
    /// Sends at most one response per call. The activation branch needs exactly one pick, and the
    /// selection branch needs picks equal to count; otherwise nothing happens.
    /// </summary>
    private static void CheckForResponse()
    {
        if (SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets.Count == 1 && SingletonMonobehaviour<DuelInputManager>.Instance.request != null)
        {
            RPC_DS_Action_InputResponse responseRPC = new RPC_DS_Action_InputResponse(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, SingletonMonobehaviour<DuelInputManager>.Instance.request, SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets);
            LIVE_TCP_Connection_DS.instance.Send(responseRPC, false);
            SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets.Clear();
            SingletonMonobehaviour<DuelInputManager>.Instance.request = null;
            // Passing a freshly constructed request runs OnInputRequest's clearing branch, unless
            // that object's receiver id equals the local player id.
            SingletonMonobehaviour<DuelInputManager>.Instance.OnInputRequest(new RPC_DS_Action_Request_ActivateGUID());
        }
        else if (SingletonMonobehaviour<DuelInputManager>.Instance.selectRequest != null && SingletonMonobehaviour<DuelInputManager>.Instance.selectRequest.count == SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets.Count)
        {
            RPC_DS_Action_InputResponse responseRPC = new RPC_DS_Action_InputResponse(RPC_LS_ClientDatabaseInit.instance.playerData.playerId, SingletonMonobehaviour<DuelInputManager>.Instance.selectRequest, SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets);
            LIVE_TCP_Connection_DS.instance.Send(responseRPC, false);
            SingletonMonobehaviour<CreatureManager>.Instance.wrapper.selectCheck.gameObject.SetActive(false);
            SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets.Clear();
            SingletonMonobehaviour<DuelInputManager>.Instance.selectRequest = null;
            // Calling without an rpc undims the screen and sends SelectRequestDelegate listeners
            // an empty list.
            SingletonMonobehaviour<DuelInputManager>.Instance.OnSelectRequest();
        }

    }


    /// <summary>
    /// Drops a pending selection without sending a response, hiding confirm and clearing picks. It
    /// does nothing when no selection is pending.
    /// </summary>
    public static void AbortSelection()
    {
        if (SingletonMonobehaviour<DuelInputManager>.Instance.selectRequest != null)
        {
            SingletonMonobehaviour<CreatureManager>.Instance.wrapper.selectCheck.gameObject.SetActive(false);
            SingletonMonobehaviour<DuelInputManager>.Instance.selectedTargets.Clear();
            SingletonMonobehaviour<DuelInputManager>.Instance.selectRequest = null;
            SingletonMonobehaviour<DuelInputManager>.Instance.OnSelectRequest();
        }
    }

    /// <summary>
    /// Forgets the peek request and, through OnPeekRequest with no rpc, undims the screen and sends
    /// peek listeners an empty list.
    /// </summary>
    public static void AbortPeek() {
        if (SingletonMonobehaviour<DuelInputManager>.Instance.peekRequest != null) {
            SingletonMonobehaviour<DuelInputManager>.Instance.peekRequest = null;
            SingletonMonobehaviour<DuelInputManager>.Instance.OnPeekRequest();
        }
    }


}
