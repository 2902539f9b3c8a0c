/*
 * Decodes the server's description of an area: its bounding box, weather, daylight flag, how long
 * the data stays valid, and a list of per-cell dominant colours. The helper classes each read
 * their part from the shared builder in turn, so their read order defines the wire format.
 * RPC_Data_Bounds also answers point-in-box queries and reports the box's size and centre.
 */
using System;
using System.Collections.Generic;

[Serializable()]
public class RPC_Data_Bounds
{
    public double left;
    public double bottom;
    public double right;
    public double top;

    public RPC_Data_Bounds()
    {
        left = 0;
        bottom = 0;
        right = 0;
        top = 0;
    }

    public RPC_Data_Bounds(RPC_Builder b)
    {
        // Four eight-byte doubles in the order left, bottom, right, top, 32 bytes in all.
        left = b.Read_DOUBLE8();
        bottom = b.Read_DOUBLE8();
        right = b.Read_DOUBLE8();
        top = b.Read_DOUBLE8();
    }

    public bool Contains(double lon, double lat)
    {
        // Edges count as inside, and the test assumes left ≤ right and bottom ≤ top. For example,
        // a box of 10..11 by 50..51 contains (11, 50.5).
        return lon >= this.left && lon <= this.right && lat >= this.bottom && lat <= this.top;
    }

    public double Width
    {
        get { return right - left; }
    }

    public double Height { get { return top - bottom; } }

    public double CenterX
    {
        // For that box, Width is 1 and CenterX is 10 + 1 × 0.5 = 10.5.
        get { return left + (right - left) * 0.5; }
    }

    public double CenterY
    {
        get { return bottom + (top - bottom) * 0.5; }
    }
}

[Serializable()]
public class RPC_Data_Ressource_Chance
{
    public int id;
    //percent f0.2
    public double chance;

    public RPC_Data_Ressource_Chance()
    {
        this.id = 0;
        this.chance = 0;
    }

    public RPC_Data_Ressource_Chance(RPC_Builder b)
    {
        this.id = b.Read_UINT1();
        this.chance = b.Read_FLOAT4();
        // A wire value of 25 becomes 0.25, so the stored chance is a fraction rather than a
        // percentage.
        this.chance /= 100;
    }
}

[Serializable()]
public class RPC_Data_Cell
{
    public SET_COLOR colorDominantPrimary;
    public SET_COLOR colorDominantSecondary;
    public SET_COLOR colorDominantTertiary;

    public RPC_Data_Cell()
    {
            this.colorDominantPrimary = SET_COLOR.SET_COLOR_INVALIDE;
            this.colorDominantSecondary = SET_COLOR.SET_COLOR_INVALIDE;
            this.colorDominantTertiary = SET_COLOR.SET_COLOR_INVALIDE;
    }

    public RPC_Data_Cell(RPC_Builder b)
    {
            this.colorDominantPrimary = (SET_COLOR)b.Read_UINT1();
            this.colorDominantSecondary = (SET_COLOR)b.Read_UINT1();
            this.colorDominantTertiary = (SET_COLOR)b.Read_UINT1();
    }

    public void getDataForDebugging(System.Text.StringBuilder s)
    {
        s.Append("primary=");
        s.AppendLine(colorDominantPrimary.ToString());
        s.Append("secondary=");
        s.AppendLine(colorDominantSecondary.ToString());
        s.Append("tertiary=");
        s.AppendLine(colorDominantTertiary.ToString());
    }
}
[Serializable()]
public class RPC_WS_Spawnables_Respond : RPCDirection_to_Client
{
    public RPC_Data_Bounds bounds = new RPC_Data_Bounds();

    public WEATHER_TYPS idWeather;

    public bool daylight;
    public int count_spawns;
    public List<RPC_Data_Ressource_Chance> spawn_chances = new List<RPC_Data_Ressource_Chance>();

    public int dataValideInSec;
    public int count_cells;
    public List<RPC_Data_Cell> cells = new List<RPC_Data_Cell>();

    public RPC_WS_Spawnables_Respond() : base(FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_RESPOND)
    {
            // Without a stream, weather is set to the invalid marker, all counts are zero and
            // bounds is an all-zero box.
            idWeather = WEATHER_TYPS.WEATHER_TYPS_INVALIDE;
            daylight = false;
            count_spawns = 0;
            dataValideInSec = 0;
            count_cells = 0;
    }

    public RPC_WS_Spawnables_Respond(byte[] stream) : base(stream)
	{
			this.bounds = new RPC_Data_Bounds(builder);
			this.idWeather = (WEATHER_TYPS)builder.Read_UINT1();
			// Only a byte of exactly 1 means daylight; 0 and any other value read as false.
			daylight = builder.Read_UINT1()==1?true:false;
			
			this.dataValideInSec = builder.Read_UINT2();
			// The cell count is two bytes, so up to 65535 cells, each read as three colour bytes.
			count_cells = builder.Read_UINT2();
			for(int i=0 ; i < count_cells ; i++)
			{
				this.cells.Add(new RPC_Data_Cell(builder));
			}
    }

    public override string getDataForDebugging()
    {
        System.Text.StringBuilder s = new System.Text.StringBuilder();
        s.AppendLine("RPC_WS_Spawnables_Respond:");
        s.Append(base.getDataForDebugging());

        s.AppendLine("bounds.left=" + this.bounds.left);
        s.AppendLine("bounds.bottom=" + this.bounds.bottom);
        s.AppendLine("bounds.right=" + this.bounds.right);
        s.AppendLine("bounds.top=" + this.bounds.top);
        s.AppendLine("idWeather=" + idWeather);
        s.AppendLine("daylight=" + daylight);
        s.AppendLine("count_spawns=" + count_spawns);
        // The loop indexes spawn_chances up to count_spawns, so count_spawns must not exceed the
        // list length or this throws.
        for (int i = 0; i < count_spawns; i++)
        {
            s.AppendLine("cells[" + i + "].id=" + spawn_chances[i].id);
            s.AppendLine("cells[" + i + "].chance=" + spawn_chances[i].chance);
        }
        s.AppendLine("dataValideInSec=" + dataValideInSec);
        s.AppendLine("count_cells=" + this.count_cells);
        for (int i = 0; i < this.count_cells; i++)
        {
            // Each cell appends its three colours straight into the shared StringBuilder.
            s.AppendFormat(" cells[{0}]= ", i);
            this.cells[i].getDataForDebugging(s);
        }
        return s.ToString();
    }
}
