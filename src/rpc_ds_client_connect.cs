/// <summary>
/// Serializes the client's request to connect to the duel server. After the base header it writes
/// player id (4 bytes), deck type (1), deck id (1), duel id (4), rating (2) and level (1). The
/// casts cut deckType and idDeck down to one byte, so an idDeck of 257 is sent as 1.
/// </summary>
public class RPC_DS_Client_Connect : RPCDirection_to_Server
{
	public uint IDPlayer;
	public DECK_TYPE deckType;
	public int idDeck;
	public uint IDDuel;
	public ushort mElo;
	public byte level;

	public RPC_DS_Client_Connect() : base(FL_RPCTYPE.FL_RPCTYPE_DS_CLIENT_CONNECT, RPC_CLIENT_CREATION_TYPE.CLIENT)
	{
	}

	public RPC_DS_Client_Connect(uint IDPlayer, uint IDDuel, DECK_TYPE deckType = DECK_TYPE.FIGHTLINGS, int idDeck = 1, ushort elo = 0, byte level = 0) :
		base(FL_RPCTYPE.FL_RPCTYPE_DS_CLIENT_CONNECT, RPC_CLIENT_CREATION_TYPE.CLIENT)
	{
		this.IDPlayer = IDPlayer;
		this.deckType = deckType;
		this.idDeck = idDeck;
		this.IDDuel = IDDuel;
		this.mElo = elo;
		this.level = level;
	}

	public override byte[] getByteArray ()
	{
		RPC_Builder builder = new RPC_Builder ();
		AddTo (builder);

		builder.Write_UINT4 (IDPlayer);
		builder.Write_UINT1 ((byte)deckType);
		builder.Write_UINT1 ((byte)idDeck);
		builder.Write_UINT4 (IDDuel);
		builder.Write_UINT2 (mElo);
		builder.Write_UINT1 (level);

		builder.FillSizePlaceholder ();
		return builder.GetStream ();
	}
}
