/*
 * Queues duel actions received from the network and dispatches them one at a time to typed
 * listeners. OnDuelActionReceived inserts each action by priority and starts DuelActionCoroutine
 * if it is not already running. The coroutine waits for animations to go idle, unless the head's
 * priority outranks the last action's block, then calls HandleAction through reflection.
 * ActionEventProvider instances, created on demand by GetActionEvent, hold the per-action events
 * that listeners subscribe to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class DuelManager
{
    /// <summary>
    /// Pending actions, head first. OnDuelActionReceived keeps them ordered, and only
    /// DuelActionCoroutine removes them.
    /// </summary>
    public static List<RPC_DS_Action> actions = new List<RPC_DS_Action>();
    static RPC_DS_Action lastAction = null;
    public static RPC_DS_Loop_Init init;
    /// <summary>
    /// Prevents a second coroutine from starting; it is reset when the queue drains.
    /// </summary>
    private static bool actionCoroutineActive = false;
    public static bool gotDisconnect = false;
    private static DuelInputManager inputManager;
    
    public static int actionCount {
        get {
            return actions.Count;
        }
    }
        
    /// <summary>
    /// One provider exists per pair of RPC type T and action id. instances is static per closed
    /// generic type, so providers for different T live in separate lists.
    /// </summary>
    public class ActionEventProvider<T> where T : RPC_DS_Action {

        public static List<ActionEventProvider<T>> instances = new List<ActionEventProvider<T>>();

        public event ActionDelegate<T> ActionEvent = delegate { };
        private RPC_DATA_DS_ACTION m_actionType;

        public string typeName;

        public ActionEventProvider(RPC_DATA_DS_ACTION rpcType)
        {
            m_actionType = rpcType;
            instances.Add(this);
            typeName = typeof(T).ToString();
        }

        public RPC_DATA_DS_ACTION actionType {
            get {
                return m_actionType;
            }
        }

        public void callEvent(RPC_DS_Action rpc)
        {
            // The action id check filters calls, and the as-cast yields null for an rpc that is
            // not a T.
            if (rpc.action == actionType)
            {
                this.ActionEvent(rpc as T);
            }
        }

        public void CheckForRPC(RPC_DS_Action rpc)
        {
            callEvent(rpc);
        }
    }

    public static void Init()
    {
        NetworkResponseManager.GetRPCEvent<RPC_DS_Action>(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION).GenericRPCEvent += OnDuelActionReceived;
        actions.Clear();
        // Clears only the list for T = RPC_DS_Action. Lists for other T keep their providers and
        // subscribers.
        ActionEventProvider<RPC_DS_Action>.instances.Clear();
    }

    public static void Clear()
    {
        NetworkResponseManager.GetRPCEvent<RPC_DS_Action>(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION).GenericRPCEvent -= OnDuelActionReceived;
    }

    private static void OnDuelActionReceived(RPC_DS_Action rpc)
    {
        if(rpc.action == RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_ENDOFMATCH) {
            // Set on receipt, before the action itself is dispatched.
            matchEnded = true;
        }

        // Walks back from the tail past every action whose priorityBlock is below the new
        // priority, and inserts before them; ties and lower priorities go to the end. Example:
        // blocks [5,1,2] and priority 3 give index 1, so the queue becomes [5,new,1,2].
        int myIndex = actions.Count;
        for (int i = actions.Count-1; i >= 0; i--) {
            if(rpc.priority > actions[i].priorityBlock) {
                myIndex = i;
            } else {
                break;
            }
        }
        actions.Insert(myIndex, rpc);

        if (!actionCoroutineActive)
        {
            actionCoroutineActive = true;
            SingletonMonobehaviour<GameInitializer>.Instance.StartCoroutine(DuelActionCoroutine());
        }
    }

    private static IEnumerator DuelActionCoroutine()
    {
        while (actions.Count > 0)
        {
            // && binds tighter than ||, so the head runs in three cases: every animation check is
            // idle, nothing has run yet, or its priority exceeds the last action's priorityBlock
            // whatever the animations.
            if (DuelAbilityManager.abilityVisualizations.Count == 0
                && DuelMoveGUIDManager.movesRunning == 0
                && Monster.currentlyRevealedMonster == 0
                && SingletonMonobehaviour<CreatureManager>.Instance != null
                && SingletonMonobehaviour<CreatureManager>.Instance.animStartFinished
                && !TurnManager.isAnimationPlaying && !TurnManager.isTurnEndAnimationPlaying
                && !CreatureManager.isPairAnimationActive
                || lastAction == null || lastAction.priorityBlock < actions[0].priority)
            {

                // executes a::HandleAction<T>() with T = a.GetType()
                MethodInfo methodInfo = typeof(DuelManager).GetMethod("HandleAction").MakeGenericMethod(actions[0].GetType());
                // Reflection is needed because listeners subscribe under the concrete RPC type.
                // Calling HandleAction<RPC_DS_Action> directly would search the base-type provider
                // list instead.
                methodInfo.Invoke(null, new object[] { actions[0] });
                lastAction = actions[0];
                actions.RemoveAt(0);
            }
            // At most one action is dispatched per frame.
            yield return new WaitForEndOfFrame();
        }
        actionCoroutineActive = false;
    }

    public static void HandleAction<T>(RPC_DS_Action rpc) where T : RPC_DS_Action
    {
        DuelManager.GetActionEvent<T>(rpc.action).callEvent(rpc);
    }

    static public ActionEventProvider<T> GetActionEvent<T>(RPC_DATA_DS_ACTION action) where T : RPC_DS_Action
    {
        // Linear search. A miss creates and registers a provider, so subscribing before any action
        // arrives works and later calls return that same instance.
        for (int i = 0; i < ActionEventProvider<T>.instances.Count; i++)
        {
            if (ActionEventProvider<T>.instances[i].actionType == action)
            {
                return ActionEventProvider<T>.instances[i];
            }
        }
        ActionEventProvider<T> newEvent = new ActionEventProvider<T>(action);
        return newEvent;
    }

    public static event InputRequestDelegate EventOnInputRequest = delegate { };

    public static void DuelInit(RPC_DS_Loop_Init rpc)
    {
        init = rpc;
        matchEnded = false;
        SingletonMonobehaviour<GameInitializer>.Instance.StartCoroutine(DuelInit());
    }

    static IEnumerator DuelInit() {
        // The menu state changes only after particle loading has finished.
        yield return SingletonMonobehaviour<GameInitializer>.Instance.StartCoroutine(DuelAbilityManager.LoadDuelParticle());
        FinishDuelLoad();
    }

    static void FinishDuelLoad() {
        BaseManager<DUEL_MENU_STATE>.ChangeStateTo(DUEL_MENU_STATE.DUEL);
    }

    /// <summary>
    /// Returns the fusion data of the champion belonging to whichever init player matches the id.
    /// The unit must be a Creature, or the cast throws.
    /// </summary>
    public static CreatureFusionData GetChampionFusionDataForPlayer(uint idPlayer)
    {
        if (idPlayer == init.p1.id)
        {
            return ((Creature)GeneralUnit.GetGeneralUnit(init.p1.champion.GUID, true)).mFusionData;
        }
        else if (idPlayer == init.p2.id)
        {
            return ((Creature)GeneralUnit.GetGeneralUnit(init.p2.champion.GUID, true)).mFusionData;
        }
        else
        {
            // An id matching neither player logs an error and throws.
            Debug.LogError("InitCreatureInfo: error - playerID ! p1 || P2");
            throw new NullReferenceException();
        }
    }

    public static bool matchEnded = false;
}
