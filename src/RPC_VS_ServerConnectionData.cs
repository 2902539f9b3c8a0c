/*
 * Parses the server's list of server connections. After base(stream) it reads a one-byte count and
 * then that many RPC_Data_ServerConnection entries from the same builder, so at most 255 can
 * arrive. The debug text prints each entry's server, ip and port.
 */
using System.Collections.Generic;
using UnityEngine;

public class RPC_VS_ServerConnectionData : RPCDirection_to_Client
{
    public List<RPC_Data_ServerConnection> connections = new List<RPC_Data_ServerConnection>();

    public RPC_VS_ServerConnectionData() : base(FL_RPCTYPE.FL_RPCTYPE_VS_SERVERCONNECTIONDATA)
    {
    }

    public RPC_VS_ServerConnectionData( byte[] stream ) : base(stream)
    {
        int count = builder.Read_UINT1();
        for (int i = 0; i < count; ++i) {
            connections.Add(new RPC_Data_ServerConnection(builder));
        }
    }

    public override string getDataForDebugging()
    {
        string strResult = "RPC_VS_ServerConnectionData:\n";
        strResult += base.getDataForDebugging();
        strResult += "count=" + connections.Count + "\n";
        for (int i = 0; i < connections.Count; ++i)
        {
            strResult += "connections[" + i + "].server=" + connections[i].server + "\n";
            strResult += "connections[" + i + "].ip=" + connections[i].ip + "\n";
            strResult += "connections[" + i + "].port=" + connections[i].port + "\n";
        }
        return strResult;
    }
}
