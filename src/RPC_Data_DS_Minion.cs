using System;

/// <summary>
/// Minion read from a builder: the base creature fields, then a one-byte GUID and an ability set.
/// Type always reports MINION.
/// </summary>
public class RPC_Data_DS_Minion : RPC_Data_DS_Creature, ICreature
{
    public RPC_Data_DS_AbilitySet AbilitySet;

	public RPC_Data_DS_Minion()
	{

	}
	public RPC_Data_DS_Minion(RPC_Builder b) : base(b)
    {
        creatureType = CREATURE_TYPE.CREATURE_TYPE_MINION;
        GUID = b.Read_UINT1();
        AbilitySet = new RPC_Data_DS_AbilitySet(b);
    }

    public byte GUID { get; set; }

    public CREATURE_TYPE Type
    {
        get
        {
            return CREATURE_TYPE.CREATURE_TYPE_MINION;
        }
    }

    public override string getDataForDebugging()
    {
        var s = "RPC_Data_DS_Minion:\n";
        s += "GUID: " + GUID + "\n";
        // AbilitySet is only assigned by the builder constructor, so this needs an instance read
        // from a builder.
        s += "AbilitySet: " + AbilitySet.getDataForDebugging() + "\n";
        s += base.getDataForDebugging();
        return s;
    }
}
