// Stand-in for the game's servers: the profile server's reward answers (hourly booster, ads, daily login).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    /// <summary>
    /// Rewards of the data file's "rewards" section, credited to the account as they are sent.
    /// </summary>
    public static class RewardServer
    {
        private static JsonNode Rewards { get { return GameData.Data["rewards"]; } }

        /// <summary>
        /// 104 (u32 account id | u32 booster id) → one of the boosters available is used: 105, the
        /// booster's rewards (as 55, HOURLYBOOSTER) then RPC_DATA_HourlyBooster (u32 id | u16 cooldown |
        /// u16 seconds to the next | u8 available | u8 max). A booster comes every cooldown seconds up to
        /// max; the count starts again from the collect when it was full. None available: EXCECUTED_FAIL.
        /// </summary>
        public static void HourlyBoosterCollect(Connection c, byte[] frame)
        {
            Account a = Player(Program.Body(frame));
            JsonNode h = a.Player["hourlyBooster"];
            int cooldown = (int)h["cooldown"], available, next;
            bool collected;
            lock (GameData.Accounts)
            {
                DateTime now = DateTime.UtcNow;
                int max = (int)h["max"], gained = (int)((now - a.BoosterSince).TotalSeconds / cooldown);
                available = Math.Min(max, (int)h["available"] + gained);
                a.BoosterSince = available == max ? now : a.BoosterSince.AddSeconds(gained * cooldown);
                collected = available > 0;
                if (collected)
                    available--;
                next = cooldown - (int)(now - a.BoosterSince).TotalSeconds;
                h["available"] = GameData.Number(available);
                h["nextAvailableInSec"] = GameData.Number(next);
            }
            if (!collected)
            {
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_FAIL, FL_RPCTYPE.FL_RPCTYPE_PS_HOURLYBOOSTER_COLLECT);
                return;
            }
            Program.Print("PS account " + a.Id + " collected an hourly booster, " + available + " left, next in " + next + " s");
            SendRewards(c, new RPC_PS_HourlyBooster_Update(), a, Rewards["hourlyBooster"], (byte)FL_SHOP_DATA_TYPE.HOURLYBOOSTER, b =>
            {
                b.Write_UINT4((uint)h["id"]);
                b.Write_UINT2((ushort)cooldown);
                b.Write_UINT2((ushort)next);
                b.Write_UINT1((byte)available);
                b.Write_UINT1((byte)h["max"]);
            });
        }

        /// <summary>
        /// 138 (u32 account id) → after an ad watched at least the advertising cooldown (login answer)
        /// after the last rewarded one: 55 with the ad's rewards (UNITY_ADDS); sooner: EXCECUTED_FAIL.
        /// </summary>
        public static void AdvertiseReward(Connection c, byte[] frame)
        {
            Account a = Player(Program.Body(frame));
            bool due;
            lock (GameData.Accounts)
            {
                due = DateTime.UtcNow >= a.AdAt.AddSeconds((int)GameData.Data["server"]["advertiseRewardCooldown"]);
                if (due)
                    a.AdAt = DateTime.UtcNow;
            }
            if (!due)
            {
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_FAIL, FL_RPCTYPE.FL_RPCTYPE_PS_GET_ADVERTISE_REWARD);
                return;
            }
            Program.Print("PS account " + a.Id + " rewarded for an ad");
            SendRewards(c, new RPC_SS_Buyed(), a, Rewards["ad"], (byte)FL_SHOP_DATA_TYPE.UNITY_ADDS);
        }

        /// <summary>
        /// After the inbox request (98, u32 account id) that the client sends when its menu opens: at
        /// the account's first one on a day (server clock, UTC), 97 with that day's login reward (day n
        /// of the account counted from its registration day; the last entry repeats): u8 DAILYLOGIN_TYPE
        /// | u8 n × RewardItem | u16 day.
        /// </summary>
        public static void DailyLogin(Connection c, byte[] frame)
        {
            Account a = Player(Program.Body(frame));
            int today = (int)(GameData.Now() / 86400), day;
            lock (GameData.Accounts)
            {
                if (a == null || a.DailyLoginDay == today)
                    return;
                a.DailyLoginDay = today;
                day = today - (int)(a.Created / 86400) + 1;
            }
            JsonArray days = Rewards["dailyLogin"].AsArray();
            JsonNode entry = days[Math.Min(day, days.Count) - 1];
            Program.Print("PS account " + a.Id + " daily login day " + day);
            SendRewards(c, new RPC_PS_DailyLogin_Received(), a, entry["rewards"], GameData.E<DAILYLOGIN_TYPE>((string)entry["type"]), b => b.Write_UINT2((ushort)day));
        }

        /// <summary>
        /// An answer of u8 type, then u8 n × RewardItem, the rewards credited to the account, then
        /// what tail writes.
        /// </summary>
        public static void SendRewards(Connection c, FL_RPCBase rpc, Account a, JsonNode rewards, byte type, Action<RPC_Builder> tail = null)
        {
            c.Send(rpc, b =>
            {
                b.Write_UINT1(type);
                GameData.Each(b, rewards, false, x =>
                {
                    RewardItem reward = GameData.Reward(x);
                    GameData.Give(a, reward);
                    reward.AddTo(b);
                });
                tail?.Invoke(b);
            }, "for account " + a.Id);
        }

        private static Account Player(RPC_Builder r)
        {
            uint id = r.Read_UINT4();
            return GameData.Find(x => x.Id == id);
        }
    }
}
