// Stand-in for the game's servers: the profile server's answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandInServer
{
    /// <summary>
    /// Inbox, XP, friends and quests, answered from the account's player data and the data file's
    /// "profile" section.
    /// </summary>
    public static class ProfileServer
    {
        private static JsonNode Profile { get { return GameData.Data["profile"]; } }

        /// <summary>
        /// 98 (u32 account id) → 99 with that account's inbox (empty for an unknown id).
        /// </summary>
        public static void InboxGet(Connection c, byte[] frame)
        {
            uint id = Program.Body(frame).Read_UINT4();
            Account a = GameData.Find(x => x.Id == id);
            c.Send(new RPC_PS_Inbox_Respond(), b => DatabaseInit.WriteInbox(b, a));
        }

        /// <summary>
        /// 100 (u32 account id | u32 item id) → the item leaves the inbox. A text or a configuration
        /// change: SUCCESS with the item's id; an item with rewards: they are credited and come back
        /// as 55 RPC_SS_Buyed (INBOX); an unknown item: EXCECUTED_FAIL.
        /// </summary>
        public static void InboxReadItem(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            Account a = Player(r);
            uint itemId = r.Read_UINT4();
            JsonArray inbox = a.Player["inbox"].AsArray();
            JsonNode item = inbox.FirstOrDefault(i => (uint)i["id"] == itemId);
            if (item == null)
            {
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_FAIL, FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_READITEM);
                return;
            }
            inbox.Remove(item);
            Program.Print("PS account " + a.Id + " read inbox item " + itemId + " (" + item["type"] + ")");
            if (item["rewards"] == null)
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS, FL_RPCTYPE.FL_RPCTYPE_PS_INBOX_READITEM, itemId);
            else
                SendRewards(c, new RPC_SS_Buyed(), a, item["rewards"], b => b.Write_UINT1((byte)FL_SHOP_DATA_TYPE.INBOX));
        }

        /// <summary>
        /// 101 (u32 account id | u32 client's XP | u8 n × {u8 XP_CLIENT_SRC | u32 XP}) → the XP is
        /// added; 102 with the XP state, or for each level reached (the XP needed for the next from
        /// xpLevels) its rewards are credited and 103 lists the levels.
        /// </summary>
        public static void XpSave(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            Account a = Player(r);
            r.Read_UINT4();
            int count = r.Read_UINT1();
            uint added = 0;
            for (int i = 0; i < count; i++)
            {
                r.Read_UINT1();
                added += r.Read_UINT4();
            }
            JsonNode xp = a.Player["xp"];
            xp["current"] = GameData.Number((uint)xp["current"] + added);
            List<JsonNode> levels = new List<JsonNode>();
            while ((uint)xp["current"] >= (uint)xp["needed"])
            {
                JsonArray table = Profile["xpLevels"].AsArray();
                JsonNode level = table.FirstOrDefault(l => (int)l["level"] == (int)xp["level"] + 1) ?? table[table.Count - 1];
                xp["current"] = GameData.Number((uint)xp["current"] - (uint)xp["needed"]);
                xp["level"] = GameData.Number((int)xp["level"] + 1);
                xp["needed"] = level["needed"].DeepClone();
                levels.Add(level);
            }
            Program.Print("PS account " + a.Id + " +" + added + " XP: level " + xp["level"] + ", " + xp["current"] + " / " + xp["needed"]);
            if (levels.Count == 0)
            {
                c.Send(new RPC_PS_XP_Current(), b => WriteXp(b, (int)xp["level"], (uint)xp["current"], (uint)xp["needed"]));
                return;
            }
            c.Send(new RPC_PS_XP_LevelUp(), b =>
            {
                b.Write_UINT1((byte)levels.Count);
                for (int i = 0; i < levels.Count; i++)
                {
                    WriteXp(b, (int)xp["level"] - levels.Count + 1 + i, i == levels.Count - 1 ? (uint)xp["current"] : 0, (uint)levels[i]["needed"]);
                    WriteRewards(b, a, levels[i]["rewards"]);
                }
            });
        }

        /// <summary>
        /// 139 (u32 account id | str8 friend code) → both become friends and 140 (ADD) with the
        /// friend; NO_PLAYER_FOUND_FOR_FRIEND_CODE, NOT_ALLOWED_TO_FRIEND_YOURSELF or ALREADY_FRIENDS.
        /// </summary>
        public static void FriendlistAdd(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            Account a = Player(r);
            string code = r.Read_STRING();
            Account friend = GameData.Find(x => x.FriendCode == code);
            RPC_RECEIVE_STATE error = friend == null ? RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NO_PLAYER_FOUND_FOR_FRIEND_CODE
                : friend == a ? RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NOT_ALLOWED_TO_FRIEND_YOURSELF
                : Friend(a, friend.Id) != null ? RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_ALREADY_FRIENDS
                : RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS;
            if (error != RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS)
            {
                c.Ack(error, FL_RPCTYPE.FL_RPCTYPE_PS_FRIENDLIST_ADD);
                return;
            }
            a.Player["friends"].AsArray().Add(FriendEntry(friend, 0));
            friend.Player["friends"].AsArray().Add(FriendEntry(a, 0));
            SendFriend(c, RPC_FRIENDLIST_ACTION_TYPE.ADD, Friend(a, friend.Id));
        }

        /// <summary>
        /// 141 (u8 RPC_FRIENDLIST_ACTION_TYPE | u32 account id | u32 friend id) → REMOVE: both leave
        /// each other's list; SEND_GIFT: friendGift comes first in the friend's inbox and the next
        /// gift waits its cooldown; each answered by 140 with the friend. UPDATE: the friends' names,
        /// levels and scores are read again, SUCCESS.
        /// </summary>
        public static void FriendlistAction(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            RPC_FRIENDLIST_ACTION_TYPE action = (RPC_FRIENDLIST_ACTION_TYPE)r.Read_UINT1();
            Account a = Player(r);
            uint friendId = r.Read_UINT4();
            Account other = GameData.Find(x => x.Id == friendId);
            JsonNode entry = Friend(a, friendId);
            if (action == RPC_FRIENDLIST_ACTION_TYPE.UPDATE)
            {
                JsonArray friends = a.Player["friends"].AsArray();
                for (int i = 0; i < friends.Count; i++)
                    friends[i] = FriendEntry(GameData.Find(x => x.Id == (uint)friends[i]["id"]), (uint)friends[i]["nextGiftAt"]);
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS, FL_RPCTYPE.FL_RPCTYPE_PS_FRIENDLIST_ACTION);
            }
            else if (entry == null || (action == RPC_FRIENDLIST_ACTION_TYPE.SEND_GIFT && (uint)entry["nextGiftAt"] > GameData.Now()))
            {
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_FAIL, FL_RPCTYPE.FL_RPCTYPE_PS_FRIENDLIST_ACTION);
            }
            else if (action == RPC_FRIENDLIST_ACTION_TYPE.REMOVE)
            {
                a.Player["friends"].AsArray().Remove(entry);
                other.Player["friends"].AsArray().Remove(Friend(other, a.Id));
                SendFriend(c, action, entry);
            }
            else if (action == RPC_FRIENDLIST_ACTION_TYPE.SEND_GIFT)
            {
                JsonNode gift = Profile["friendGift"];
                entry["nextGiftAt"] = GameData.Number(GameData.Now() + (uint)gift["cooldown"]);
                JsonArray inbox = other.Player["inbox"].AsArray();
                inbox.Insert(0, new JsonObject
                {
                    ["type"] = "FRIENDLIST_GIFT", ["id"] = GameData.Number(inbox.Select(i => (uint)i["id"]).DefaultIfEmpty(0u).Max() + 1), ["head"] = (string)gift["head"],
                    ["text"] = (string)gift["text"], ["sender"] = Name(a), ["rewards"] = gift["rewards"].DeepClone(),
                });
                other.Player["inboxFrom"] = GameData.Number(GameData.Now());
                Program.Print("PS account " + a.Id + " sent a gift to " + other.Id);
                SendFriend(c, action, entry);
            }
        }

        /// <summary>
        /// 133 (u32 account id | u16 slot) → the slot's reward portal opens openingTime seconds from
        /// now: 134 (u64 unix time | u16 slot).
        /// </summary>
        public static void QuestTimerStarted(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            Account a = Player(r);
            ushort slot = r.Read_UINT2();
            JsonNode quest = Quest(a, slot);
            quest["collectAt"] = GameData.Number(GameData.Now() + (uint)Profile["quests"]["openingTime"][(string)quest["difficulty"]]);
            c.Send(new RPC_PS_SendCollectingTime(), b =>
            {
                b.Write_UINT4((uint)quest["collectAt"]);
                b.Write_UINT4(0);
                b.Write_UINT2(slot);
            }, "slot " + slot + " opens at " + quest["collectAt"]);
        }

        /// <summary>
        /// 131 (u32 account id | u16 slot) → once the portal is open, the quest's rewards (by
        /// difficulty) are credited and the slot is emptied: 132 (u16 slot | u8 n × RewardItem);
        /// EXCECUTED_FAIL before.
        /// </summary>
        public static void QuestGetReward(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            Account a = Player(r);
            ushort slot = r.Read_UINT2();
            JsonNode quest = Quest(a, slot);
            if (quest?["collectAt"] == null || (uint)quest["collectAt"] > GameData.Now())
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_FAIL, FL_RPCTYPE.FL_RPCTYPE_PS_QUEST_GETREWARD);
            else
                SendQuestReward(c, a, quest);
        }

        /// <summary>
        /// 136 (u32 account id | u16 slot | u32 price | u16 currency id) → the price is taken and the
        /// quest's rewards given as for 131; ERROR_NOT_ENOUGHT_RESOURCES when the account has less.
        /// </summary>
        public static void QuestBuyReward(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            Account a = Player(r);
            JsonNode quest = Quest(a, r.Read_UINT2());
            uint price = r.Read_UINT4();
            if (quest == null || !GameData.Pay(a, r.Read_UINT2(), price))
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NOT_ENOUGHT_RESOURCES, FL_RPCTYPE.FL_RPCTYPE_PS_BUY_QUESTREWARD);
            else
                SendQuestReward(c, a, quest);
        }

        /// <summary>
        /// 128 (u32 account id | u16 slot) → the pool's next quest that the account does not hold
        /// goes into the slot: 129 (RPC_DATA_Questdata).
        /// </summary>
        public static void QuestGetNew(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            Account a = Player(r);
            ushort slot = r.Read_UINT2();
            JsonNode quests = a.Player["quests"];
            JsonArray pool = Profile["quests"]["pool"].AsArray(), list = quests["list"].AsArray();
            JsonNode quest;
            do
            {
                quest = pool[(int)quests["next"] % pool.Count].DeepClone();
                quests["next"] = GameData.Number((int)quests["next"] + 1);
            }
            while (list.Any(q => (int)q["id"] == (int)quest["id"]));
            quest["slot"] = GameData.Number(slot);
            list.Add(quest);
            c.Send(new RPC_PS_New_Quest(), b => DatabaseInit.WriteQuest(b, quest), "quest " + quest["id"] + " in slot " + slot);
        }

        private static void SendQuestReward(Connection c, Account a, JsonNode quest)
        {
            a.Player["quests"]["list"].AsArray().Remove(quest);
            SendRewards(c, new RPC_PS_Quest_Reward(), a, Profile["quests"]["rewards"][(string)quest["difficulty"]], b => b.Write_UINT2((ushort)quest["slot"]));
        }

        /// <summary>
        /// The account whose id comes next in the request.
        /// </summary>
        private static Account Player(RPC_Builder r)
        {
            uint id = r.Read_UINT4();
            return GameData.Find(x => x.Id == id);
        }

        private static JsonNode Quest(Account a, ushort slot)
        {
            return a.Player["quests"]["list"].AsArray().FirstOrDefault(q => (int)q["slot"] == slot);
        }

        /// <summary>
        /// An answer of head, then u8 n × RewardItem, the rewards credited to the account.
        /// </summary>
        private static void SendRewards(Connection c, FL_RPCBase rpc, Account a, JsonNode rewards, Action<RPC_Builder> head)
        {
            c.Send(rpc, b =>
            {
                head(b);
                WriteRewards(b, a, rewards);
            }, "for account " + a.Id);
        }

        private static void WriteRewards(RPC_Builder b, Account a, JsonNode rewards)
        {
            GameData.Each(b, rewards, false, x =>
            {
                RewardItem reward = GameData.Reward(x);
                GameData.Give(a, reward);
                reward.AddTo(b);
            });
        }

        /// <summary>
        /// RPC_DATA_XP: u8 level | u32 XP | u32 XP needed for the next level.
        /// </summary>
        private static void WriteXp(RPC_Builder b, int level, uint current, uint needed)
        {
            b.Write_UINT1((byte)level);
            b.Write_UINT4(current);
            b.Write_UINT4(needed);
        }

        private static JsonNode Friend(Account a, uint id)
        {
            return a.Player["friends"].AsArray().FirstOrDefault(f => (uint)f["id"] == id);
        }

        private static string Name(Account a)
        {
            return a.Name.Length > 0 ? a.Name : a.RandomName;
        }

        /// <summary>
        /// A friend as the login answer lists it.
        /// </summary>
        private static JsonObject FriendEntry(Account friend, uint nextGiftAt)
        {
            return new JsonObject
            {
                ["id"] = GameData.Number(friend.Id), ["name"] = Name(friend), ["level"] = GameData.Number((int)friend.Player["xp"]["level"]),
                ["maxElo"] = GameData.Number((long)(float)friend.Player["maxElo"]), ["wins"] = GameData.Number((long)friend.Player["wins"]), ["nextGiftAt"] = GameData.Number(nextGiftAt),
            };
        }

        /// <summary>
        /// 140: u8 the action answered | RPC_DATA_Friend.
        /// </summary>
        private static void SendFriend(Connection c, RPC_FRIENDLIST_ACTION_TYPE action, JsonNode f)
        {
            c.Send(new RPC_PS_Friendlist_Update(), b =>
            {
                b.Write_UINT1((byte)action);
                DatabaseInit.WriteFriend(b, f);
            }, action + " " + f["name"]);
        }
    }
}
