/// <summary>
/// Serializes the client's connect request: after the base part, the player id as four bytes, then
/// the deck type and deck id as one byte each. The parameterless constructor leaves idDeck at 0,
/// while the other constructor defaults it to 1.
/// </summary>
public class RPC_MMS_Client_Connect : RPCDirection_to_Server {

	private uint idPlayer = 0;
	private DECK_TYPE deckType = DECK_TYPE.FIGHTLINGS;
	private int idDeck = 0;

	public RPC_MMS_Client_Connect() : base( FL_RPCTYPE.FL_RPCTYPE_MMS_CLIENT_CONNECT, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT ) {}

	public RPC_MMS_Client_Connect( uint idPlayer, DECK_TYPE deckType = DECK_TYPE.FIGHTLINGS, int idDeck = 1 ) : base( FL_RPCTYPE.FL_RPCTYPE_MMS_CLIENT_CONNECT, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT ) 
	{
		this.idPlayer = idPlayer;
		this.deckType = deckType;
		this.idDeck = idDeck;
	}

	/// <summary>
	/// Unlike the other messages, this debug text leaves out the base class part.
	/// </summary>
	public override string getDataForDebugging ()
	{
		string dm = "RPC_MMS_Client_Connect:\n";
		dm += "idPlayer=" + idPlayer + "\n";
		dm += "deckType=" + deckType + "\n";
		dm += "idDeck=" + idDeck + "\n";
		return dm;
	}
	public override byte[] getByteArray ()
	{
		RPC_Builder _builder = new RPC_Builder ();
		AddTo (_builder);

		_builder.Write_UINT4 (idPlayer);
		_builder.Write_UINT1 ((byte) deckType);
		// The byte casts send only the low 8 bits of deckType and idDeck.
		_builder.Write_UINT1 ((byte) idDeck);

		_builder.FillSizePlaceholder();

		return _builder.GetStream ();
	}
}
