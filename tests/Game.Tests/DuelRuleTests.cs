/*
 * Two tests drive DuelManager and GeneralUnit directly in the engine host. The first feeds six
 * duel actions through NetworkResponseManager and checks which ran and which still wait, in what
 * order. The second registers units by GUID, renumbers, replaces and destroys them, and toggles
 * their buttons through DuelInputManager's input requests. Each test begins and ends with
 * EngineHost.Reset because the queue, the registry and the game objects outlive a single test.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the duel jobs rest on: DuelManager's action queue (ordered by priority, held while the
/// last action blocks) and the GeneralUnit registry with the input requests that make units
/// tappable.
/// </summary>
public class DuelRuleTests
{
    [Fact]
    public void ActionsQueueByPriorityAndWaitBehindABlockingAction()
    {
        EngineHost.Reset();
        // GameInitializer hosts the queue's coroutine; disabled, its own start-up does not run.
        new GameObject("GameInitializer").AddComponent<GameInitializer>().enabled = false;
        DuelManager.Init();
        List<string> handled = new List<string>();
        // Only these two actions have subscribers, so the handled list shows exactly which of the
        // six were dispatched, and in what order.
        DuelManager.GetActionEvent<RPC_DS_Action_TurnStart>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_START).ActionEvent += rpc => handled.Add("turn start");
        DuelManager.GetActionEvent<RPC_DS_Action_TimeLeft_Response>(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TIMELEFT_RESPONSE).ActionEvent += rpc => handled.Add("time left");

        // No duel board: only the first action and those whose priority beats the last one's block run.
        foreach (RPC_DS_Action action in new RPC_DS_Action[] { new RPC_DS_Action_TurnStart(), new RPC_DS_Action_ModifyHP(), new RPC_DS_Action_MoveGUID(),
            new RPC_DS_Action_TimeLeft_Response(20), new RPC_DS_Action_Request_ActivateGUID(), new RPC_DS_Action_MinionsInStack() })
        {
            NetworkResponseManager.HandleRPCResponse(action);
        }
        // Three frames give the coroutine time to dispatch whatever it will; everything else must
        // still be queued afterwards.
        EngineHost.RunFrames(3);

        Assert.Equal(new[] { "turn start", "time left" }, handled);
        List<RPC_DATA_DS_ACTION> waiting = DuelManager.actions.ConvertAll(a => a.action);
        // The waiting list keeps arrival order, except that MinionsInStack sits ahead of the
        // ActivateGUID request that arrived before it, so the queue is sorted by priority and not
        // by arrival.
        Assert.Equal(new[] { RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MODIFY_HP, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MOVEGUID,
            RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_MINIONSINSTACK, RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_INPUTREQUEST_ACTIVATEGUID }, waiting);
        // Emptying the static queue keeps the still-waiting actions from reaching later tests.
        DuelManager.Clear();
        DuelManager.actions.Clear();
        EngineHost.Reset();
    }

    [Fact]
    public void UnitsAreFoundByTheirGUIDUntilReplacedOrDestroyedAndOnlyRequestedTargetsAreTappable()
    {
        EngineHost.Reset();
        RPC_LS_ClientDatabaseInit.instance = new RPC_LS_ClientDatabaseInit();
        RPC_LS_ClientDatabaseInit.instance.playerData.playerId = 7;
        DuelInputManager input = new GameObject("DuelInputManager").AddComponent<DuelInputManager>();
        GeneralUnit first = Unit("first", 40), second = Unit("second", 41);
        Assert.Same(first, GeneralUnit.GetGeneralUnit(40));

        // Setting the ID moves the registration, so the old GUID finds nothing and the new one
        // finds the same unit.
        first.generalUnitID = 42;
        Assert.Null(GeneralUnit.GetGeneralUnit(40));
        Assert.Same(first, GeneralUnit.GetGeneralUnit(42));

        RPC_DS_Action_Request_ActivateGUID request = new RPC_DS_Action_Request_ActivateGUID { mIDReceiver = 7 };
        request.possibleTargets.Add(41);
        input.OnInputRequest(request);
        Assert.False(first.GetComponent<Button>().interactable);
        Assert.True(second.GetComponent<Button>().interactable);
        // A request for another receiver switches the targets off again instead of leaving them
        // tappable.
        request.mIDReceiver = 8;
        input.OnInputRequest(request);
        Assert.False(second.GetComponent<Button>().interactable);

        GeneralUnit later = Unit("later", 41);
        Assert.Same(later, GeneralUnit.GetGeneralUnit(41));
        Object.Destroy(second.gameObject);
        Object.Destroy(first.gameObject);
        // Destroy takes effect only once a frame has run. Destroying the older unit with GUID 41
        // must not remove the newer unit's registration under that GUID.
        EngineHost.RunFrames(1);
        Assert.Same(later, GeneralUnit.GetGeneralUnit(41));
        Assert.Null(GeneralUnit.GetGeneralUnit(42));
        EngineHost.Reset();
    }

    /// <summary>
    /// The Button is needed because input requests switch a unit through its interactable flag.
    /// </summary>
    static GeneralUnit Unit(string name, int guid)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<Button>();
        GeneralUnit unit = go.AddComponent<GeneralUnit>();
        unit.generalUnitID = guid;
        return unit;
    }
}
