using UnityEngine;


/// <summary>
/// RPC message with initiative from Server (Server -> Client).
/// </summary>
public class RPCDirection_to_Client : FL_RPCBase
{
    /// <summary>
    /// Instantiate a new object type RPCDirection_to_Client.
    /// </summary>
    public RPCDirection_to_Client()
        : base()
    {

    }

    /// <summary>
    /// Initialize the object with a byte stream. (Deserialisation)
    /// </summary>
    public RPCDirection_to_Client(byte[] stream)
        : base(stream)
    {
    }

    public RPCDirection_to_Client(FL_RPCTYPE typ)
        : base(typ)
    {
    }
	
}

/// <summary>
/// RPC message with initiative from Client (Client -> Server).
/// </summary>
public abstract class RPCDirection_to_Server : FL_RPCBase
{
    /// <summary>
    /// COUNT marks the number of creation types and is not itself a creation type.
    /// </summary>
    public enum RPC_CLIENT_CREATION_TYPE { INVALIDE = 0, CLIENT, STREAM, COUNT };
    protected byte[] rpcAsStream;
    protected RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE createType;

    /// <summary>
    /// Instantiate a new object type RPCDirection_to_Server.
    /// </summary>
    public RPCDirection_to_Server(RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE createType = RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
        : base()
    {
    }

    /// <summary>
    /// Initialize the object with a byte stream. (Deserialisation)
    /// </summary>
    public RPCDirection_to_Server(byte[] stream, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE createType = RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
        : base(stream)
    {
        // Creation type defaults to CLIENT when no value is given.
        this.createType = createType;
    }

    /// <summary>
    /// This is the constructor outgoing messages use; it sets the message type, and getByteArray
    /// later writes the header through AddTo.
    /// </summary>
    public RPCDirection_to_Server(FL_RPCTYPE typ, RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE createType = RPCDirection_to_Server.RPC_CLIENT_CREATION_TYPE.CLIENT)
        : base(typ)
    {
        this.createType = createType;
    }
}
