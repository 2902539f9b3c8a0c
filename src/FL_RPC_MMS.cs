using UnityEngine;
///
/// Message (From Server to Client)
///
public class RPC_MMS_ConnectionData_DS: RPCDirection_to_Client
{

	public string		ip=string.Empty;    		///< ip address to connect to the gameserver 
	public int		port;	    							///< port to connect to the gameserver 
	public uint			idDuel; 				///< id of the room to enter
	
	 public RPC_MMS_ConnectionData_DS( ) : base(FL_RPCTYPE.FL_RPCTYPE_MMS_CONNECTIONDATA_DS){
 
	}
	
	public  RPC_MMS_ConnectionData_DS(byte[] stream) :base(stream){
		
		// Fields are read in the exact order and widths the server writes them, so reordering or
		// changing a width shifts every later field.
		ip	 							= builder.Read_STRING();
		// The port arrives as a two-byte value, so it fits any port number without sign trouble in
		// the wider int field.
		port 							= builder.Read_UINT2();            
		idDuel 			                = builder.Read_UINT4();
	}
	
	public override string getDataForDebugging () {
		string str = "RPC_MMS_ConnectionData_DS:\n";
		str += "ip="+ip+" port="+port+" idDuel="+idDuel+"\n";
		return(str);
	}
}

///Message (From Server to Client)
public class RPC_MMS_Client_Connect_Response : RPCDirection_to_Client {
	/// <summary>
	/// Instantiate a new RPC_MMS_Client_Connect_Response object
	/// </summary>
	public RPC_MMS_Client_Connect_Response( ) : base(FL_RPCTYPE.FL_RPCTYPE_MMS_CLIENT_CONNECT_RESPONSE){
  	}
	
	/// <summary>
	/// initialize the object with a byte stream. (Deserialisation)
	/// </summary>
	public  RPC_MMS_Client_Connect_Response(byte[] stream) :base(stream){
		
		// The read order here is the wire layout of this response, and each read advances the
		// shared builder, so the order must match the server exactly.
		idPlayer 					= builder.Read_UINT4();
		playerName					= builder.Read_STRING();
		// The deck type travels as one byte and is cast straight to the enum, so values outside
		// the enum still arrive as raw numbers.
		deckType					= (DECK_TYPE)builder.Read_UINT1();
		setID 		 				= builder.Read_UINT4();
		customDeckName 				= builder.Read_STRING();
		customDeckChampionId		= builder.Read_UINT2();
		mElo						= builder.Read_UINT2();	
		mHightlight					= (LEADERBOARD_ENTRY_HIGHTLIGHT_COMBAT)builder.Read_UINT1();
		level						= builder.Read_UINT1();
		
		// Only the local player's own connect response updates the stored Elo, so responses for
		// other players leave it untouched.
		if ( idPlayer == RPC_LS_ClientDatabaseInit.instance.playerData.playerId )
		{
			RPC_LS_ClientDatabaseInit.instance.playerData.mLeaderboard.mCurrentElo		= mElo;
		}
	}
	
	/// Data
	public uint			idPlayer;       	        ///< ID of the player
	public string		playerName=string.Empty; 	///< Name that the client wants to use ingame
	public DECK_TYPE	deckType;	    			///< The deck the client wants to use (1 DestinyBase/ 2 CustomDecks)
	public uint 		setID;						///< An other time it has to be set to 0 (is not working yet for custom decks)
	public string		customDeckName	 =string.Empty;					///< to analyse the erorrs
	public int			customDeckChampionId;											///< to analyse the erorrs
	public ushort		mElo;															///< Elo of the player in combat
	public LEADERBOARD_ENTRY_HIGHTLIGHT_COMBAT	mHightlight;								///< Highlight of the player in combat
	public int          level;

	/// <summary>
	/// send all the informations as string to the console
	/// </summary>
	public override string getDataForDebugging () {
		string str = "RPC_MMS_Client_Connect_Response:\n";
		str += 		"RPC_SIZE="+RPC_SIZE+"\n";
		str += 		"idPlayer=\""+idPlayer+"\"\n";
		str += 		"playerName=\""+playerName+"\"\n";
		str += 		"deckType="+deckType+"\n";
		str += 		"setID="+setID+"\n";
		str += 		"customDeckName=\""+customDeckName+"\"\n";
		str += 		"customDeckChampionId="+customDeckChampionId+"\n";
		str += 		"mElo="+mElo+"\n";
		str += 		"mHightlight="+mHightlight+"\n";
		str += 		"level="+level+"\n";
		return(str);
	}
}
