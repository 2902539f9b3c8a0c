/// <summary>
/// Handler taking one action RPC, typed as any RPC_DS_Action subtype.
/// </summary>
public delegate void ActionDelegate<T>(T rpc) where T : RPC_DS_Action;
