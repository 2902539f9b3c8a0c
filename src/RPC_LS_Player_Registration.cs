/*
 * Serializes a registration message holding device id, device model, OS version, country and the
 * password, in that fixed order after the base part. All fields default to empty strings, so the
 * parameterless form sends empty device details.
 */
using UnityEngine;

/// <summary>
/// sets up the Player on the LS (login Server)
/// </summary>
public class RPC_LS_Player_Registration : RPCDirection_to_Client {

	private string _deviceId = string.Empty;
	private string _device = string.Empty;
	private string _oSVersion = string.Empty;
	private string _country = string.Empty;
	private string player_password = string.Empty;

	public RPC_LS_Player_Registration() 
		: base( FL_RPCTYPE.FL_RPCTYPE_LS_PLAYER_REGISTRATION ) 
	{
	}

	public RPC_LS_Player_Registration( string deviceId, string device, string osVersion, string country, string player_password) 
	: base( FL_RPCTYPE.FL_RPCTYPE_LS_PLAYER_REGISTRATION ) 
	{
		 _deviceId= deviceId; // Device id
		 _device= device; // Device model
		 _oSVersion= osVersion; //Device os
		 _country= country; // Device country
		this.player_password = player_password;
	}

	public override byte[] getByteArray ()
	{
		RPC_Builder _builder = new RPC_Builder ();
		AddTo (_builder);
		_builder.Write_STRING( _deviceId );
		_builder.Write_STRING( _device );
		_builder.Write_STRING( _oSVersion );
		_builder.Write_STRING( _country );
		// The stored password is written only through generateHashValueForPassword, and
		// getDataForDebugging prints *** in its place.
		_builder.Write_STRING( generateHashValueForPassword( player_password ) );
		_builder.FillSizePlaceholder();

		return _builder.GetStream ();
	}

	public override string getDataForDebugging ()
	{
		string dm = "RPC_LS_Player_Registration:\n"; 
		dm += base.getDataForDebugging ();
		dm += "_deviceId=" + _deviceId + "\n";
		dm += "_device=" + _device + "\n";
		dm += "_oSVersion=" + _oSVersion + "\n";
		dm += "_country=" + _country + "\n";
		dm += "player_password=***\n";
		return dm;
	}
}
