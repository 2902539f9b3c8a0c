/// <summary>
/// Client-to-server message with a player id and a position. getByteArray writes the base header
/// via AddTo, then the id as four bytes, then longitude and latitude as eight-byte doubles. The
/// parameterless constructor leaves all three fields at zero, and only the type distinguishes this
/// layout from the portal-open request's.
/// </summary>
public class RPC_WS_Player_Move : RPCDirection_to_Server
{
    uint player_id = 0;
    double pos_lon = 0, pos_lat = 0;

		
	/// <summary>
	/// This constructor uses the player-move type, like the other constructor.
	/// </summary>
	public RPC_WS_Player_Move() : base(FL_RPCTYPE.FL_RPCTYPE_WS_PLAYER_MOVE, RPC_CLIENT_CREATION_TYPE.CLIENT)
	{
	}
	
	public RPC_WS_Player_Move(uint player_id, double pos_lon, double pos_lat) : base(FL_RPCTYPE.FL_RPCTYPE_WS_PLAYER_MOVE, RPC_CLIENT_CREATION_TYPE.CLIENT)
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
        string s = "RPC_WS_Player_Move:\n";
        s += "player_id=" + this.player_id + "\n";
        s += "pos_lon=" + this.pos_lon + "\n";
        s += "pos_lat=" + this.pos_lat + "\n";

        return s;
    }
}
