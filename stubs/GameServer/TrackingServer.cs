// Stand-in for the game's servers: the tracking server, which prints what it gets.
using System.Linq;

namespace StandInServer
{
    public static class TrackingServer
    {
        /// <summary>
        /// 4, read by RPC_TS_Event's own reader → printed on one line and acknowledged (the client
        /// keeps it in its RPCKeeper until then).
        /// </summary>
        public static void Event(Connection c, byte[] frame)
        {
            RPC_TS_Event e = new RPC_TS_Event(frame);
            Program.Print("TS event " + e.mType + "/" + e.mSubType + " player " + e.mPlayerID
                + string.Concat(e.mData.Select(x => "; " + x.getDataForDebugging().Replace("RPC_Data_TS_EventData: ", string.Empty).Trim())));
            c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS, FL_RPCTYPE.RPCTYPE_TS_EVENT);
        }

        /// <summary>
        /// 17 (u32 account id | u8 LogType | str16 message and stack) → printed on one line, no answer.
        /// </summary>
        public static void ClientException(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            uint id = r.Read_UINT4();
            UnityEngine.LogType type = (UnityEngine.LogType)r.Read_UINT1();
            Program.Print("TS client exception player " + id + " " + type + ": " + r.Read_EXTENDED_STRING().Trim().Replace("\r", string.Empty).Replace("\n", " | "));
        }
    }
}
