// Stand-in for the game's servers: not the game's server, a plain local server that lets the client run.
using System;
using System.Collections.Generic;
using System.Threading;

namespace StandInServer
{
    /// <summary>
    /// Starts one listener per server role at the LOCALHOST ports of ConnectionManager and the http
    /// server, and sends each request to the handler of its role and type. A request without a
    /// handler is printed as "unhandled" and acknowledged with SUCCESS, which releases the client's
    /// waiting send.
    /// Usage: GameServer [--status maintenance|update] [--http-port N] [--no-duel-server]; runs until
    /// killed or "quit". --no-duel-server: matchmaking finds no duel server.
    /// </summary>
    public static class Program
    {
        public static VERSION_STATUS Status = VERSION_STATUS.ACTIVE;
        public static int HttpPort = 26080;
        public static bool NoDuelServer;

        private static readonly Dictionary<(FL_SERVER, FL_RPCTYPE), Action<Connection, byte[]>> Handlers = new Dictionary<(FL_SERVER, FL_RPCTYPE), Action<Connection, byte[]>>
        {
            [(FL_SERVER.FL_SERVER_VERSION, FL_RPCTYPE.FL_RPCTYPE_VS_CURRENTVERSION_GET)] = VersionServer.CurrentVersionGet,
            [(FL_SERVER.FL_SERVER_VERSION, FL_RPCTYPE.FL_RPCTYPE_VS_INGAMEVERSIONCHECK)] = VersionServer.IngameVersionCheck,
            [(FL_SERVER.FL_SERVER_LOGIN, FL_RPCTYPE.FL_RPCTYPE_LS_PLAYER_REGISTRATION)] = LoginServer.Registration,
            [(FL_SERVER.FL_SERVER_LOGIN, FL_RPCTYPE.FL_RPCTYPE_LS_PLAYER_LOGIN)] = LoginServer.Login,
            [(FL_SERVER.FL_SERVER_LOGIN, FL_RPCTYPE.FL_RPCTYPE_LS_DEVICE_SWITCH)] = LoginServer.DeviceSwitch,
            [(FL_SERVER.FL_SERVER_LOGIN, FL_RPCTYPE.FL_RPCTYPE_LS_PLAYER_NAMECHANGE)] = LoginServer.NameChange,
            [(FL_SERVER.FL_SERVER_PROFILE, FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_GET)] = (c, f) => { ProfileServer.InboxGet(c, f); RewardServer.DailyLogin(c, f); },
            [(FL_SERVER.FL_SERVER_PROFILE, FL_RPCTYPE.FL_RPCTYPE_PS_HOURLYBOOSTER_COLLECT)] = RewardServer.HourlyBoosterCollect,
            [(FL_SERVER.FL_SERVER_PROFILE, FL_RPCTYPE.FL_RPCTYPE_PS_GET_ADVERTISE_REWARD)] = RewardServer.AdvertiseReward,
            [(FL_SERVER.FL_SERVER_SHOP, FL_RPCTYPE.FL_RPCTYPE_SS_GET)] = ShopServer.Get,
            [(FL_SERVER.FL_SERVER_SHOP, FL_RPCTYPE.FL_RPCTYPE_SS_BUY)] = ShopServer.Buy,
            [(FL_SERVER.FL_SERVER_SHOP, FL_RPCTYPE.FL_RPCTYPE_SS_VALIDATERECEIPE)] = ShopServer.ValidateReceipe,
            [(FL_SERVER.FL_SERVER_PROFILE, FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_READITEM)] = ProfileServer.InboxReadItem,
            [(FL_SERVER.FL_SERVER_PROFILE, FL_RPCTYPE.FL_RPCTYPE_PS_XP_SAVE)] = ProfileServer.XpSave,
            [(FL_SERVER.FL_SERVER_PROFILE, FL_RPCTYPE.FL_RPCTYPE_PS_FRIENDLIST_ADD)] = ProfileServer.FriendlistAdd,
            [(FL_SERVER.FL_SERVER_PROFILE, FL_RPCTYPE.FL_RPCTYPE_PS_FRIENDLIST_ACTION)] = ProfileServer.FriendlistAction,
            [(FL_SERVER.FL_SERVER_PROFILE, FL_RPCTYPE.FL_RPCTYPE_PS_QUEST_TIMER_HAS_STARTED)] = ProfileServer.QuestTimerStarted,
            [(FL_SERVER.FL_SERVER_PROFILE, FL_RPCTYPE.FL_RPCTYPE_PS_QUEST_GETREWARD)] = ProfileServer.QuestGetReward,
            [(FL_SERVER.FL_SERVER_PROFILE, FL_RPCTYPE.FL_RPCTYPE_PS_BUY_QUESTREWARD)] = ProfileServer.QuestBuyReward,
            [(FL_SERVER.FL_SERVER_PROFILE, FL_RPCTYPE.FL_RPCTYPE_PS_QUEST_GETNEW)] = ProfileServer.QuestGetNew,
            [(FL_SERVER.FL_SERVER_WORLD, FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_GET)] = WorldServer.SpawnablesGet,
            [(FL_SERVER.FL_SERVER_WORLD, FL_RPCTYPE.FL_RPCTYPE_WS_PLAYER_MOVE)] = WorldServer.PlayerMove,
            [(FL_SERVER.FL_SERVER_WORLD, FL_RPCTYPE.FL_RPCTYPE_WS_EFFICENCY_USE)] = WorldServer.EfficencyUse,
            [(FL_SERVER.FL_SERVER_WORLD, FL_RPCTYPE.FL_RPCTYPE_WS_MINIGAME_GET)] = WorldServer.MinigameGet,
            [(FL_SERVER.FL_SERVER_WORLD, FL_RPCTYPE.FL_RPCTYPE_WS_MINIGAME_STORE)] = WorldServer.MinigameStore,
            [(FL_SERVER.FL_SERVER_CRAFTING, FL_RPCTYPE.FL_RPCTYPE_CS_CRAFT)] = CraftingServer.Craft,
            [(FL_SERVER.FL_SERVER_CRAFTING, FL_RPCTYPE.FL_RPCTYPE_CS_FUSION)] = CraftingServer.Fusion,
            [(FL_SERVER.FL_SERVER_PROFILE, FL_RPCTYPE.FL_RPCTYPE_PS_LEADERBOARD_GET)] = LeaderboardServer.Get,
            [(FL_SERVER.FL_SERVER_MACHTMAKING, FL_RPCTYPE.FL_RPCTYPE_MMS_CLIENT_CONNECT)] = MatchmakingServer.ClientConnect,
            [(FL_SERVER.FL_SERVER_DUELL, FL_RPCTYPE.FL_RPCTYPE_DS_CLIENT_CONNECT)] = DuelServer.ClientConnect,
            [(FL_SERVER.FL_SERVER_DUELL, FL_RPCTYPE.FL_RPCTYPE_DS_ACTION)] = DuelServer.Action,
            [(FL_SERVER.FL_SERVER_DUELL, FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_TURN_END)] = DuelServer.TurnEnd,
            [(FL_SERVER.FL_SERVER_DUELL, FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_INPUTRESPONSE)] = DuelServer.InputResponse,
            [(FL_SERVER.FL_SERVER_DUELL, FL_RPCTYPE.FL_RPCTYPE_DS_ACTION_TIMELEFT_REQUEST)] = DuelServer.TimeLeft,
            [(FL_SERVER.FL_SERVER_TRACKING, FL_RPCTYPE.RPCTYPE_TS_EVENT)] = TrackingServer.Event,
            [(FL_SERVER.FL_SERVER_TRACKING, FL_RPCTYPE.RPCTYPE_TS_CLIENT_EXCEPTION)] = TrackingServer.ClientException,
        };

