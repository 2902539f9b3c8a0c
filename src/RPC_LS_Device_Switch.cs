/*
 * Serializes a client-to-server request carrying two strings, name and then code, after the base
 * part written by AddTo; FillSizePlaceholder runs only after both strings are written.
 */
using UnityEngine;

public class RPC_LS_Device_Switch : RPCDirection_to_Server {

	/// <summary>
	/// Empty by default, so the parameterless constructor sends two empty strings.
	/// </summary>
	private string name = string.Empty;
	private string code = string.Empty;

	public RPC_LS_Device_Switch() : base( FL_RPCTYPE.FL_RPCTYPE_LS_DEVICE_SWITCH, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT ) {}

	public RPC_LS_Device_Switch( string name, string code ) : base( FL_RPCTYPE.FL_RPCTYPE_LS_DEVICE_SWITCH, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT ) 
	{
		this.name = name;
		this.code = code;
	}

	public override byte[] getByteArray ()
	{
		RPC_Builder _builder = new RPC_Builder ();
		AddTo (_builder);
		_builder.Write_STRING( name );
		_builder.Write_STRING( code );
		_builder.FillSizePlaceholder();

		return _builder.GetStream ();
	}
}
