/*
 * Decodes a server list of radar events, each holding a position, a UTC start and end time and an
 * event kind. The stream constructor hands the inherited builder to ReadFrom, which reads a
 * one-byte count and then that many events.
 */
using System.Collections.Generic;

public class RPC_DATA_RadarEvent
{
    public double mLong;
    public double mLat;
    public uint mTimestampUtcStart;
    public uint mTimestampUtcEnd;
    public RADAR_SPECIAL_EVENT mEvent;

    public RPC_DATA_RadarEvent()
    {

    }

    public RPC_DATA_RadarEvent(RPC_Builder b)
    {
        // Coordinates arrive as four-byte floats and are widened to double, so they carry only
        // float precision. Each event takes 17 bytes: two floats, two four-byte timestamps and one
        // event byte.
        mLong = b.Read_FLOAT4();
        mLat = b.Read_FLOAT4();
        mTimestampUtcStart = b.Read_UINT4();
        mTimestampUtcEnd = b.Read_UINT4();
        mEvent = (RADAR_SPECIAL_EVENT)b.Read_UINT1();
    }

    public string getDataForDebugging()
    {
        string s = " RPC_DATA_RadarEvent :\n";
        s += " mLong=" + mLong + "\n";
        s += " mLat=" + mLat + "\n";
        s += " mTimestampUtcStart=" + mTimestampUtcStart + "\n";
        s += " mTimestampUtcEnd=" + mTimestampUtcEnd + "\n";
        s += " mEvent=" + mEvent + "\n";
        return s;
    }
}


public class RPC_WS_RadarEvent_Create : RPCDirection_to_Client
{
    public List<RPC_DATA_RadarEvent> mRadarEvents = new List<RPC_DATA_RadarEvent>();

	public RPC_WS_RadarEvent_Create() : base(FL_RPCTYPE.FL_RPCTYPE_WS_RADAREVENT_CREATE)
	{
	}
	
	public RPC_WS_RadarEvent_Create( byte[] stream  ) : base(stream)
	{
        ReadFrom(builder);
    }

    public void ReadFrom(RPC_Builder b)
    {
        // Events are appended, so calling ReadFrom again on the same object adds to the existing
        // list.
        int RadarEventCount = b.Read_UINT1();
        
        for (int i = 0; i < RadarEventCount; i++)
        {
            mRadarEvents.Add(new RPC_DATA_RadarEvent(b));
        }
    }

    public override string getDataForDebugging()
	{
		string s = "RPC_WS_RadarEvent_Create:\n";
	    s += base.getDataForDebugging();
        
        s += "mRadarEvents.Count=" + mRadarEvents.Count + "\n";
        for (int i = 0; i < mRadarEvents.Count; i++)
        {
            s += mRadarEvents[i].getDataForDebugging();
        }
        

        return s;
	}
}
