/*
 * Localization parameters for abilities are decoded from an RPC_Builder stream into two
 * dictionaries keyed by 2-byte ids. One holds ability sets, each a list of ability ids. The other
 * holds abilities, each with a target, a type byte and a list of 2-byte loca values. RPC_DATA_Loca
 * reads all set entries first and then all ability entries, each as its id followed by a body
 * parsed by that record's own constructor. The debug methods flatten both maps into text, joining
 * list values with commas.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class Loca_Data_Ability
{
    public ABILITY_TARGET targetType;
    public byte abilityType;
    public List<int> locaValues = new List<int>();

    public Loca_Data_Ability()
    {
    }

    public Loca_Data_Ability(RPC_Builder b)
    {
        // Reads target (1 byte) and type (1 byte), then a one-byte count of 2-byte values, so at
        // most 255 values.
        this.targetType = (ABILITY_TARGET)b.Read_UINT1();
        this.abilityType = b.Read_UINT1();
        var count = b.Read_UINT1();

        for (var i = 0; i < count; i++)
        {
            this.locaValues.Add(b.Read_UINT2());
        }
    }

    public string getDataForDebugging()
    {
        String retVal = string.Empty;
        retVal += "targetType=" + targetType + "\n";
        retVal += "abilityType=" + abilityType + "\n";
        for (int i = 0; i < this.locaValues.Count; i++)
        {
            // The separator goes only between items: values 3 and 7 give "3, 7" with no trailing
            // comma.
            retVal += this.locaValues[i];
            if (i + 1 < this.locaValues.Count)
            {
                retVal += ", ";
            }
        }

        return retVal;
    }
}

public class Loca_Data_AbilitySet
{
    public List<int> abilityIds = new List<int>();

    public Loca_Data_AbilitySet()
    {
    }

    public Loca_Data_AbilitySet(RPC_Builder b)
    {
        var count = b.Read_UINT1();

        for (var i = 0; i < count; i++)
        {
            this.abilityIds.Add(b.Read_UINT2());
        }
    }

    public string getDataForDebugging()
    {
        String retVal = string.Empty;
        for (int i = 0; i < this.abilityIds.Count; i++)
        {
            retVal += this.abilityIds[i];
            if (i + 1 < this.abilityIds.Count)
            {
                retVal += ", ";
            }
        }

        return retVal;
    }
}

public class RPC_DATA_Loca
{
    public Dictionary<int, Loca_Data_AbilitySet> abilitySets = new Dictionary<int, Loca_Data_AbilitySet>();
    public Dictionary<int, Loca_Data_Ability> abilitys = new Dictionary<int, Loca_Data_Ability>();

    public RPC_DATA_Loca()
    {
    }

    public RPC_DATA_Loca(RPC_Builder b)
    {
        //AbilitySet
        var countSets = b.Read_UINT2();
        for (int i = 0; i < countSets; i++)
        {
            var Id = b.Read_UINT2();
            var newSet = new Loca_Data_AbilitySet(b);
            // Indexer assignment means a repeated set id replaces the earlier set without error.
            this.abilitySets[Id] = newSet;
        }

        //Abilitys
        var countAbilitys = b.Read_UINT2();
        for (int i = 0; i < countAbilitys; i++)
        {
            var Id = b.Read_UINT2();

            // Unlike sets, a repeated ability id is logged and aborts the whole parse with an
            // exception, before the duplicate's body is read.
            if (this.abilitys.ContainsKey(Id))
            {
                Debug.LogError("RPC_DATA_Loca error: already has AbilityID = " + Id);
                throw new System.AccessViolationException();
            }

            var newAbility = new Loca_Data_Ability(b);
            this.abilitys[Id] = newAbility;
        }
    }

    public string getDataForDebugging()
    {
        string retVal = "RPC_DATA_Loca: ";
        retVal += " abilitySets: " + abilitySets.Count + ") \n";
        foreach (var kvp in abilitySets)
        {
            retVal += " abilitySets[" + kvp.Key + "] = " + kvp.Value.getDataForDebugging() + "\n";
        }
        retVal += " abilitys: " + abilitys.Count + ") \n";
        foreach (var kvp in abilitys)
        {
            retVal += " abilitys[" + kvp.Key + "] = " + kvp.Value.getDataForDebugging() + "\n";
        }
        return retVal;
    }
}
