/*
 * Describes one server endpoint (server kind, IP address and port) and passes it to the matching
 * connection singleton. An endpoint can be built directly, from a "server:ip:port" string, or read
 * from an RPC_Builder. On the builder path, the version server prefers an endpoint remembered in
 * ObscuredPrefs and otherwise saves the one it received. Later runs therefore reuse the first
 * saved endpoint until DeleteRememberedVersionServer removes the key. convert_to_string writes the
 * same format that the string constructor reads.
 */
using System;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class RPC_Data_ServerConnection
{
    public FL_SERVER server;
    public string ip;
    public int port;

    public RPC_Data_ServerConnection()
    {
        this.server = FL_SERVER.FL_SERVER_INVALIDE;
        this.ip = string.Empty;
        this.port = 0;
    }

    public RPC_Data_ServerConnection(FL_SERVER server, string ip, int port)
    {
        this.server = server;
        this.ip = ip;
        this.port = port;
    }

    //win batch file format
    public RPC_Data_ServerConnection(string s)
    {
        string[] dataA = s.Split(':');
        server = (FL_SERVER)Convert.ToByte(dataA[0]);
        ip = (dataA[1]);
        port = (UInt16)Convert.ToUInt16(dataA[2]);
    }

    public RPC_Data_ServerConnection(RPC_Builder b)
    {
        // The fields are read as a one-byte server id, then a string, then a two-byte port. The
        // sender must write them in the same order.
        server = (FL_SERVER)b.Read_UINT1();
        ip = b.Read_STRING();
        port = b.Read_UINT2();

        switch(server)
        {
            case FL_SERVER.FL_SERVER_VERSION: 
                if(ObscuredPrefs.HasKey("NETWORK_VS_CONNECTION_DATA"))
                {
                    // The remembered string overwrites all three fields, server included, so the
                    // values just read from the builder are replaced.
                    string s = ObscuredPrefs.GetString("NETWORK_VS_CONNECTION_DATA");

                    //win batch file format
                    RPC_Data_ServerConnection data = new RPC_Data_ServerConnection(s);
                    server = data.server;
                    ip = data.ip;
                    port = data.port;
                }
                else
                {
                    // No endpoint is remembered yet, so the one received now is saved, and later
                    // reads of this key will use it.
                    string s = convert_to_string();
                    //win batch file format
                    ObscuredPrefs.SetString("NETWORK_VS_CONNECTION_DATA", s);
                }

                // If the LIVE singleton's instance is null, the call throws NullReferenceException
                // and the DEV singleton gets the data instead. A NullReferenceException thrown
                // inside setConnectionData also ends up in the DEV branch.
                try
                {
                    LIVE_TCP_Connection_VS.instance.setConnectionData(this);
                }
                catch (NullReferenceException)
                {
                    DEV_TCP_Connection_VS.instance.setConnectionData(this);
                }
                break;

            case FL_SERVER.FL_SERVER_LOGIN: 
                try { LIVE_TCP_Connection_LS.instance.setConnectionData(this); }catch (NullReferenceException) { DEV_TCP_Connection_LS.instance.setConnectionData(this); }
                break;

            case FL_SERVER.FL_SERVER_PROFILE: 
                try { LIVE_TCP_Connection_PS.instance.setConnectionData(this); } catch (NullReferenceException) { DEV_TCP_Connection_PS.instance.setConnectionData(this); }
                break;

            case FL_SERVER.FL_SERVER_WORLD: 
                try { LIVE_TCP_Connection_WS.instance.setConnectionData(this); } catch (NullReferenceException) { DEV_TCP_Connection_WS.instance.setConnectionData(this); }
                break;

            case FL_SERVER.FL_SERVER_CRAFTING: 
                try { LIVE_TCP_Connection_CS.instance.setConnectionData(this); } catch (NullReferenceException) { DEV_TCP_Connection_CS.instance.setConnectionData(this); }
                break;

            case FL_SERVER.FL_SERVER_SHOP: 
                try { LIVE_TCP_Connection_SS.instance.setConnectionData(this); } catch (NullReferenceException) { DEV_TCP_Connection_SS.instance.setConnectionData(this); }
                break;

            case FL_SERVER.FL_SERVER_DUELL: 
                try { LIVE_TCP_Connection_DS.instance.setConnectionData(this); } catch (NullReferenceException) { DEV_TCP_Connection_DS.instance.setConnectionData(this); }
                break;

            case FL_SERVER.FL_SERVER_MACHTMAKING: 
                try { LIVE_TCP_Connection_MMS.instance.setConnectionData(this); } catch (NullReferenceException) { DEV_TCP_Connection_MMS.instance.setConnectionData(this); }
                break;

            case FL_SERVER.FL_SERVER_TRACKING: 
                try { LIVE_TCP_Connection_TS.instance.setConnectionData(this); } catch (NullReferenceException) { DEV_TCP_Connection_TS.instance.setConnectionData(this); }
                break;


            // An unknown server id is only logged. The object keeps the values read from the
            // builder and is not passed to any connection.
            default: Debug.LogError("Error @ RPC_Data_ServerConnection: unhandeled server=" + server); break;
        }
    }

    public string convert_to_string()
    {
        string s=string.Empty;
        // The server is written as its integer value so that the string constructor can parse it
        // back with Convert.ToByte.
        s = ((int)server) + ":" + ip + ":" + port;
        return s;
    }

    public static void DeleteRememberedVersionServer()
    {
        ObscuredPrefs.DeleteKey("NETWORK_VS_CONNECTION_DATA");
        Debug.Log("ObscuredPrefs \"NETWORK_VS_CONNECTION_DATA\" deleted !");
    }

    public override string ToString()
    {
        string s = "RPC_Data_ServerConnection" + "\r";
        s += "server=" + this.server + "\n";
        s += "ip=" + this.ip + "\n";
        s += "port=" + this.port + "\n";
        return s;
    }
}
