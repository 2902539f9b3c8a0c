using System.Collections.Generic;

/// <summary>
/// A monster pair read from a builder: the base creature fields, then a positive and a negative
/// ability set, then a one-byte count of monsters.
/// </summary>
public class RPC_Data_DS_MonsterPair : RPC_Data_DS_Creature
{
	public RPC_Data_DS_MonsterPair()
    {
    }
    public RPC_Data_DS_MonsterPair(RPC_Builder b) : base(b)
    {
        AbilityPositive = new RPC_Data_DS_AbilitySet(b);
        AbilityNegative = new RPC_Data_DS_AbilitySet(b);
        
        int size = b.Read_UINT1();
        Monsters = new List<RPC_Data_DS_Monster>();
        for (int i = 0; i < size; ++i)
        {
            // Each monster gets a back-reference to this pair, because its CreatureID and Level
            // are read through that reference.
            Monsters.Add(new RPC_Data_DS_Monster(b) { Pair = this });
        }
        creatureType = CREATURE_TYPE.CREATURE_TYPE_MONSTER;
    }

    /// <summary>
    /// The field defaults give the parameterless constructor empty ability sets and an empty list,
    /// so getDataForDebugging works on it too.
    /// </summary>
    public RPC_Data_DS_AbilitySet AbilityPositive = new RPC_Data_DS_AbilitySet(), AbilityNegative = new RPC_Data_DS_AbilitySet();
    public List<RPC_Data_DS_Monster> Monsters = new List<RPC_Data_DS_Monster>();

	public override string getDataForDebugging()
	{
		var s = "RPC_Data_DS_MonsterPair:\n";
        s += base.getDataForDebugging();
		s += "AbilityPositive=" + AbilityPositive.getDataForDebugging() + "\n";
		s += "AbilityNegative=" + AbilityNegative.getDataForDebugging() + "\n";
		for (var i = 0; i < Monsters.Count; i++)
			s += "Monsters[" + i + "]" + Monsters[i].getDataForDebugging() + "\n";
		return s;
	}
}
