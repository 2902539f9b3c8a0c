/*
 * Tests for NetworkResponseManager's static dispatch. A received RPC reaches only subscribers
 * keyed by its RPC type and subscribed with its class. A received-state reply also raises the
 * received event of the RPC it answers, and every duel action also reaches the generic duel-action
 * subscribers. The GUI lock counter reports only its transitions. Each test removes its handlers
 * before asserting, so a failing assert leaves none attached to the static events.
 */
using System.Collections.Generic;
using Xunit;

public class NetworkResponseManagerTests
{
    // As TCP_Base hands over a received RPC: by reflection, with the RPC's runtime class.
    static void Receive(FL_RPCBase rpc) => typeof(NetworkResponseManager).GetMethod("HandleRPCResponse")
        .MakeGenericMethod(rpc.GetType()).Invoke(null, new object[] { rpc });

    [Fact]
    public void AReceivedStateReachesOnlyTheSubscribersOfItsTypeAndClassAndTheReceivedEventOfItsRpc()
    {
        var got = new List<string>();
        // Five handlers record what reaches them; only the first and the fourth are expected to
        // fire.
        GenericRPCDelegate<RPC_Received_State> own = r => got.Add("own " + r.additional_value);
        GenericRPCDelegate<RPC_Received_State> otherType = r => got.Add("other type");
        GenericRPCDelegate<FL_RPCBase> otherClass = r => got.Add("other class");
        GenericReceiveDelegate craft = v => got.Add("craft " + (RPC_RECEIVE_STATE)v);
        GenericReceiveDelegate fusion = v => got.Add("fusion");
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += own;
        // otherType uses the right class under the wrong key, and otherClass the right key with
        // the base class; neither may fire.
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.FL_RPCTYPE_CS_CRAFT).GenericRPCEvent += otherType;
        NetworkResponseManager.GetRPCEvent<FL_RPCBase>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent += otherClass;
        NetworkResponseManager.GetReceivedEvent(FL_RPCTYPE.FL_RPCTYPE_CS_CRAFT).GenericReceivedEvent += craft;
        NetworkResponseManager.GetReceivedEvent(FL_RPCTYPE.FL_RPCTYPE_CS_FUSION).GenericReceivedEvent += fusion;

        // The state answers a craft RPC, so the craft received event gets its receive_state while
        // the fusion event gets nothing.
        Receive(new RPC_Received_State
        {
            receive_state = RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NOT_ENOUGHT_RESOURCES, received_rpc = FL_RPCTYPE.FL_RPCTYPE_CS_CRAFT, additional_value = 7
        });

        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= own;
        NetworkResponseManager.GetRPCEvent<RPC_Received_State>(FL_RPCTYPE.FL_RPCTYPE_CS_CRAFT).GenericRPCEvent -= otherType;
        NetworkResponseManager.GetRPCEvent<FL_RPCBase>(FL_RPCTYPE.RPCTYPE_RECEIVED_STATE).GenericRPCEvent -= otherClass;
        NetworkResponseManager.GetReceivedEvent(FL_RPCTYPE.FL_RPCTYPE_CS_CRAFT).GenericReceivedEvent -= craft;
        NetworkResponseManager.GetReceivedEvent(FL_RPCTYPE.FL_RPCTYPE_CS_FUSION).GenericReceivedEvent -= fusion;
        Assert.Equal(new[] { "own 7", "craft RPC_RECEIVE_STATE_ERROR_NOT_ENOUGHT_RESOURCES" }, got);
    }

    [Fact]
    public void EveryDuelActionAlsoReachesTheDuelActionSubscribersOnce()
    {
        // RPC_DS_Action_TurnStart: header (u8 type | u32 size | u32 timestamp) | u8 action | u32 performer | u32 receiver | u8 turn.
        var b = new RPC_Builder();
        // Size 19 counts the whole frame: 1 + 4 + 4 header bytes, then 1 + 4 + 4 + 1 body bytes,
        // with 5 as performer, 6 as receiver and turn 3.
        b.Write_UINT1((byte)FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_TURN_START); b.Write_UINT4(19); b.Write_UINT4(0);
        b.Write_UINT1((byte)RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_START); b.Write_UINT4(5); b.Write_UINT4(6); b.Write_UINT1(3);
        // The type byte selects the subclass, so the result is a TurnStart whose mTurn is 3.
        FL_RPCBase turnStart = RPCFabrik.createFromStream(b.GetStream());
        // A base action with no subclass, to show that the duel event fires for it too.
        var plain = new RPC_DS_Action(RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_DUELNOTFOUND, 5);

        var got = new List<object>();
        GenericRPCDelegate<RPC_DS_Action_TurnStart> own = r => got.Add("turn " + r.mTurn);
        GenericRPCDelegate<RPC_DS_Action> duel = r => got.Add(r);
        NetworkResponseManager.GetRPCEvent<RPC_DS_Action_TurnStart>(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_TURN_START).GenericRPCEvent += own;
        NetworkResponseManager.GetRPCEvent<RPC_DS_Action>(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION).GenericRPCEvent += duel;

        Receive(turnStart);
        Receive(plain);

        NetworkResponseManager.GetRPCEvent<RPC_DS_Action_TurnStart>(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_TURN_START).GenericRPCEvent -= own;
        NetworkResponseManager.GetRPCEvent<RPC_DS_Action>(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION).GenericRPCEvent -= duel;
        // TurnStart reaches its own handler first and then the duel handler, while the plain
        // action reaches only the duel handler; each object appears once.
        Assert.Equal(new object[] { "turn 3", turnStart, plain }, got);
    }

    /// <summary>
    /// The while loop first drains any lock left by other tests, so the counter starts at zero.
    /// </summary>
    [Fact]
    public void TheGuiLockCountsWaitingSendsNeverGoesBelowZeroAndReportsOnlyItsFlips()
    {
        while (NetworkResponseManager.isGuiLocked()) NetworkResponseManager.decreaseGuiLockCounter();
        var flips = new List<bool>();
        GUILockDelegate onFlip = locked => flips.Add(locked);
        NetworkResponseManager.EventOnGUILocked += onFlip;

        // Traced: 0→1 flips to locked; 1→2 and 2→1 stay locked with no event; 1→0 flips to free.
        // The extra decrease stays at 0 with no event, 0→1 flips again, and the final 1→0 flips
        // back, four flips in all.
        NetworkResponseManager.increaseGuiLockCounter();
        NetworkResponseManager.increaseGuiLockCounter();
        NetworkResponseManager.decreaseGuiLockCounter();
        bool lockedWithOneLeft = NetworkResponseManager.isGuiLocked();
        NetworkResponseManager.decreaseGuiLockCounter();
        NetworkResponseManager.decreaseGuiLockCounter();
        bool lockedAfterExtraDecrease = NetworkResponseManager.isGuiLocked();
        NetworkResponseManager.increaseGuiLockCounter();
        bool lockedAgain = NetworkResponseManager.isGuiLocked();
        NetworkResponseManager.decreaseGuiLockCounter();

        NetworkResponseManager.EventOnGUILocked -= onFlip;
        Assert.Equal((true, false, true), (lockedWithOneLeft, lockedAfterExtraDecrease, lockedAgain));
        Assert.Equal(new[] { true, false, true, false }, flips);
    }
}
