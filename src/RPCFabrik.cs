/*
 * Builds RPC objects from received byte streams. On first use, a table from type byte to one
 * sample instance per RPC class is filled from all FL_RPCBase subclasses. The stream's first byte
 * then picks a class, and that class's byte[] constructor is called with the whole stream.
 * PrintAllToDebug logs the table in ascending type order, since it is a SortedDictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class RPCFabrik
{
    private static SortedDictionary<FL_RPCTYPE, object> mappedRPCs = new SortedDictionary<FL_RPCTYPE, object>();
    
    public static FL_RPCBase createFromStream(byte[] stream)
    {
        // The table is filled lazily; if the scan finds no classes it stays empty and the scan
        // runs again on the next call.
        if (mappedRPCs.Count == 0) _loadAllRpcsFromProjekt();

        if (stream.Length == 0) throw new NullReferenceException("stream.Length == 0");

        // Only the first byte is inspected here, and the constructor still receives the whole
        // stream with this byte included. An unknown type logs every stream byte and returns null
        // instead of throwing.
        FL_RPCTYPE typ = (FL_RPCTYPE)stream[0];
        Type t = null;
        try
        {
            t = mappedRPCs[typ].GetType();
        }
        catch (KeyNotFoundException)
        {
            string s = "rpc:";
            for (int i = 0; i<stream.Length;i++)
            {
                s += "|"+stream[i];
            }
            s += "|";
            Debug.LogError("Key not found: " + typ + "(" + (int)typ + ")" + s);
            return null;
        }

        System.Object[] parameters = { stream };
        // The found class needs a public constructor taking a single byte[]; without one
        // Activator.CreateInstance throws.
        System.Object o = Activator.CreateInstance(t, parameters);
        FL_RPCBase rpcout = (FL_RPCBase)o;
        
        

        return rpcout;
    }

    private static void _loadAllRpcsFromProjekt()
    {
        List<FL_RPCBase> ally = SubclassFinder.FindDerivedTypes<FL_RPCBase>(null).ToList();
        foreach( FL_RPCBase rpc in ally )
        {
            if (rpc.GetType() == typeof(RPCDirection_to_Server) || rpc.GetType() == typeof(RPCDirection_to_Client))
            {
                continue;
            }
            // Two classes reporting the same typ leave only the one scanned last in the table.
            mappedRPCs[rpc.typ] = rpc;
        }
    }
    
    public static void PrintAllToDebug()
    {
        if (mappedRPCs.Count == 0) _loadAllRpcsFromProjekt();

        foreach (KeyValuePair<FL_RPCTYPE,object> t in mappedRPCs)
        {
            Debug.LogWarning(t.Key + "=" + t.Value);
        }
    }
}
