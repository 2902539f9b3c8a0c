/// <summary>
/// Handler receiving any RPC through its FL_RPCBase base type.
/// </summary>
public delegate void InternRPCDelegate(FL_RPCBase rpc);
