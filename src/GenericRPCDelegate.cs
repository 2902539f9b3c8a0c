/// <summary>
/// Handler for one RPC, typed as any FL_RPCBase subtype.
/// </summary>
public delegate void GenericRPCDelegate<T>(T rpc) where T : FL_RPCBase;
