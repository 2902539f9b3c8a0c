// Stand-in for the game's servers: writes the login answer RPC_LS_ClientDatabaseInit from the data file.
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    /// <summary>
    /// Writes every field in the order RPC_LS_ClientDatabaseInit(byte[]) and the classes it calls
    /// read them (their summaries give the layouts).
    /// </summary>
    public static class DatabaseInit
    {
        /// <summary>
        /// ShopBase: u32 id | u8 offer style | u8 promotion | str8 banderole | u16 package | u16 content | u16 loca.
        /// </summary>
        public static void WriteShopBase(RPC_Builder b, JsonNode o)
        {
            b.Write_UINT4((uint)o["id"]);
            b.Write_UINT1(GameData.E<OFFER_STYLE>((string)o["style"]));
            b.Write_UINT1(GameData.E<PROMOTION_TYPE>((string)o["promotion"]));
            b.Write_STRING((string)o["banderole"]);
            b.Write_UINT2((ushort)o["idPackage"]);
            b.Write_UINT2((ushort)o["idContent"]);
            b.Write_UINT2((ushort)o["idLoca"]);
        }

        public static void Send(Connection c, Account a)
        {
            c.Send(new RPC_LS_ClientDatabaseInit(), b => Write(b, a), "for account " + a.Id + ", friend code " + a.FriendCode);
        }

        private static void Write(RPC_Builder b, Account a)
        {
            JsonNode d = GameData.Data, p = a.Player;
            b.Write_UINT4(GameData.Now());
            b.Write_UINT2((ushort)d["server"]["leaderboardUpdateRateInSec"]);
            b.Write_UINT2((ushort)d["server"]["advertiseRewardCooldown"]);

            // RPC_Data_PlayerData
            b.Write_UINT4(a.Id);
            b.Write_UINT1(GameData.E<USERTYPE>((string)p["accountType"]));
            b.Write_STRING(a.SwitchCode);
            b.Write_STRING(a.RandomName);
            b.Write_STRING(a.Name);
            b.Write_UINT4((uint)p["wins"]);
            b.Write_UFLOAT4((float)p["maxElo"]);
            b.Write_UINT4((uint)p["minigames"]);
            WriteInbox(b, a);
            b.Write_UINT1((byte)p["xp"]["level"]);
            b.Write_UINT4((uint)p["xp"]["current"]);
            b.Write_UINT4((uint)p["xp"]["needed"]);
            JsonNode h = p["hourlyBooster"];
            b.Write_UINT4((uint)h["id"]);
            b.Write_UINT2((ushort)h["cooldown"]);
            b.Write_UINT2((ushort)h["nextAvailableInSec"]);
            b.Write_UINT1((byte)h["available"]);
            b.Write_UINT1((byte)h["max"]);
            WriteLeaderboard(b, p["leaderboard"]);
            b.Write_UINT4((uint)p["currencies"]["generalCap"]);
            GameData.Each(b, p["currencies"]["list"], false, x =>
            {
                b.Write_UINT2((ushort)x["id"]);
                b.Write_UINT4((uint)x["current"]);
                b.Write_UINT4((uint)x["cap"]);
                b.Write_UINT1((byte)x["highlighted"]);
            });
            JsonNode e = p["efficency"];
            b.Write_UINT2((ushort)e["value"]);
            b.Write_UINT2((ushort)e["min"]);
            b.Write_UINT2((ushort)e["max"]);
            b.Write_UINT2((ushort)e["updateRateSec"]);
            b.Write_UINT4(a.Created);
            b.Write_UINT1((byte)p["quests"]["inTutorial"]);
            b.Write_UINT1((byte)p["quests"]["slots"]);
            GameData.Each(b, p["quests"]["list"], false, q => WriteQuest(b, q));
            b.Write_STRING(a.FriendCode);
            GameData.Each(b, p["friends"], false, f => WriteFriend(b, f));

            // The player's resources and creatures.
            GameData.Each(b, p["resources"], true, r =>
            {
                b.Write_UINT2((ushort)r["id"]);
                b.Write_UINT2((ushort)r["count"]);
            });
            GameData.Each(b, p["creatures"], true, r =>
            {
                b.Write_UINT2((ushort)r["id"]);
                b.Write_UINT2((ushort)r["count"]);
                b.Write_UINT1((byte)r["level"]);
            });

            WriteLaborData(b, d["catalogue"]);

            // RPC_Data_StaticShopOffers: the only offer type it reads is BOOSTER (BoosterData).
            JsonNode o = d["staticOffer"];
            b.Write_UINT1((byte)SHOP_OFFER_TYPE.SHOP_OFFER_TYPE_BOOSTER);
            WriteShopBase(b, o);
            b.Write_UINT1(GameData.E<OFFER_RUNTIME_TYPE>((string)o["runtimeType"]));
            b.Write_UINT4((uint)o["runtimeValue"]);
            b.Write_UINT1(GameData.E<SHOP_CURRENCY>((string)o["currency"]));
            b.Write_UINT2((ushort)o["price"]);
            b.Write_UINT2((ushort)o["minSoftCurrencyNeededForBooster"]);

            // RPC_DATA_FusionData: per tier the config, global levels, max levels, upgrades.
            GameData.Each(b, d["fusion"], false, t =>
            {
                b.Write_UINT1((byte)t["tier"]);
                b.Write_UINT1((byte)t["maxLevel"]);
                GameData.EachPair(b, t["duplicates"], (level, n) => { b.Write_UINT1(byte.Parse(level)); b.Write_UINT2((ushort)n); });
                GameData.EachPair(b, t["costSC"], (type, levels) =>
                {
                    b.Write_UINT1(GameData.E<CREATURE_TYPE>(type));
                    GameData.EachPair(b, levels, (level, n) => { b.Write_UINT1(byte.Parse(level)); b.Write_UINT2((ushort)n); });
                });
                GameData.EachPair(b, t["maxLevels"], (type, n) => { b.Write_UINT1(GameData.E<CREATURE_TYPE>(type)); b.Write_UINT1((byte)n); });
                GameData.EachPair(b, t["upgrades"], (type, factors) =>
                {
                    b.Write_UINT1(GameData.E<CREATURE_TYPE>(type));
                    GameData.EachPair(b, factors, (kind, f) => { b.Write_UINT1(GameData.E<CREATURE_GLOBALUPGRADE_PER_LEVEL>(kind)); b.Write_UFLOAT4((float)f); });
                });
            });

            // RPC_DATA_Loca: ability sets, then abilities (u16 counts).
            JsonObject sets = d["abilitySets"].AsObject(), abilities = d["abilities"].AsObject();
            b.Write_UINT2((ushort)sets.Count);
            foreach (var set in sets)
            {
                b.Write_UINT2(ushort.Parse(set.Key));
                GameData.Each(b, set.Value, false, id => b.Write_UINT2((ushort)id));
            }
            b.Write_UINT2((ushort)abilities.Count);
            foreach (var ability in abilities)
            {
                b.Write_UINT2(ushort.Parse(ability.Key));
                b.Write_UINT1(GameData.E<ABILITY_TARGET>((string)ability.Value["target"]));
                b.Write_UINT1(GameData.E<ABILITY_TYPE>((string)ability.Value["type"]));
                GameData.Each(b, ability.Value["values"], false, v => b.Write_UINT2((ushort)v));
            }

            // RPC_DATA_Core_XP, RPC_DATA_Config_Minigame
            GameData.EachPair(b, d["coreXp"]["sources"], (source, xp) => { b.Write_UINT1(GameData.E<EXP_SOURCES>(source)); b.Write_UINT2((ushort)xp); });
            GameData.EachPair(b, d["coreXp"]["tierModifier"], (tier, m) => { b.Write_UINT1(byte.Parse(tier)); b.Write_UINT4((uint)m); });
            GameData.Each(b, d["minigame"]["rerollCosts"], false, n => b.Write_UINT2((ushort)n));
            b.Write_UINT1((byte)d["minigame"]["rerollCountMax"]);
            GameData.Each(b, d["minigame"]["rerollBonus"], false, n => b.Write_UINT1((byte)n));
        }

        /// <summary>
        /// RPC_DATA_Questdata: u16 id | u8 difficulty | u8 type | u8 mode | u32 amount | u8 portal tier | u16 slot.
        /// </summary>
        public static void WriteQuest(RPC_Builder b, JsonNode q)
        {
            b.Write_UINT2((ushort)q["id"]);
            b.Write_UINT1(GameData.E<QUEST_DIFFICULTY>((string)q["difficulty"]));
            b.Write_UINT1(GameData.E<QUEST_TYPE>((string)q["type"]));
            b.Write_UINT1(GameData.E<QUEST_MODE>((string)q["mode"]));
            b.Write_UINT4((uint)q["amount"]);
            b.Write_UINT1(GameData.E<QUEST_PORTAL_TIER>((string)q["portalTier"]));
            b.Write_UINT2((ushort)q["slot"]);
        }

        /// <summary>
        /// RPC_DATA_Friend: u32 id | str8 name | u8 level | u16 max Elo | u16 wins | u32 next gift time.
        /// </summary>
        public static void WriteFriend(RPC_Builder b, JsonNode f)
        {
            b.Write_UINT4((uint)f["id"]);
            b.Write_STRING((string)f["name"]);
            b.Write_UINT1((byte)f["level"]);
            b.Write_UINT2((ushort)f["maxElo"]);
            b.Write_UINT2((ushort)f["wins"]);
            b.Write_UINT4((uint)f["nextGiftAt"]);
        }

        /// <summary>
        /// RPC_DATA_Inbox: every item counts as unread; the time is that of the newest item a friend
        /// sent, else the account's creation.
        /// </summary>
        public static void WriteInbox(RPC_Builder b, Account a)
        {
            JsonNode items = a == null ? new JsonArray() : a.Player["inbox"];
            b.Write_UINT4(a == null ? GameData.Now() : (uint?)a.Player["inboxFrom"] ?? a.Created);
            b.Write_UINT2((ushort)items.AsArray().Count);
            GameData.Each(b, items, false, i =>
            {
                byte type = GameData.E<INBOX_ITEM_TYPE>((string)i["type"]);
                b.Write_UINT1(type);
                b.Write_UINT4((uint)i["id"]);
                b.Write_STRING((string)i["head"]);
                b.Write_STRING((string)i["text"]);
                if (type == (byte)INBOX_ITEM_TYPE.FRIENDLIST_GIFT)
                    b.Write_STRING((string)i["sender"]);
                if (type == (byte)INBOX_ITEM_TYPE.CLIENT_CONFIG_CHANGE)
                {
                    b.Write_STRING((string)i["key"]);
                    b.Write_STRING((string)i["value"]);
                }
            });
        }

        public static void WriteLeaderboard(RPC_Builder b, JsonNode l)
        {
            b.Write_UFLOAT4((float)l["currentElo"]);
            b.Write_UFLOAT4((float)l["bestElo"]);
            b.Write_UINT4((uint)l["position"]);
            b.Write_UINT4((uint)l["previousPosition"]);
            foreach (string table in new[] { "current", "previous" })
                GameData.Each(b, l[table], false, x =>
                {
                    b.Write_UINT4((uint)x["position"]);
                    b.Write_STRING((string)x["name"]);
                    b.Write_UINT1((byte)x["level"]);
                    b.Write_UINT2((ushort)x["elo"]);
                    b.Write_UINT1(GameData.E<LEADERBOARD_ENTRY_HIGHTLIGHT_COMBAT>((string)x["highlight"]));
                });
            GameData.Each(b, l["rewards"], false, x =>
            {
                b.Write_UINT2((ushort)x["elo"]);
                b.Write_UINT1(GameData.E<LEADERBOARD_REWARD_SKIN_COMBAT>((string)x["skin"]));
            });
        }

        /// <summary>
        /// LaborData: resources, creatures (stats, bonuses and abilities from their type), then the
        /// colours with their sets. Each creature of a set gets the recipe CraftingServer.Recipe
        /// builds; Recipe.AddTo writes it.
        /// </summary>
        private static void WriteLaborData(RPC_Builder b, JsonNode cat)
        {
            GameData.Each(b, cat["resources"], true, r =>
            {
                b.Write_UINT2((ushort)r["id"]);
                b.Write_UINT1(GameData.E<SET_COLOR>((string)r["color"]));
                b.Write_UINT1(GameData.E<RESSOURCE_RARITY>((string)r["quality"]));
                b.Write_UINT2((ushort)r["comboBonus"]);
            });
            GameData.Each(b, cat["creatures"], true, c =>
            {
                JsonNode t = cat["creatureTypes"][(string)c["type"]];
                b.Write_UINT2((ushort)c["id"]);
                b.Write_UINT1(GameData.E<SET_COLOR>((string)c["color"]));
                b.Write_UINT1(GameData.E<RESSOURCE_RARITY>((string)c["quality"]));
                b.Write_UINT1(GameData.E<CREATURE_TYPE>((string)c["type"]));
                GameData.EachPair(b, t["stats"], (stat, n) => { b.Write_UINT1(GameData.E<CREATURE_STATE>(stat)); b.Write_UINT2((ushort)n); });
                GameData.EachPair(b, t["ownBonus"], (bonus, f) => { b.Write_UINT1(GameData.E<CREATURE_BONUS>(bonus)); b.Write_UFLOAT4((float)f); });
                GameData.EachPair(b, t["passive"], (bonus, f) =>
                {
                    b.Write_UINT1(GameData.E<CREATURE_PASSIVE_BONUS>(bonus));
                    b.Write_UFLOAT4((float)f[0]);
                    b.Write_UFLOAT4((float)f[1]);
                });
                b.Write_UINT2((ushort)t["abilityPos"]);
                b.Write_UINT2((ushort)t["abilityNeg"]);
            });
            GameData.Each(b, cat["colors"], false, color =>
            {
                b.Write_UINT1(GameData.E<SET_COLOR>((string)color["color"]));
                GameData.Each(b, color["sets"], false, set =>
                {
                    JsonNode[] creatures = set["creatures"].AsArray().Select(id => cat["creatures"].AsArray().First(c => (int)c["id"] == (int)id)).ToArray();
                    b.Write_UINT2((ushort)set["id"]);
                    b.Write_UINT1((byte)creatures.Length);
                    for (int i = 0; i < creatures.Length; i++)
                        CraftingServer.Recipe(cat, color, creatures[i], i).AddTo(b);
                });
            });
        }
    }
}
