/// <summary>
/// Base creature data: a UINT2 CreatureID followed by a UINT1 Level, read before any fields of a
/// derived type.
/// </summary>
public class RPC_Data_DS_Creature
{
	public RPC_Data_DS_Creature()
	{

	}
	public RPC_Data_DS_Creature(RPC_Builder b)
    {
        CreatureID = b.Read_UINT2();
        Level = b.Read_UINT1();
    }

    public CREATURE_TYPE creatureType;

    public int CreatureID { get; set; }
    public int Level { get; set; }

    public virtual string getDataForDebugging()
    {
        var s = " RPC_Data_DS_Creature: id=" + CreatureID + " level=" + Level + "\n";
        return s;
    }

}
