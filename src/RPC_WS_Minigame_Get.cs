/// <summary>
/// Client-to-server request carrying a player id and a longitude/latitude pair. The second
/// constructor takes the player id from RPC_LS_ClientDatabaseInit.instance, so that object has to
/// be set up first. getByteArray writes the base header, then the id as four bytes and each
/// coordinate as an eight-byte double.
/// </summary>
public class RPC_WS_Minigame_Get :RPCDirection_to_Server
{
	uint idPlayer =0;
	double lon = 0;
	double lat = 0;
	
	public RPC_WS_Minigame_Get() : base( FL_RPCTYPE.FL_RPCTYPE_WS_MINIGAME_GET, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT )	
	{
	}
	
	public RPC_WS_Minigame_Get(double lon,double lat) : base( FL_RPCTYPE.FL_RPCTYPE_WS_MINIGAME_GET, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT )
	{
		   idPlayer = RPC_LS_ClientDatabaseInit.instance.playerData.playerId;
		   this.lon = lon;
		   this.lat = lat;
	}
	
	public override byte[] getByteArray()
	{
		RPC_Builder b = new RPC_Builder();
		
		this.AddTo(b);
		
		b.Write_UINT4(this.idPlayer);
        b.Write_DOUBLE8(this.lon);
        b.Write_DOUBLE8(this.lat);
		
		b.FillSizePlaceholder();
		return b.GetStream();
	}
	
    public override string getDataForDebugging()
    {
        string s = "RPC_WS_Minigame_Get:\n";
        s += "idPlayer=" + this.idPlayer + "\n";
        s += "lon=" + this.lon + "\n";
        s += "lat=" + this.lat + "\n";

        return s;
    }
}
