/*
 * Carries a player id and a name and writes them in that order after the base part, the id as four
 * bytes and the name as a string.
 */
using UnityEngine;

public class RPC_LS_Player_NameChange : RPCDirection_to_Client {

	private uint player_id;
	/// <summary>
	/// Defaults to empty, so the parameterless form writes an empty name.
	/// </summary>
	private string player_name = string.Empty;

	public RPC_LS_Player_NameChange( ) : base( FL_RPCTYPE.FL_RPCTYPE_LS_PLAYER_NAMECHANGE ) {}

	public RPC_LS_Player_NameChange( uint player_id, string player_name ) : base( FL_RPCTYPE.FL_RPCTYPE_LS_PLAYER_NAMECHANGE ) 
	{
		this.player_id = player_id;
		this.player_name = player_name;
	}

	public override byte[] getByteArray ()
	{
		RPC_Builder _builder = new RPC_Builder ();
		AddTo (_builder);
		_builder.Write_UINT4 (player_id);
		_builder.Write_STRING (player_name);
		_builder.FillSizePlaceholder();

		return _builder.GetStream ();
	}

	public override string getDataForDebugging ()
	{
		string dm = "RPC_LS_Player_NameChange:\n"; 
		dm += base.getDataForDebugging () + "\n";
		dm += "player_id=" + player_id + "\n";
		dm += "player_name=" + player_name + "\n";
		return dm;
	}
}
