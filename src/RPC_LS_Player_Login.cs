/*
 * Serializes the login request: the base part from AddTo, then Config.version as one byte, the
 * player id as four bytes, and the password after passing it through generateHashValueForPassword.
 * The debug text prints *** in place of the password.
 */
using UnityEngine;

/// <summary>
/// sets up the Player on the LS (login Server)
/// </summary>
public class RPC_LS_Player_Login : RPCDirection_to_Server {

	private int appVersion;
	private uint playerId;
	private string player_password;

	public RPC_LS_Player_Login() : base( FL_RPCTYPE.FL_RPCTYPE_LS_PLAYER_LOGIN, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT ) 
	{
		appVersion = Config.version;
		// The parameterless form sends player id 0 and an empty password.
		playerId = 0;
		player_password = string.Empty;
	}

	public RPC_LS_Player_Login( uint playerId, string player_password ) : base( FL_RPCTYPE.FL_RPCTYPE_LS_PLAYER_LOGIN, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT ) 
	{
		appVersion = Config.version;
		this.playerId = playerId;
		this.player_password = player_password;
	}

	public override byte[] getByteArray ()
	{
		RPC_Builder _builder = new RPC_Builder ();
		AddTo (_builder);
		// The byte cast keeps only the low 8 bits of Config.version.
		_builder.Write_UINT1( (byte) appVersion );
		_builder.Write_UINT4 (playerId);
		_builder.Write_STRING( generateHashValueForPassword( player_password ) );
		_builder.FillSizePlaceholder();

		return _builder.GetStream ();
	}

	public override string getDataForDebugging ()
	{
		string dm = string.Empty;
		dm += base.getDataForDebugging ();
		dm += "appVersion=" + appVersion + "\n";
		dm += "playerId=" + playerId + "\n";
		dm += "player_password=***\n";
		return dm;
	}
}
