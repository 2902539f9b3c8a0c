// Stand-in for the game's servers: the data file, the string table and the accounts, all in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace StandInServer
{
    public class Account
    {
        public uint Id;
        public uint Created;
        public string PasswordHash = string.Empty, DeviceId = string.Empty, Name = string.Empty;
        public string RandomName, SwitchCode, FriendCode;
        /// <summary>
        /// The player's own copy of the data file's "player" part.
        /// </summary>
        public JsonNode Player;
        /// <summary>
        /// Reward times: the running hourly booster cooldown's start, the last ad reward, the day of the last daily login reward.
        /// </summary>
        public DateTime BoosterSince = DateTime.UtcNow, AdAt;
        public int DailyLoginDay = -1;
    }

    /// <summary>
    /// data.json and loca.txt beside the program; accounts are kept in memory (the file may seed
    /// some) and guarded by the Accounts lock.
    /// </summary>
    public static class GameData
    {
        public static JsonNode Data;
        public static byte[] Loca;
        public static uint LocaVersion;
        public static List<string> Bundles;
        public static readonly Dictionary<uint, Account> Accounts = new Dictionary<uint, Account>();
        private static uint _nextId;
        private static readonly Random _random = new Random();

        public static uint ClientDataVersion { get { return (uint)Data["clientDataVersion"]; } }

        public static void Load(string folder)
        {
            Data = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "data.json")));
            string table = string.Join("\n", File.ReadAllLines(Path.Combine(folder, "loca.txt")).Where(l => !l.StartsWith("#")));
            Loca = Encoding.UTF8.GetBytes(table);
            // The table's version follows its content, so a changed file is fetched again.
            LocaVersion = 1;
            foreach (byte x in Loca)
                LocaVersion = (LocaVersion * 31 + x) % 65521;

            // Bundle names: the data file's list plus those the client computes from the data:
            // creature sprites per colour and set position, reward icons per currency.
            Bundles = Data["bundles"].AsArray().Select(n => (string)n).ToList();
            JsonArray colors = Data["catalogue"]["colors"].AsArray();
            for (int c = 0; c < colors.Count; c++)
                for (int s = 0; s < colors[c]["sets"].AsArray().Count; s++)
                    Bundles.AddRange(new[] { "creaturespritesc" + (c + 1) + "s" + (s + 1) + ".core", "creaturedetailspritesc" + (c + 1) + "s" + (s + 1) + ".core" });
            Bundles.AddRange(ShopServer.Bundles());
            foreach (JsonNode currency in Data["player"]["currencies"]["list"].AsArray())
                Bundles.AddRange(new[] { "shoprewardcurrencies" + currency["id"] + ".core", "shoprewardspecificcurrencycap" + currency["id"] + ".core" });

            _nextId = (uint)Data["firstAccountId"];
            foreach (JsonNode seed in Data["accounts"].AsArray())
            {
                Account a = NewAccount((uint)seed["id"]);
                a.PasswordHash = (string)seed["passwordHash"];
                a.Name = (string)seed["name"];
                a.RandomName = (string)seed["randomName"];
                a.SwitchCode = (string)seed["switchCode"];
                a.FriendCode = (string)seed["friendCode"];
                _nextId = Math.Max(_nextId, a.Id + 1);
            }
        }

        /// <summary>
        /// A new account with the template's player data, a random name and codes.
        /// </summary>
        public static Account Register(string deviceId, string passwordHash)
        {
            lock (Accounts)
            {
                JsonArray names = Data["randomNames"].AsArray();
                Account a = NewAccount(_nextId++);
                a.DeviceId = deviceId;
                a.PasswordHash = passwordHash;
                a.RandomName = (string)names[_random.Next(names.Count)] + _random.Next(100, 1000);
                a.SwitchCode = Code();
                a.FriendCode = Code();
                return a;
            }
        }

        public static Account Find(Func<Account, bool> match)
        {
            lock (Accounts)
                return Accounts.Values.FirstOrDefault(match);
        }

        private static Account NewAccount(uint id)
        {
            Account a = new Account { Id = id, Created = Now(), Player = Data["player"].DeepClone() };
            Accounts[id] = a;
            return a;
        }

        private static string Code()
        {
            const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            return new string(Enumerable.Range(0, 8).Select(i => letters[_random.Next(letters.Length)]).ToArray());
        }

        public static uint Now()
        {
            return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// An enum value of the game by its name, the type's prefix optional ("RED" = SET_COLOR_RED).
        /// </summary>
        public static byte E<T>(string name) where T : struct, Enum
        {
            T value;
            if (!Enum.TryParse(name, out value) && !Enum.TryParse(typeof(T).Name + "_" + name, out value))
                throw new InvalidDataException("data.json: " + name + " is no " + typeof(T).Name);
            return Convert.ToByte(value);
        }

        /// <summary>
        /// Writes the count (u16 if wide, else u8), then each item.
        /// </summary>
        public static void Each(RPC_Builder b, JsonNode list, bool wide, Action<JsonNode> write)
        {
            JsonArray items = list.AsArray();
            if (wide)
                b.Write_UINT2((ushort)items.Count);
            else
                b.Write_UINT1((byte)items.Count);
            foreach (JsonNode item in items)
                write(item);
        }

        /// <summary>
        /// Writes a u8 count, then each key and value of a JSON object.
        /// </summary>
        public static void EachPair(RPC_Builder b, JsonNode map, Action<string, JsonNode> write)
        {
            JsonObject pairs = map.AsObject();
            b.Write_UINT1((byte)pairs.Count);
            foreach (KeyValuePair<string, JsonNode> pair in pairs)
                write(pair.Key, pair.Value);
        }

        /// <summary>
        /// A number node that reads back as any number type, as those parsed from the data file do.
        /// </summary>
        public static JsonNode Number(long value)
        {
            return JsonNode.Parse(value.ToString());
        }

        /// <summary>
        /// A reward of the data file: { "type": REWARD_TYPE name, "subType", "typeValue", "count" }.
        /// </summary>
        public static RewardItem Reward(JsonNode r)
        {
            return new RewardItem((REWARD_TYPE)E<REWARD_TYPE>((string)r["type"]), (int?)r["subType"] ?? 0, (int?)r["typeValue"] ?? 0, (int)r["count"]);
        }

        /// <summary>
        /// Credits a reward to the account as the client's AddRewardsToAccount does: a currency up to
        /// its cap (0 = none), resources and creatures by id, a currency's cap, the general cap with
        /// every capped currency's, each creature of a set, and player XP (which the client's XP save
        /// leaves out); other kinds are not kept here.
        /// </summary>
        public static void Give(Account a, RewardItem r)
        {
            lock (Accounts)
            {
                JsonNode p = a.Player;
                if (r.type == REWARD_TYPE.REWARD_TYPE_CURRENCY)
                {
                    JsonNode c = p["currencies"]["list"].AsArray().First(x => (int)x["id"] == r.subType);
                    int current = (int)c["current"], cap = (int)c["cap"];
                    c["current"] = Number(cap > 0 ? Math.Min(current + r.count, Math.Max(cap, current)) : current + r.count);
                }
                else if (r.type == REWARD_TYPE.REWARD_TYPE_RESSOURCE || r.type == REWARD_TYPE.REWARD_TYPE_CREATURE)
                {
                    JsonArray list = p[r.type == REWARD_TYPE.REWARD_TYPE_RESSOURCE ? "resources" : "creatures"].AsArray();
                    JsonNode item = list.FirstOrDefault(x => (int)x["id"] == r.typeValue);
                    if (item == null)
                        list.Add(item = JsonNode.Parse("{ \"id\": " + r.typeValue + ", \"count\": 0" + (r.type == REWARD_TYPE.REWARD_TYPE_CREATURE ? ", \"level\": 1 }" : " }")));
                    item["count"] = Number((int)item["count"] + r.count);
                }
                else if (r.type == REWARD_TYPE.CAP_EXTENSION_SPECIFIC_CURRENCY)
                {
                    JsonArray list = p["currencies"]["list"].AsArray();
                    JsonNode c = list.FirstOrDefault(x => (int)x["id"] == r.subType);
                    if (c == null)
                        list.Add(c = JsonNode.Parse("{ \"id\": " + r.subType + ", \"current\": 0, \"cap\": 0, \"highlighted\": 0 }"));
                    c["cap"] = Number((int)c["cap"] + r.count);
                }
                else if (r.type == REWARD_TYPE.CAP_EXTENSION_ALL_CURRENCY)
                {
                    p["currencies"]["generalCap"] = Number((int)p["currencies"]["generalCap"] + r.count);
                    foreach (JsonNode c in p["currencies"]["list"].AsArray().Where(x => (int)x["cap"] > 0))
                        c["cap"] = Number((int)c["cap"] + r.count);
                }
                else if (r.type == REWARD_TYPE.CREATURE_SET)
                {
                    JsonNode set = Data["catalogue"]["colors"].AsArray().SelectMany(c => c["sets"].AsArray()).First(x => (int)x["id"] == r.typeValue);
                    foreach (JsonNode id in set["creatures"].AsArray())
                        Give(a, new RewardItem(REWARD_TYPE.REWARD_TYPE_CREATURE, 0, (int)id, r.count));
                }
                else if (r.type == REWARD_TYPE.PLAYER_XP)
                    p["xp"]["current"] = Number((uint)p["xp"]["current"] + r.count);
            }
        }

        /// <summary>
        /// Takes price of the currency; false (nothing taken) when the account has less.
        /// </summary>
        public static bool Pay(Account a, int currencyId, uint price)
        {
            lock (Accounts)
            {
                JsonNode c = a.Player["currencies"]["list"].AsArray().First(x => (int)x["id"] == currencyId);
                if ((uint)c["current"] < price)
                    return false;
                c["current"] = Number((uint)c["current"] - price);
                return true;
            }
        }
    }
}
