/*
 * Describes a catchable portal sent by the server: its id, creation timestamp, a cell value,
 * per-resource maximum counts and the cell colour, read in that order from the inherited builder.
 * RPC_Data_Ressource_Count is a one-byte id and one-byte count pair that the client's catch report
 * also writes.
 */
using System.Collections.Generic;

public class RPC_Data_Ressource_Count
{
    public int ressourceID;
    public int countMaxRessources;

    public RPC_Data_Ressource_Count()
    {
        this.ressourceID = 0;
        this.countMaxRessources = 0;
    }

    public RPC_Data_Ressource_Count(int ressourceID, int countMaxRessources)
    {
        this.ressourceID = ressourceID;
        this.countMaxRessources = countMaxRessources;
    }

    public RPC_Data_Ressource_Count(RPC_Builder b)
    {
        ressourceID = b.Read_UINT1();
        countMaxRessources = b.Read_UINT1();
    } 

    public void AddTo(RPC_Builder b)
	{
		// Both values are single bytes on the wire, so anything above 255 wraps; for example, 300
		// is written as 44.
		b.Write_UINT1((byte)ressourceID);
        b.Write_UINT1((byte)countMaxRessources);
	}

    public string getDataForDebugging()
    {
        string s = string.Empty;
        s += "ressourceID=" + this.ressourceID + " " +
             "countMaxRessources=" + this.countMaxRessources + "\n";
        return s;
    }
}

public class RPC_WS_Portal_Catchable : RPCDirection_to_Client
{
    public uint portalID;
    public uint timestampCreated;
    public byte cellValue;

    public List<RPC_Data_Ressource_Count> ressource = new List<RPC_Data_Ressource_Count>();

    public SET_COLOR mCellColor;
    
	public RPC_WS_Portal_Catchable() : base(FL_RPCTYPE.FL_RPCTYPE_WS_PORTAL_CATCHABLE)
	{
	}
	
	public RPC_WS_Portal_Catchable(byte[] stream) : base(stream)
	{
			portalID = builder.Read_UINT4();
			timestampCreated = builder.Read_UINT4();
			cellValue = builder.Read_UINT1();

			// A one-byte pair count comes first, then that many two-byte pairs. The colour byte
			// follows the pairs, so the count has to be right for the colour to be read from the
			// correct place.
			int count_ressource_count = builder.Read_UINT1();
			for(int i=0 ; i < count_ressource_count ; i++)
			{
				ressource.Add( new RPC_Data_Ressource_Count(builder) );
			}

            mCellColor = (SET_COLOR)builder.Read_UINT1();
    }

    public override string getDataForDebugging()
	{
		string s = "RPC_WS_Portal_Catchable:\n";
		s += "RPC_SIZE=" + this.RPC_SIZE + "\n";
		s += "portalID=" + this.portalID + "\n";
		s += "timestampCreated=" + this.timestampCreated + "\n";
	    s += "cellValue=" + this.cellValue + "\n";
		s += "ressource.Count=" + this.ressource.Count + "\n";
		

		for(int i=0 ; i < this.ressource.Count ; i++)
		{
			s += i + ")" + this.ressource[i].getDataForDebugging();
		}

        s += "mCellColor=" + mCellColor + "\n";

        return s;
	}
}
