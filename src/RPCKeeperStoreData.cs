/// <summary>
/// Pairs a target server with the builder holding one stored RPC's bytes, and RPCKeeper keeps and
/// persists a list of these pairs. The derived RPCKeeperLoadedData adds the RPC rebuilt from those
/// bytes, for inspection and for passing back to RPCKeeper.Remove.
/// </summary>
public class RPCKeeperStoreData
{
    public FL_SERVER s;
    public RPC_Builder b;
    
    public RPCKeeperStoreData()
    {
        s = FL_SERVER.FL_SERVER_INVALIDE;
        b = new RPC_Builder();
    }
    
    public RPCKeeperStoreData(FL_SERVER s, RPC_Builder b)
    {
        this.s = s;
        this.b = b;
    }
}

public class RPCKeeperLoadedData : RPCKeeperStoreData
{
    public FL_RPCBase rpc;
    
    public RPCKeeperLoadedData()
    {
    }
    
    public RPCKeeperLoadedData(FL_SERVER s, RPC_Builder b,FL_RPCBase rpc):base(s,b)
    {
        this.rpc = rpc;
    }
}
