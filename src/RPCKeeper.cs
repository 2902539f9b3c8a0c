/*
 * Keeps a persistent list of outgoing RPCs, each tagged with the server it is meant for, so they
 * can be resent later. The in-memory list _data is read from ObscuredPrefs once, on the first
 * Store, Remove, GetAllForServer or GetFirst, and every Store or Remove rewrites the whole list
 * under the same key. Entries are handed out as RPCKeeperLoadedData whose RPC is rebuilt by
 * RPCFabrik from the stored bytes. Remove finds an entry by comparing a builder made from the
 * RPC's re-serialized bytes, plus the server. Clear, the debug dump and the unit tests also act on
 * the stored key directly.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


public static class RPCKeeper
{
    //#####################################################################################################
    #region private members
    /// <summary>
    /// The main data container, loaded on RPCKeeperStoreData._load STORE in serialized form to PlayerPrefs
    /// </summary>
    private static List<RPCKeeperStoreData> _data = new List<RPCKeeperStoreData>();

    /// <summary>
    /// is true on _load, included with call of _load()
    /// </summary>
    private static bool inited = false;
    #endregion
    //#####################################################################################################
    #region Hard Clear
    /// <summary>
    /// Delete all data in PlayerPrefs for this stored data, be aware on use! 
    /// </summary>
    public static void Clear()
    {
        ObscuredPrefs.DeleteKey("RPCKeeper_data");
        // A stored zero count is written instead of leaving the key absent, so later loads and the
        // debug dump see a valid empty list. inited is left as it is, and either way the next
        // access sees no entries: a pending load reads count 0, and an earlier load's list is
        // replaced here.
        RPC_Builder builder = new RPC_Builder();
        builder.Write_UINT4(0);
        ObscuredPrefs.SetByteArray("RPCKeeper_data", builder.GetStream());
        _data = new List<RPCKeeperStoreData>();
    }
    #endregion
    //#####################################################################################################
    #region debugging
    public static string getDataForDebugging()
    {
        // Reads straight from ObscuredPrefs rather than _data, so it shows what is persisted,
        // which can differ from _data after the key has been deleted directly. It does not touch
        // inited.
        string returner = "RPCKeeper debug string:\n";
        byte[] dataFromPlayerPrefs = ObscuredPrefs.GetByteArray("RPCKeeper_data");
        returner += "dataFromPlayerPrefs.Length=" + dataFromPlayerPrefs.Length + " ";
        if (dataFromPlayerPrefs.Length == 0)
        {
            returner += "Early exit: No data in PlayerPrefs \"RPCKeeper_data\"\n";
            return returner;
        }
        // Raw dump, with each stored byte printed as a decimal number between pipes; for example,
        // bytes 7 and 12 print as |7|12|.
        for (int count = 0; count < dataFromPlayerPrefs.Length; count++)
        {
            returner += "|";
            returner += (int)dataFromPlayerPrefs[count];
        }
        returner += "|\n\n";
        RPC_Builder builder = new RPC_Builder( dataFromPlayerPrefs, dataFromPlayerPrefs.Length );
        // Stored layout: a 4-byte count, then for each entry one server byte followed by an AddTo
        // block.
        int countRpcsInList = (int)builder.Read_UINT4();
        returner += "countRpcsInList=" + countRpcsInList + "\n";
        // Entries are parsed exactly as _load does, so a change to the stored layout has to be
        // made here, in _load and in _saveDataToPlayerPrefs together.
        for (int count = 0; count < countRpcsInList; count++)
        {
            FL_SERVER serverToSend = (FL_SERVER)builder.Read_UINT1();
            returner += count + ") serverToSend=" + serverToSend + "\n";
            RPC_Builder tmpBuilder = new RPC_Builder();
            tmpBuilder.InitFrom(builder);
            returner += count + ")\n";
            returner += "->" + tmpBuilder.DEBUG_STREAM() + "\n";
        }
        return returner;
    }
    #endregion
    //#####################################################################################################
    #region store
    private static bool _load()
    {
        // inited is set before anything is read, so the guarded callers never load twice, even
        // when nothing is stored or parsing throws part way.
        inited = true;

        byte[] dataFromPlayerPrefs = ObscuredPrefs.GetByteArray("RPCKeeper_data");
        // An empty stored array means no entries; the count is not read at all.
        if (dataFromPlayerPrefs.Length == 0)
        {
            return true;
        }


        RPC_Builder builder = new RPC_Builder(dataFromPlayerPrefs, dataFromPlayerPrefs.Length);
        int countRpcsInList = (int)builder.Read_UINT4();
        // Entries are appended in stored order, so index 0 is the earliest stored entry that has
        // not been removed.
        for (int count = 0; count < countRpcsInList; count++)
        {
            FL_SERVER serverToSend = (FL_SERVER)builder.Read_UINT1();
            RPC_Builder tmpBuilder = new RPC_Builder();
            tmpBuilder.InitFrom(builder);
            // Each entry keeps its own builder, which _remove later compares and
            // _saveDataToPlayerPrefs writes back out.
            RPCKeeperStoreData data = new RPCKeeperStoreData(serverToSend, tmpBuilder);
            _data.Add(data);
        }

        return true;
    }

    /// <summary>
    /// Store a RPC at data container for later resend
    /// </summary>
    public static bool Store(FL_SERVER s, FL_RPCBase rpc)
    {
        // The RPC is serialized once here; its bytes, not the RPC object, are what gets persisted
        // and later rebuilt through RPCFabrik.
        byte[] data = rpc.getByteArray();
        RPC_Builder builder = new RPC_Builder( data, data.Length, RPC_BUILDER_STATE.WRITE);
        return _store(s, builder);
    }

    private static bool _store(FL_SERVER s, RPC_Builder b)
    {
        // Loading first matters: without it the save below would write only this new entry and
        // overwrite everything already stored.
        if (!inited)
        {
            _load();
        }
        RPCKeeperStoreData data = new RPCKeeperStoreData(s, b);
        _data.Add(data);
        // The whole list is written back on every store, so the cost grows with the number of
        // pending entries.
        return _saveDataToPlayerPrefs();
    }

    #endregion
    //#####################################################################################################
    #region remove
    /// <summary>
    /// Remove single element from container
    /// </summary>
    public static bool Remove(RPCKeeperLoadedData dataToRemove)
    {
        // The entry is located by re-serializing its RPC rather than by the builder it was loaded
        // with. A match therefore depends on the RPC producing bytes that RPC_Builder.Equals
        // treats as equal to the stored ones.
        byte[] data = dataToRemove.rpc.getByteArray();
        RPC_Builder builder = new RPC_Builder(data, data.Length, RPC_BUILDER_STATE.READ);
        FL_SERVER server = dataToRemove.s;

        return _remove(server, builder);
    }
    private static bool _remove(FL_SERVER s, RPC_Builder builderToRemove)
    {
        if (!inited)
        {
            _load();
        }
        bool deleted = false;
        // Scans from the newest entry backwards and stops after the first match, so among
        // duplicates only the most recently stored one is removed. For example, with entries [A,
        // B, A] for one server, removing A drops index 2 and leaves [A, B]. A match needs both an
        // equal builder and the same server.
        for (int count = _data.Count - 1; count >= 0; count --)
        {
            if( deleted )
            {
                break;
            }
            
            RPCKeeperStoreData tmp = _data[count];
            if (tmp.b.Equals( builderToRemove ) && tmp.s == s)
            {
                _data.RemoveAt(count);
                deleted = true;
            }
        }
        // Prefs are rewritten even when nothing matched; the return value only reports whether an
        // entry was removed.
        _saveDataToPlayerPrefs();
        if(deleted)
        {
            return true;
        }
        return false;
    }
    #endregion
    //#####################################################################################################
    #region save data to keeper

    private static bool _saveDataToPlayerPrefs()
    {
        // Writes the layout described in the debug dump and read by _load, replacing the previous
        // stored value completely; it reports true in every case.
        RPC_Builder builder = new RPC_Builder();
        int count = _data.Count;
        builder.Write_UINT4((uint)count);

        for (int countTmp = 0; countTmp < count; countTmp++)
        {
            RPCKeeperStoreData data = _data[countTmp];
            // The server enum is narrowed to one byte, so only values up to 255 survive the round
            // trip.
            builder.Write_UINT1( (byte) data.s);
            data.b.AddTo(builder);
        }

        ObscuredPrefs.SetByteArray("RPCKeeper_data", builder.GetStream());
        return true;
    }


    #endregion
    //#####################################################################################################
    #region get stored data from prefs

    /// <summary>
    /// Get all stored element from keeper for searchment of pending RPC
    /// </summary>
    public static List<RPCKeeperLoadedData> GetAllForServer(FL_SERVER serverType)
    {
        if (!inited)
        {
            _load();
        }

        List<RPCKeeperLoadedData> doubleMessages = new List<RPCKeeperLoadedData>();
        // Matching entries come back in stored order; entries for other servers are skipped.
        for (int count = 0; count < _data.Count; count++)
        {
            if (_data[count].s == serverType)
            {
                FL_SERVER s = _data[count].s;

                RPC_Builder rpcBuilder = _data[count].b;
                // SetMode changes the builder that stays in _data, and that same builder object is
                // handed to the caller, so later use through either one sees this mode and head
                // position.
                rpcBuilder.SetMode(RPC_BUILDER_STATE.READ, RPC_BUILDER_READWRITE_HEADE_POSITION.END);
                byte[] stream = _data[count].b.GetStream();
                // rpc is null when RPCFabrik doesn't know the stream's type byte, but the entry is
                // still added to the result.
                FL_RPCBase rpc = RPCFabrik.createFromStream(stream);
                RPCKeeperLoadedData rpcLoad = new RPCKeeperLoadedData(s, rpcBuilder, rpc);
                doubleMessages.Add(rpcLoad);
            }
        }
        return doubleMessages;
    }

    /// <summary>
    /// Warning, can throw exception !!!
    /// would make no sense to use like RPCKeeper.GetFirst().rpc.GetRPCType(); to make decision on this, call RPCKeeper.Remove( RPCKeeper.GetFirst() );
    /// </summary>
    public static RPCKeeperLoadedData GetFirst()
    {
        // Unlike GetAllForServer, this leaves the stored builder's mode unchanged before its
        // stream is read.
        RPCKeeperStoreData data = _getFirst();
        FL_SERVER s = data.s;

        RPC_Builder rpcBuilder = data.b;
        byte[] stream = data.b.GetStream();
        FL_RPCBase rpc = RPCFabrik.createFromStream(stream);
        RPCKeeperLoadedData rpcLoad = new RPCKeeperLoadedData(s, rpcBuilder, rpc);
        return rpcLoad;
    }
    private static RPCKeeperStoreData _getFirst()
    {
        if (!inited)
        {
            _load();
        }
        // On an empty list this index throws ArgumentOutOfRangeException; index 0 is the earliest
        // remaining entry.
        return _data[0];
    }
    #endregion
    //#####################################################################################################
    #region  unitTest 
    private static bool _unitTestHEAD(bool excecuteCheckForLazyProgrammers)
    {
        Debug.Log("RPC_Keeper: Warning, all current stored Data will be lost ...");
        // Returning false makes ExcecuteUnitTest stop before it deletes the stored key.
        if( ! excecuteCheckForLazyProgrammers )
        {
            Debug.Log("RPC_Keeper: Lazy programmer detected\nThink befor you push!\nThis will delete all current Data in PlayerPrefs for entry \"RPCKeeper_data\"!\nMusst be explizite allowed by excecuteCheckForLazyProgrammers=true !");
            return false;
        }
        return true;
    }

    private static bool _unitTestBODY_RPCBuilder()
    {
        ObscuredPrefs.DeleteKey("RPCKeeper_data");

        // value1 and value4 hold the same bytes, while value2 and value3 split those bytes between
        // them, so both equality and duplicate removal can be checked.
        byte[] value1 = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        byte[] value2 = { 0, 1, 2, 3 };
        byte[] value3 = { 4, 5, 6, 7, 8, 9 };
        byte[] value4 = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };

        RPC_Builder builder1 = new RPC_Builder(value1, value1.Length, RPC_BUILDER_STATE.WRITE);
        RPC_Builder builder2 = new RPC_Builder(value2, value2.Length, RPC_BUILDER_STATE.WRITE);
        RPC_Builder builder3 = new RPC_Builder(value3, value3.Length, RPC_BUILDER_STATE.WRITE);
        RPC_Builder builder4 = new RPC_Builder(value4, value4.Length, RPC_BUILDER_STATE.WRITE);

        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());
        _store(FL_SERVER.FL_SERVER_CRAFTING, builder1);
        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());
        _store(FL_SERVER.FL_SERVER_CRAFTING, builder2);
        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());
        _store(FL_SERVER.FL_SERVER_CRAFTING, builder3);
        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());
        _store(FL_SERVER.FL_SERVER_CRAFTING, builder4);
        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());

        Debug.Log("-----------------------\nRPCKeeper UnitTest summary: \n"
            + getDataForDebugging()
            + "-----------------------\n");

        // Builders over different bytes must compare unequal, and builders over equal bytes must
        // compare equal.
        bool checkEquals = builder1.Equals(builder2);
        if (checkEquals)
        {
            Debug.LogWarning("RPCKeeper UnitTest: failed @ 1 #1");
            return false;
        }
        Debug.LogWarning("RPCKeeper UnitTest: success @1 #1");

        checkEquals = builder1.Equals(builder4);
        if (!checkEquals)
        {
            Debug.LogWarning("RPCKeeper UnitTest: failed @ 1 #2");
            return false;
        }
        Debug.LogWarning("RPCKeeper UnitTest: success @1 #2");

        Debug.Log("-----------------------\nRPCKeeper UnitTest summary: \n"
            + getDataForDebugging()
            + "-----------------------\n");

        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());
        Debug.Log("RPCKeeper UnitTest: remove b4 " + builder4.DEBUG_STREAM());
        // With [b1, b2, b3, b4] stored and b1 equal to b4, the backward scan removes index 3 and
        // leaves b1 in place.
        checkEquals = _remove(FL_SERVER.FL_SERVER_CRAFTING, builder4);
        if (!checkEquals)
        {
            Debug.LogWarning("RPCKeeper UnitTest: failed @ 3 #1");
            return false;
        }
        Debug.LogWarning("RPCKeeper UnitTest: success @ 3 #1");
        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());

        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());
        Debug.Log("RPCKeeper UnitTest: remove b1 " + builder1.DEBUG_STREAM());
        // The list is now [b1, b2, b3]; b1 goes from index 0, so the _getFirst below returns b2.
        checkEquals = _remove(FL_SERVER.FL_SERVER_CRAFTING, builder1);
        if (!checkEquals)
        {
            Debug.LogWarning("RPCKeeper UnitTest: failed @ 3 #2");
            return false;
        }
        Debug.LogWarning("RPCKeeper UnitTest: success @ 3 #2");
        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());

        RPCKeeperStoreData firstElment = _getFirst();
        RPC_Builder firstElementB1 = firstElment.b;
        FL_SERVER firstElementS1 = firstElment.s;
        Debug.LogError("RPCKeeper UnitTest: firstElementB1=" + firstElementB1.DEBUG_STREAM());
        Debug.LogError("RPCKeeper UnitTest: firstElementS1=" + firstElementS1);

        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());
        Debug.Log("RPCKeeper UnitTest: remove b2 " + builder2.DEBUG_STREAM());
        // Removing b2 leaves [b3], which the next _getFirst returns; removing b3 after that
        // empties the list.
        checkEquals = _remove(FL_SERVER.FL_SERVER_CRAFTING, builder2);
        if (!checkEquals)
        {
            Debug.LogWarning("RPCKeeper UnitTest: failed @ 3 #3");
            return false;
        }
        Debug.LogWarning("RPCKeeper UnitTest: success @ 3 #3");
        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());

        RPCKeeperStoreData firstElment2 = _getFirst();
        RPC_Builder firstElementB2 = firstElment2.b;
        FL_SERVER firstElementS2 = firstElment2.s;
        Debug.LogError("RPCKeeper UnitTest: firstElementB2=" + firstElementB2.DEBUG_STREAM());
        Debug.LogError("RPCKeeper UnitTest: firstElementS2=" + firstElementS2);

        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());
        Debug.Log("RPCKeeper UnitTest: remove b3 " + builder3.DEBUG_STREAM());
        checkEquals = _remove(FL_SERVER.FL_SERVER_CRAFTING, builder3);
        if (!checkEquals)
        {
            Debug.LogWarning("RPCKeeper UnitTest: failed @ 3 #4");
            return false;
        }
        Debug.LogWarning("RPCKeeper UnitTest: success @ 3 #4");
        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());

        Debug.Log("-----------------------\nRPCKeeper UnitTest summary: \n"
            + getDataForDebugging()
            + "-----------------------\n");

        // The key is deleted again at the end so a passing run leaves no entries behind in prefs.
        ObscuredPrefs.DeleteKey("RPCKeeper_data");
        return true;
    }

    private static bool _unitTestBODY_RPCData()
    {
        ObscuredPrefs.DeleteKey("RPCKeeper_data");

        Debug.Log("-----------------------\nRPCKeeper UnitTest summary: \n"
            + getDataForDebugging()
            + "-----------------------\n");


        // The four crafting RPCs differ only in their third argument, 23 to 26.
        RPC_CS_Craft rpc1 = new RPC_CS_Craft(
            0,
            RPC_CRAFTING_TYPE.CRAFTING_TYPE_RESOURCE,
            23,
            new Recipe(),
            1
            );

        RPC_CS_Craft rpc2 = new RPC_CS_Craft(
            0,
            RPC_CRAFTING_TYPE.CRAFTING_TYPE_RESOURCE,
            24,
            new Recipe(),
            1
            );

        RPC_CS_Craft rpc3 = new RPC_CS_Craft(
            0,
            RPC_CRAFTING_TYPE.CRAFTING_TYPE_RESOURCE,
            25,
            new Recipe(),
            1
            );

        RPC_CS_Craft rpc4 = new RPC_CS_Craft(
            0,
            RPC_CRAFTING_TYPE.CRAFTING_TYPE_RESOURCE,
            26,
            new Recipe(),
            1
            );

        RPCKeeper.Store(FL_SERVER.FL_SERVER_CRAFTING, rpc1);
        RPCKeeper.Store(FL_SERVER.FL_SERVER_CRAFTING, rpc2);
        RPCKeeper.Store(FL_SERVER.FL_SERVER_CRAFTING, rpc3);
        RPCKeeper.Store(FL_SERVER.FL_SERVER_CRAFTING, rpc4);
        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());

        // Each GetFirst/Remove pair takes the entry at the front of the list, so three rounds
        // remove three of the four stored RPCs before the key is deleted.
        RPCKeeperLoadedData keeperData1 = GetFirst();
        Debug.LogWarning("keeperData1.rpc.getDataForDebugging():\n" + keeperData1.rpc.getDataForDebugging());
        Debug.LogWarning("keeperData1.s:\n" + keeperData1.s);

        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());

        Debug.LogWarning("remove rpcFromKeeper1");
        bool result = false;
        result = RPCKeeper.Remove(keeperData1);
        if (!result)
        {
            Debug.Log("RPCKeeper UnitTest: failed @ remove rpcFromKeeper1");
            return false;
        }
        Debug.Log("RPCKeeper UnitTest: success @ remove rpcFromKeeper1");
        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());

        RPCKeeperLoadedData keeperData2 = GetFirst();
        Debug.LogWarning("keeperData2.rpc.getDataForDebugging():\n" + keeperData2.rpc.getDataForDebugging());
        Debug.LogWarning("keeperData2.s:\n" + keeperData2.s);

        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());

        result = Remove(keeperData2);
        if (!result)
        {
            Debug.Log("RPCKeeper UnitTest: failed @ remove keeperData2");
            return false;
        }
        Debug.Log("RPCKeeper UnitTest: success @ remove keeperData2");
        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());

        // Remove(GetFirst()) drops the front entry, and it throws when the list is empty, just as
        // GetFirst does.
        result = Remove(GetFirst());
        if (!result)
        {
            Debug.Log("RPCKeeper UnitTest: failed @ remove first");
            return false;
        }
        Debug.Log("RPCKeeper UnitTest: success @ remove first");
        Debug.Log("RPCKeeper UnitTest: \n" + getDataForDebugging());
        Debug.Log("-----------------------\nRPCKeeper UnitTest summary: \n"
                + getDataForDebugging()
                + "-----------------------\n");

        ObscuredPrefs.DeleteKey("RPCKeeper_data");
        return true;
    }

    /// <summary>
    /// Call once at unit test
    /// </summary>
    public static void ExcecuteUnitTest(bool excecuteCheckForLazyProgrammers = false)
    {
        Debug.Log("-----------------------\nRPC_Keeper: ExcecuteUnitTest ...");
        // Nothing runs, and no data is deleted, unless excecuteCheckForLazyProgrammers is true.
        if (!RPCKeeper._unitTestHEAD(excecuteCheckForLazyProgrammers))
        {
            return;
        }
        ObscuredPrefs.DeleteKey("RPCKeeper_data");
        // The builder test stores and removes entries of its own and deletes the key when it
        // passes; a failing step returns early and leaves whatever it stored.
        bool checkBody1 = RPCKeeper._unitTestBODY_RPCBuilder();
        if (checkBody1)
        {
            Debug.LogWarning("RPCKeeper: _unitTestBODY_RPCBuilder success.");
        }
        else
        {
            Debug.LogError("RPCKeeper: _unitTestBODY_RPCBuilder failed.");
        }

        Debug.Log("-----------------------");
    }
    #endregion
    //#####################################################################################################
}
