/// <summary>
/// Client-to-server request carrying a player id and a position, exposed as public fields.
/// getByteArray writes the base header, a four-byte id, then longitude and latitude as eight-byte
/// doubles. The debug text begins with the base class's own output.
/// </summary>
public class RPC_WS_Spawnables_Get :RPCDirection_to_Server
{
    public uint player_id = 0;
    public double pos_lon = 0, pos_lat = 0;

	public RPC_WS_Spawnables_Get() : base( FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_GET, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT )	
	{
	}
	
	public RPC_WS_Spawnables_Get(uint player_id, double pos_lon, double pos_lat) : base( FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_GET, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT )
	{
        this.player_id = player_id;
        this.pos_lon = pos_lon;
        this.pos_lat = pos_lat;
	}
	
	public override byte[] getByteArray()
	{
		RPC_Builder b = new RPC_Builder();
		
		this.AddTo(b);
		
		b.Write_UINT4(this.player_id);
		b.Write_DOUBLE8(this.pos_lon);
		b.Write_DOUBLE8(this.pos_lat);
		
		b.FillSizePlaceholder();
		return b.GetStream();
	}

    public override string getDataForDebugging()
    {
        string s = base.getDataForDebugging();
        s += "player_id=" + this.player_id + "\n";
        s += "pos_lon=" + this.pos_lon + "\n";
        s += "pos_lat=" + this.pos_lat + "\n";

        return s;
    }
}
