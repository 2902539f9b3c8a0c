using System.Collections.Generic;

/// <summary>
/// Event bus for received RPCs and the counter behind the GUI lock. Providers are made on first
/// request and keyed by the pair (type id, payload class), so the same id can have providers for
/// different classes. The connections hand every received RPC to HandleRPCResponse on the main
/// thread.
/// </summary>
public static class NetworkResponseManager
{
    private static int _guiLockCounter = 0;

    /// <summary>
    /// Raised with true when the first waiting send locks the GUI and with false when the last
    /// answer unlocks it.
    /// </summary>
    public static event GUILockDelegate EventOnGUILocked = delegate { };

    public class RPCEventProvider<T> where T : FL_RPCBase
    {
        /// <summary>
        /// Static per closed generic type, so each payload class has its own table.
        /// </summary>
        public static Dictionary<FL_RPCTYPE, RPCEventProvider<T>> instances = new Dictionary<FL_RPCTYPE, RPCEventProvider<T>>();

        public event GenericRPCDelegate<T> GenericRPCEvent = delegate { };

        public void callEvent(T rpc)
        {
            GenericRPCEvent(rpc);
        }
    }

    public class ReceivedEventProvider
    {
        public static Dictionary<FL_RPCTYPE, ReceivedEventProvider> instances = new Dictionary<FL_RPCTYPE, ReceivedEventProvider>();

        public event GenericReceiveDelegate GenericReceivedEvent = delegate { };

        public void callEvent(int value)
        {
            GenericReceivedEvent(value);
        }
    }

    /// <summary>
    /// Never returns null; subscribing before the first message of that type works.
    /// </summary>
    public static RPCEventProvider<T> GetRPCEvent<T>(FL_RPCTYPE type) where T : FL_RPCBase
    {
        RPCEventProvider<T> provider;
        if (!RPCEventProvider<T>.instances.TryGetValue(type, out provider))
        {
            provider = new RPCEventProvider<T>();
            RPCEventProvider<T>.instances[type] = provider;
        }
        return provider;
    }

    /// <summary>
    /// The provider raised with the receive_state of each RPC_Received_State that answers the
    /// given type.
    /// </summary>
    public static ReceivedEventProvider GetReceivedEvent(FL_RPCTYPE type)
    {
        ReceivedEventProvider provider;
        if (!ReceivedEventProvider.instances.TryGetValue(type, out provider))
        {
            provider = new ReceivedEventProvider();
            ReceivedEventProvider.instances[type] = provider;
        }
        return provider;
    }

    /// <summary>
    /// Called by reflection from TCP_Base with T = the runtime class of rpc; it must stay public,
    /// static and the only method of this name. Every duel action, whatever its own type id and
    /// class, also reaches the (DS_ACTION, RPC_DS_Action) listeners, which is where DuelManager
    /// queues them.
    /// </summary>
    public static void HandleRPCResponse<T>(T rpc) where T : FL_RPCBase
    {
        TCP_Client.OnRPCReceived(rpc);

        GetRPCEvent<T>(rpc.typ).callEvent(rpc);

        RPC_DS_Action action = rpc as RPC_DS_Action;
        if (action != null && (typeof(T) != typeof(RPC_DS_Action) || rpc.typ != FL_RPCTYPE.FL_RPCTYPE_DS_ACTION))
        {
            GetRPCEvent<RPC_DS_Action>(FL_RPCTYPE.FL_RPCTYPE_DS_ACTION).callEvent(action);
        }

        RPC_Received_State state = rpc as RPC_Received_State;
        if (state != null)
        {
            GetReceivedEvent(state.received_rpc).callEvent((int)state.receive_state);
        }
    }

    public static void increaseGuiLockCounter()
    {
        _guiLockCounter++;
        if (_guiLockCounter == 1)
        {
            EventOnGUILocked(true);
        }
    }

    /// <summary>
    /// Every received frame lowers the counter, answers to sends that did not wait included, so
    /// it stops at 0.
    /// </summary>
    public static void decreaseGuiLockCounter()
    {
        if (_guiLockCounter == 0)
        {
            return;
        }

        _guiLockCounter--;
        if (_guiLockCounter == 0)
        {
            EventOnGUILocked(false);
        }
    }

    public static bool isGuiLocked()
    {
        return _guiLockCounter > 0;
    }
}
