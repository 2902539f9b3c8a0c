/// <summary>
/// The ability set of a creature: setId keys RPC_DATA_Loca.abilitySets, which lists its abilities.
/// Wire: u16 setId.
/// </summary>
public class RPC_Data_DS_AbilitySet
{
    public ushort setId;

    public RPC_Data_DS_AbilitySet()
    {
    }

    public RPC_Data_DS_AbilitySet(RPC_Builder b)
    {
        setId = b.Read_UINT2();
    }

    public string getDataForDebugging()
    {
        return "setId=" + setId;
    }
}