        /// <summary>
        /// Class names by type id, taken from the game's own message classes as RPCFabrik does.
        /// </summary>
        private static readonly Dictionary<FL_RPCTYPE, string> Names = new Dictionary<FL_RPCTYPE, string>();

        public static void Main(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--status" && i + 1 < args.Length && (args[i + 1] == "maintenance" || args[i + 1] == "update"))
                    Status = args[++i] == "maintenance" ? VERSION_STATUS.MAINTENANCE : VERSION_STATUS.UPDATE_NEEDED;
                else if (args[i] == "--http-port" && i + 1 < args.Length && int.TryParse(args[i + 1], out HttpPort))
                    i++;
                else if (args[i] == "--no-duel-server")
                    NoDuelServer = true;
                else
                {
                    Console.Error.WriteLine("usage: GameServer [--status maintenance|update] [--http-port N] [--no-duel-server]");
                    Environment.Exit(2);
                }
            }

            foreach (FL_RPCBase rpc in SubclassFinder.FindDerivedTypes<FL_RPCBase>(null))
                Names[rpc.typ] = rpc.GetType().Name;
            GameData.Load(AppContext.BaseDirectory);
            for (FL_SERVER server = FL_SERVER.FL_SERVER_VERSION; server <= FL_SERVER.FL_SERVER_TRACKING; server++)
                Connection.Listen(server);
            HttpFiles.Start(HttpPort);
            Print("stand-in game server ready, status " + Status + ", http port " + HttpPort);

            string line;
            while ((line = Console.ReadLine()) != null)
                if (line.Trim() == "quit")
                    return;
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Handle(Connection c, byte[] frame)
        {
            FL_RPCTYPE type = (FL_RPCTYPE)frame[0];
            Print(c.Role + " <- " + Name(type));
            try
            {
                Action<Connection, byte[]> handler;
                if (Handlers.TryGetValue((c.Server, type), out handler))
                {
                    handler(c, frame);
                }
                else
                {
                    Print("unhandled " + Name(type));
                    c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS, type);
                }
            }
            catch (Exception e)
            {
                Print(c.Role + " error on " + Name(type) + ": " + e.Message);
            }
        }

        public static string Name(FL_RPCTYPE type)
        {
            string name;
            return Names.TryGetValue(type, out name) ? name : type.ToString();
        }

        /// <summary>
        /// A reader placed after the 9-byte header, for requests whose class has no reading
        /// constructor: the fields are then read in the order the class's getByteArray writes them.
        /// </summary>
        public static RPC_Builder Body(byte[] frame)
        {
            RPC_Builder b = new RPC_Builder(frame, frame.Length, RPC_BUILDER_STATE.READ);
            new FL_RPCBase().ReadFrom(b);
            return b;
        }

        public static void Print(string line)
        {
            lock (Names)
                Console.WriteLine(line);
        }
    }
}
