// Stand-in for the game's servers: the world server's answers (radar cells, efficiency, radar events, portal minigame).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    /// <summary>
    /// The world of the data file's "world" section: a grid of cells of its size, each with a weather
    /// and three dominant colours picked from its index; timed radar events at its places, each
    /// running for its period and starting again; the portal's boosters. The player's efficiency
    /// (portal energy, 10000 = 100 %) is kept in the account: a move raises it, a portal spends it.
    /// </summary>
    public static class WorldServer
    {
        private static JsonNode World { get { return GameData.Data["world"]; } }

        /// <summary>
        /// 43 (u32 account id | f64 lon | f64 lat) → 44 (RPC_Data_Bounds of the cell: f64 left, bottom,
        /// right, top | u8 weather | u8 daylight | u16 seconds valid | u16 n × RPC_Data_Cell: u8 primary,
        /// secondary, tertiary colour; the 3 × 3 cells around, rows from the north), 108 for the radar
        /// events in those cells, then SUCCESS for 43 (which the developer tool waits for). Any account
        /// id is answered, the developer tool's simulated players too.
        /// </summary>
        public static void SpawnablesGet(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            uint id = r.Read_UINT4();
            double lon = r.Read_DOUBLE8(), lat = r.Read_DOUBLE8();
            double w = (double)World["cell"]["width"], h = (double)World["cell"]["height"];
            long x = (long)Math.Floor(lon / w), y = (long)Math.Floor(lat / h);
            JsonArray weathers = World["weather"].AsArray();
            string weather = (string)weathers[Hash(x, y) % weathers.Count];
            double solarHour = ((DateTime.UtcNow.TimeOfDay.TotalHours + lon / 15) % 24 + 24) % 24;
            c.Send(new RPC_WS_Spawnables_Respond(), b =>
            {
                b.Write_DOUBLE8(x * w);
                b.Write_DOUBLE8(y * h);
                b.Write_DOUBLE8((x + 1) * w);
                b.Write_DOUBLE8((y + 1) * h);
                b.Write_UINT1(GameData.E<WEATHER_TYPS>(weather));
                b.Write_UINT1((byte)(solarHour >= 6 && solarHour < 18 ? 1 : 0));
                b.Write_UINT2((ushort)World["cellValidSec"]);
                b.Write_UINT2(9);
                for (long dy = 1; dy >= -1; dy--)
                    for (long dx = -1; dx <= 1; dx++)
                        foreach (int colour in CellColours(x + dx, y + dy))
                            b.Write_UINT1(GameData.E<SET_COLOR>((string)World["colours"][colour]));
            }, "for player " + id + ", cell " + x + "/" + y + ", " + weather);

            JsonNode[] events = World["events"].AsArray().Where(e => Math.Abs(Math.Floor((double)e["lon"] / w) - x) <= 1 && Math.Abs(Math.Floor((double)e["lat"] / h) - y) <= 1).ToArray();
            if (events.Length > 0)
            {
                c.Send(new RPC_WS_RadarEvent_Create(), b =>
                {
                    b.Write_UINT1((byte)events.Length);
                    foreach (JsonNode e in events)
                    {
                        uint start = Start(e);
                        b.Write_UFLOAT4((float)e["lon"]);
                        b.Write_UFLOAT4((float)e["lat"]);
                        b.Write_UINT4(start);
                        b.Write_UINT4(start + (uint)e["period"]);
                        b.Write_UINT1(GameData.E<RADAR_SPECIAL_EVENT>((string)e["event"]));
                    }
                }, string.Join(", ", events.Select(e => (string)e["event"])));
            }
            c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS, FL_RPCTYPE.FL_RPCTYPE_WS_SPAWNABLES_GET);
        }

        /// <summary>
        /// 115 (u32 account id | f64 lon | f64 lat) → the account's efficiency rises by the data file's
        /// moveGain up to its max: 116 (u16 efficiency).
        /// </summary>
        public static void PlayerMove(Connection c, byte[] frame)
        {
            Account a = Player(Program.Body(frame));
            if (a != null)
                SendEfficency(c, a, Math.Min((int)a.Player["efficency"]["max"], Efficency(a) + (int)World["efficency"]["moveGain"]));
        }

        /// <summary>
        /// 117 (u32 account id) → the portal's cost is spent: 116 with what is left, then SUCCESS; when
        /// that would fall below the account's min: NOT_ENOUGH_PORTAL_ENERGY with the efficiency left.
        /// </summary>
        public static void EfficencyUse(Connection c, byte[] frame)
        {
            Account a = Player(Program.Body(frame));
            int left = Efficency(a) - (int)World["efficency"]["portalCost"];
            if (left < (int)a.Player["efficency"]["min"])
            {
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NOT_ENOUGH_PORTAL_ENERGY, FL_RPCTYPE.FL_RPCTYPE_WS_EFFICENCY_USE, (uint)Efficency(a));
                return;
            }
            SendEfficency(c, a, left);
            c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS, FL_RPCTYPE.FL_RPCTYPE_WS_EFFICENCY_USE);
        }

        /// <summary>
        /// 109 (u32 account id | f64 lon | f64 lat) → 110: u8 the radar event running in the player's
        /// cell (INVALIDE for none) | u8 n × RPC_DATA_Minigame_Booster (u8 reward type | u16 creature or
        /// currency id | u8 weight | u8 colour | u8 n × loadout: u8 chance | u8 n × (RewardItem, count 0 |
        /// u16 min | u16 max | u8 weight)), the data file's boosters; a DOUBLE event doubles the amounts of
        /// the rewards it names.
        /// </summary>
        public static void MinigameGet(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            r.Read_UINT4();
            double lon = r.Read_DOUBLE8(), lat = r.Read_DOUBLE8();
            double w = (double)World["cell"]["width"], h = (double)World["cell"]["height"];
            JsonNode running = World["events"].AsArray().FirstOrDefault(e => Math.Floor((double)e["lon"] / w) == Math.Floor(lon / w) && Math.Floor((double)e["lat"] / h) == Math.Floor(lat / h));
            RADAR_SPECIAL_EVENT special = running == null ? RADAR_SPECIAL_EVENT.INVALIDE : (RADAR_SPECIAL_EVENT)GameData.E<RADAR_SPECIAL_EVENT>((string)running["event"]);
            c.Send(new RPC_WS_Minigame_Response(), b =>
            {
                b.Write_UINT1((byte)special);
                GameData.Each(b, World["boosters"], false, booster =>
                {
                    b.Write_UINT1(GameData.E<REWARD_TYPE>((string)booster["reward"]));
                    b.Write_UINT2((ushort)booster["value"]);
                    b.Write_UINT1((byte)booster["weight"]);
                    b.Write_UINT1(GameData.E<SET_COLOR>((string)booster["colour"]));
                    GameData.Each(b, booster["loadouts"], false, loadout =>
                    {
                        b.Write_UINT1((byte)loadout["chance"]);
                        GameData.Each(b, loadout["items"], false, item =>
                        {
                            RewardItem reward = new RewardItem((REWARD_TYPE)GameData.E<REWARD_TYPE>((string)item["type"]), (int?)item["subType"] ?? 0, (int?)item["typeValue"] ?? 0, 0);
                            int factor = special == RADAR_SPECIAL_EVENT.DOUBLE_ALL || special == (reward.type == REWARD_TYPE.REWARD_TYPE_CREATURE ? RADAR_SPECIAL_EVENT.DOUBLE_CREATURES : RADAR_SPECIAL_EVENT.DOUBLE_RESOURCES) ? 2 : 1;
                            reward.AddTo(b);
                            b.Write_UINT2((ushort)((int)item["min"] * factor));
                            b.Write_UINT2((ushort)((int)item["max"] * factor));
                            b.Write_UINT1((byte)item["weight"]);
                        });
                    });
                });
            }, "special event " + special);
        }

        /// <summary>
        /// 111 (u32 account id | u8 n × (u8 SHOP_CURRENCY | u16 count) | u8 n × RewardItem | u8 rerolls)
        /// → the currencies used are taken (soft currency for rerolls, SHOP_CURRENCY_COUNT for a
        /// rainbow token), the rewards credited (a first monster with its minions), the minigame
        /// counted: SUCCESS.
        /// </summary>
        public static void MinigameStore(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            Account a = Player(r);
            string note = "WS account " + a.Id + " minigame:";
            int used = r.Read_UINT1();
            for (int i = 0; i < used; i++)
            {
                SHOP_CURRENCY currency = (SHOP_CURRENCY)r.Read_UINT1();
                ushort count = r.Read_UINT2();
                GameData.Pay(a, currency == SHOP_CURRENCY.SHOP_CURRENCY_COUNT ? (int)CURRENCY_LIST.CL_FOODTOKEN : (int)currency, count);
                note += " paid " + count + " " + currency + ",";
            }
            int rewards = r.Read_UINT1();
            for (int i = 0; i < rewards; i++)
            {
                RewardItem reward = new RewardItem(r);
                RewardItem[] minions = FirstMonsterMinions(a, reward);
                GameData.Give(a, reward);
                note += " got " + reward.count + " of " + reward.type + " " + (reward.type == REWARD_TYPE.REWARD_TYPE_CREATURE ? reward.typeValue : reward.subType) + ",";
                foreach (RewardItem minion in minions)
                {
                    GameData.Give(a, minion);
                    note += " minion " + minion.typeValue + ",";
                }
            }
            lock (GameData.Accounts)
                a.Player["minigames"] = GameData.Number((int)a.Player["minigames"] + 1);
            Program.Print(note + " " + r.Read_UINT1() + " rerolls");
            c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS, FL_RPCTYPE.FL_RPCTYPE_WS_MINIGAME_STORE);
        }

        /// <summary>
        /// A monster the account has none of yet brings one each of the three creatures after it in
        /// its set, as the client's rewards page shows and adds them (GetMinigameFirstTimeMonster);
        /// another reward brings none.
        /// </summary>
        private static RewardItem[] FirstMonsterMinions(Account a, RewardItem reward)
        {
            if (reward.type != REWARD_TYPE.REWARD_TYPE_CREATURE || CraftingServer.Owned(a, reward.typeValue) != null)
                return new RewardItem[0];
            var (_, _, set, index) = CraftingServer.Find(reward.typeValue);
            if ((string)set[index]["type"] != "MONSTER")
                return new RewardItem[0];
            return set.Skip(index + 1).Take(3).Select(x => new RewardItem(REWARD_TYPE.REWARD_TYPE_CREATURE, 0, (int)x["id"], 1)).ToArray();
        }

        /// <summary>
        /// The indices into the data file's colours of a cell's primary, secondary and tertiary colour.
        /// </summary>
        private static int[] CellColours(long x, long y)
        {
            int n = World["colours"].AsArray().Count, k = Hash(x, y);
            return new[] { k % n, (k / n + 1) % n, (k / n / n + 2) % n };
        }

        private static int Hash(long x, long y)
        {
            return (int)(((x * 73856093) ^ (y * 19349663)) & 0x7fffffff);
        }

        /// <summary>
        /// The start of the event's current run: runs follow one another every period seconds.
        /// </summary>
        private static uint Start(JsonNode e)
        {
            uint now = GameData.Now();
            return now - now % (uint)e["period"];
        }

        private static int Efficency(Account a)
        {
            lock (GameData.Accounts)
                return (int)a.Player["efficency"]["value"];
        }

        private static void SendEfficency(Connection c, Account a, int value)
        {
            lock (GameData.Accounts)
                a.Player["efficency"]["value"] = GameData.Number(value);
            c.Send(new RPC_WS_Efficency_Update(), b => b.Write_UINT2((ushort)value), "account " + a.Id + ": " + value);
        }

        private static Account Player(RPC_Builder r)
        {
            uint id = r.Read_UINT4();
            return GameData.Find(x => x.Id == id);
        }
    }
}
