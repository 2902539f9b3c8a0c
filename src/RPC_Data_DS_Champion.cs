/*
 * Reads a champion from an RPC_Builder and keeps its hit points, states and ability flag. Hit
 * points and the ability flag can later be changed by update RPCs.
 */
using System;
using System.Collections.Generic;

public class RPC_Data_DS_Champion : RPC_Data_DS_Creature, ICreature
{
    private RPC_Data_DS_AbilitySet AbilitySet;
    public int hpMax;
    public int hpCurrent;
    public int minMinions;
    public List<CHAMPION_STATE> states = new List<CHAMPION_STATE>();
    public bool abilityUsed;

    public RPC_Data_DS_Champion()
    {

    }
    /// <summary>
    /// The base constructor reads CreatureID and Level first. After that come GUID, the ability
    /// set, current HP, then max HP, minMinions, a one-byte state count and that many state bytes.
    /// </summary>
    public RPC_Data_DS_Champion(RPC_Builder b) : base(b)
    {
        GUID = b.Read_UINT1();
        AbilitySet = new RPC_Data_DS_AbilitySet(b);
        hpCurrent = b.Read_UINT2();
        hpMax = b.Read_UINT2();
        minMinions = b.Read_UINT1();
        int count_states = b.Read_UINT1();
        for (int i = 0; i < count_states; i++)
        {
            states.Add((CHAMPION_STATE)b.Read_UINT1());
        }
        creatureType = CREATURE_TYPE.CREATURE_TYPE_CHAMPION;
    }

    public byte GUID { get; set; }

    public CREATURE_TYPE Type
    {
        get
        {
            return CREATURE_TYPE.CREATURE_TYPE_CHAMPION;
        }
    }

    /// <summary>
    /// Applies the attribute/value pairs in order, so a later pair for the same attribute
    /// overwrites an earlier one. Unlisted attributes are ignored, and abilityUsed is true only for
    /// the value 1.
    /// </summary>
    public void UpdateChampion(RPC_DS_Action_UpdateChampion rpc)
    {
        for (int i = 0; i < rpc.data.Count; i++)
        {
            switch (rpc.data[i].attribute)
            {
                case CHAMPION_UPDATE_ATTRIBUTE.CHAMPION_UPDATE_ATTRIBUTE_HP: hpCurrent = rpc.data[i].value; break;
                case CHAMPION_UPDATE_ATTRIBUTE.CHAMPION_UPDATE_ATTRIBUTE_MAXHP: hpMax = rpc.data[i].value; break;
                case CHAMPION_UPDATE_ATTRIBUTE.CHAMPION_UPDATE_ATTRIBUTE_ABILITYUSED: abilityUsed = (rpc.data[i].value == 1); break;
            }
        }
    }

    public override string getDataForDebugging()
    {
        var s = "RPC_Data_DS_Champion: GUID=" + GUID + " hpMax=" + hpMax + " hpCurrent=" + hpCurrent + " minMinions=" + minMinions + " states= " + states.Count + ") ";
        for (int i = 0; i < states.Count; i++)
        {
            s += states[i] + " ";
        }
        s += "\n";
        s += base.getDataForDebugging();
        return s;
    }
}
