// Stand-in for the game's servers: the duel server, running a plain match (not the game's rules).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandInServer
{
    /// <summary>
    /// A plain match of two seats, p1 (the player who matched or joined first, who begins) and p2.
    /// Each seat's deck is a set of the catalogue (the first set for an unknown id): the champion, two
    /// board monsters a monster creature and one minion a minion creature (up to handMinions); the
    /// minions are dealt from the deck into the hand when the match begins. Each turn the server asks the seat on turn to
    /// activate one unit: its champion or any monster still hidden on the board, and besides one
    /// minion of its hand. An activated monster is shown and fights for its owner; the champion and a
    /// minion fight for their seat (a played minion goes to the graveyard); the other champion loses
    /// the unit's DMG. A champion at 0 ends the match, as do the turn limit and a fully played board
    /// (by health), and a forfeit. The stand-in opponent plays a minion of its hand, if any, and
    /// passes; a turn not ended within secondsPerTurn times out.
    /// </summary>
    public static class DuelServer
    {
        public class Seat
        {
            public readonly uint Id;
            public readonly string Name;
            public readonly int SetId, Elo, Level;
            /// <summary>
            /// Null for the stand-in opponent.
            /// </summary>
            public Connection Client;
            public bool Ready;
            public int Hp;
            public byte Champion;
            public readonly List<byte> Monsters = new List<byte>(), Minions = new List<byte>();

            public Seat(uint id, string name, int setId, int elo, int level)
            {
                Id = id;
                Name = name;
                SetId = setId;
                Elo = elo;
                Level = level;
            }
        }

        private class Duel
        {
            public uint Id;
            public readonly Seat[] Seats = new Seat[2];
            public int Turn;
            public bool Picked, MinionPlayed, Ended;
            public ulong Shuffle;
            public DateTime TurnStart;
            public Timer Timeout;
            public readonly Dictionary<byte, JsonNode> Creatures = new Dictionary<byte, JsonNode>();
            public readonly Dictionary<byte, int> BoardIds = new Dictionary<byte, int>();
            public readonly HashSet<byte> Played = new HashSet<byte>();

            public Seat Active { get { return Seats[(Turn - 1) % 2]; } }
            public Seat Other(Seat s) { return Seats[0] == s ? Seats[1] : Seats[0]; }
            public Seat Owner(byte guid) { return Seats.First(s => s.Champion == guid || s.Monsters.Contains(guid) || s.Minions.Contains(guid)); }
            /// <summary>
            /// The seat's place of the kind given by p1's (DECK_P1, HAND_P1, ...).
            /// </summary>
            public FIELD_ELEMENTS Side(Seat s, FIELD_ELEMENTS p1) { return p1 + Array.IndexOf(Seats, s); }
            public IEnumerable<Seat> Players { get { return Seats.Where(s => s.Client != null); } }
        }

        private static readonly Dictionary<uint, Duel> Duels = new Dictionary<uint, Duel>();
        private static readonly Random _random = new Random();
        private static uint _nextId = 1;

        private static JsonNode Rules { get { return GameData.Data["duel"]; } }

        /// <summary>
        /// A new duel (the given id, or the next free one for 0) with the two seats' decks on the board.
        /// </summary>
        public static uint Create(uint id, Seat p1, Seat p2)
        {
            lock (Duels)
            {
                while (id == 0 && Duels.ContainsKey(_nextId))
                    _nextId++;
                Duel d = new Duel { Id = id != 0 ? id : _nextId++ };
                Place(d, 0, p1);
                Place(d, 1, p2);
                Duels[d.Id] = d;
                return d.Id;
            }
        }

        /// <summary>
        /// Seats a player with the deck of its set: GUIDs from 10 (p1) or 130 (p2), board ids counted
        /// from 1 over p1's monsters, then p2's; the board's shuffle is a permutation index below n!.
        /// </summary>
        private static void Place(Duel d, int index, Seat s)
        {
            d.Seats[index] = s;
            JsonNode catalogue = GameData.Data["catalogue"];
            JsonNode set = catalogue["colors"].AsArray().SelectMany(c => c["sets"].AsArray()).FirstOrDefault(x => (int)x["id"] == s.SetId)
                ?? catalogue["colors"][0]["sets"][0];
            byte guid = (byte)(10 + 120 * index);
            s.Hp = (int)Rules["championHp"];
            foreach (JsonNode creature in set["creatures"].AsArray().Select(c => catalogue["creatures"].AsArray().First(x => (int)x["id"] == (int)c)))
            {
                switch ((string)creature["type"])
                {
                    case "CHAMPION":
                        s.Champion = guid;
                        d.Creatures[guid++] = creature;
                        break;
                    case "MONSTER":
                        for (int i = 0; i < 2; i++)
                        {
                            s.Monsters.Add(guid);
                            d.BoardIds[guid] = d.BoardIds.Count + 1;
                            d.Creatures[guid++] = creature;
                        }
                        break;
                    default:
                        if (s.Minions.Count < (int)Rules["handMinions"])
                        {
                            s.Minions.Add(guid);
                            d.Creatures[guid++] = creature;
                        }
                        break;
                }
            }
            int monsters = d.BoardIds.Count;
            ulong permutations = 1;
            for (int i = 2; i <= monsters; i++)
                permutations *= (ulong)i;
            d.Shuffle = (ulong)(_random.NextDouble() * permutations);
        }

        /// <summary>
        /// 58 (u32 player | u8 deck type | u8 deck id | u32 duel | u16 elo | u8 level) → 60 to this
        /// connection (a player without an account plays as "Player id"). An unknown duel id makes a
        /// new duel against the stand-in opponent; a player who is not seated takes the stand-in's
        /// seat while the match has not begun.
        /// 60: u8 seconds a turn | p1 | p2 | u64 shuffle; a player: u32 id | str8 name | champion (u16
        /// creature | u8 level | u8 GUID | u16 ability set | u16 hp | u16 max hp | u8 min minions | u8 0
        /// states) | u8 n × monster pair (u16 creature | u8 level | u16 positive set | u16 negative set
        /// | u8 n × (u8 GUID | u8 MONSTER_BOARD_STATE | u8 board id)) | u8 n × minion (u16 creature |
        /// u8 level | u8 GUID | u16 ability set) | u16 elo | u8 level.
        /// </summary>
        public static void ClientConnect(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            uint id = r.Read_UINT4();
            r.Read_UINT1();
            int deck = r.Read_UINT1();
            uint duelId = r.Read_UINT4();
            int elo = r.Read_UINT2(), level = r.Read_UINT1();
            Account a = GameData.Find(x => x.Id == id);
            Seat joining = new Seat(id, a == null ? "Player " + id : a.Name.Length > 0 ? a.Name : a.RandomName, deck, elo, level) { Client = c };
            Duel d;
            lock (Duels)
            {
                if (!Duels.TryGetValue(duelId, out d))
                {
                    JsonNode o = Rules["opponent"];
                    d = Duels[Create(duelId, joining, new Seat((uint)o["id"], (string)o["name"], (int)o["set"], (int)o["elo"], (int)o["level"]))];
                }
            }
            lock (d)
            {
                Seat s = d.Seats.FirstOrDefault(x => x.Id == id);
                if (s == null && d.Turn == 0 && d.Seats[1].Client == null)
                {
                    foreach (byte guid in d.Seats[1].Monsters.Concat(d.Seats[1].Minions).Append(d.Seats[1].Champion))
                    {
                        d.Creatures.Remove(guid);
                        d.BoardIds.Remove(guid);
                    }
                    Place(d, 1, s = joining);
                }
                if (s == null)
                {
                    Program.Print("DS duel " + d.Id + " has no seat for " + id);
                    return;
                }
                s.Client = c;
                Program.Print("DS duel " + d.Id + ": " + s.Name + " (" + s.Id + ") joins against " + d.Other(s).Name + ", with the deck of set " + s.SetId);
                c.Send(new RPC_DS_Loop_Init(), b =>
                {
                    b.Write_UINT1((byte)(int)Rules["secondsPerTurn"]);
                    foreach (Seat x in d.Seats)
                        WriteSeat(b, d, x);
                    b.Write_UINT4((uint)d.Shuffle);
                    b.Write_UINT4((uint)(d.Shuffle >> 32));
                }, "duel " + d.Id);
            }
        }

        private static void WriteSeat(RPC_Builder b, Duel d, Seat s)
        {
            b.Write_UINT4(s.Id);
            b.Write_STRING(s.Name);
            WriteCreature(b, d.Creatures[s.Champion]);
            b.Write_UINT1(s.Champion);
            b.Write_UINT2(AbilitySet(d.Creatures[s.Champion], "abilityPos"));
            b.Write_UINT2((ushort)s.Hp);
            b.Write_UINT2((ushort)(int)Rules["championHp"]);
            b.Write_UINT1(0);
            b.Write_UINT1(0);
            List<IGrouping<JsonNode, byte>> pairs = s.Monsters.GroupBy(g => d.Creatures[g]).ToList();
            b.Write_UINT1((byte)pairs.Count);
            foreach (IGrouping<JsonNode, byte> pair in pairs)
            {
                WriteCreature(b, pair.Key);
                b.Write_UINT2(AbilitySet(pair.Key, "abilityPos"));
                b.Write_UINT2(AbilitySet(pair.Key, "abilityNeg"));
                b.Write_UINT1((byte)pair.Count());
                foreach (byte guid in pair)
                {
                    b.Write_UINT1(guid);
                    b.Write_UINT1((byte)(d.Played.Contains(guid) ? MONSTER_BOARD_STATE.VISIBLE : MONSTER_BOARD_STATE.HIDDEN));
                    b.Write_UINT1((byte)d.BoardIds[guid]);
                }
            }
            b.Write_UINT1((byte)s.Minions.Count);
            foreach (byte guid in s.Minions)
            {
                WriteCreature(b, d.Creatures[guid]);
                b.Write_UINT1(guid);
                b.Write_UINT2(AbilitySet(d.Creatures[guid], "abilityPos"));
            }
            b.Write_UINT2((ushort)s.Elo);
            b.Write_UINT1((byte)s.Level);
        }

        private static void WriteCreature(RPC_Builder b, JsonNode creature)
        {
            b.Write_UINT2((ushort)(int)creature["id"]);
            b.Write_UINT1(1);
        }

        private static ushort AbilitySet(JsonNode creature, string kind)
        {
            return (ushort)(int)GameData.Data["catalogue"]["creatureTypes"][(string)creature["type"]][kind];
        }

        private static int Damage(Duel d, byte guid)
        {
            return (int)GameData.Data["catalogue"]["creatureTypes"][(string)d.Creatures[guid]["type"]]["stats"]["DMG"];
        }

        /// <summary>
        /// 61 (u8 RPC_DATA_DS_ACTION | u32 performer): LOOP_READY (the match begins once every
        /// player is ready: 65 deals each seat's minions from its deck to its hand), TURN_END, FORFEIT.
        /// </summary>
        public static void Action(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            RPC_DATA_DS_ACTION action = (RPC_DATA_DS_ACTION)r.Read_UINT1();
            OnSeat(c, r.Read_UINT4(), (d, s) =>
            {
                switch (action)
                {
                    case RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_LOOP_READY:
                        s.Ready = true;
                        if (d.Turn == 0 && d.Players.All(x => x.Ready))
                        {
                            foreach (Seat x in d.Seats)
                                foreach (byte minion in x.Minions)
                                    Move(d, minion, d.Side(x, FIELD_ELEMENTS.DECK_P1), (byte)d.Side(x, FIELD_ELEMENTS.HAND_P1));
                            BeginTurn(d);
                        }
                        break;
                    case RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_TURN_END:
                        EndTurn(d, s, TurnEndType.USER_SKIP);
                        break;
                    case RPC_DATA_DS_ACTION.RPC_DATA_DS_ACTION_FORFEIT:
                        End(d, d.Other(s), MATCH_RESULT_DESCRIPTION.FORFEIT);
                        break;
                }
            });
        }

        /// <summary>
        /// 75 (u8 action | u32 performer | u32 receiver | u32 turn | u8 TurnEndType).
        /// </summary>
        public static void TurnEnd(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            r.Read_UINT1();
            OnSeat(c, r.Read_UINT4(), (d, s) => EndTurn(d, s, TurnEndType.USER_SKIP));
        }

        /// <summary>
        /// 68 (u8 action | u32 performer | u8 turn | u8 CLIENT_RESPONSE_TYPE | u8 n × u8 GUID): the
        /// first GUID is the activated unit, if the seat is on turn and may still activate it.
        /// </summary>
        public static void InputResponse(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            r.Read_UINT1();
            uint performer = r.Read_UINT4();
            r.Read_UINT1();
            r.Read_UINT1();
            byte guid = r.Read_UINT1() > 0 ? r.Read_UINT1() : (byte)0;
            OnSeat(c, performer, (d, s) =>
            {
                if (d.Turn > 0 && s == d.Active && Targets(d, s).Contains(guid))
                    Activate(d, s, guid);
                else
                    Program.Print("DS duel " + d.Id + ": " + guid + " cannot be activated by " + s.Id + " now");
            });
        }

        /// <summary>
        /// 83 (u8 action | u32 performer | u32 turn) → 84 (u32 turn | i32 seconds left in the running
        /// turn).
        /// </summary>
        public static void TimeLeft(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            r.Read_UINT1();
            uint performer = r.Read_UINT4(), turn = r.Read_UINT4();
            OnSeat(c, performer, (d, s) =>
            {
                int left = Math.Max(0, (int)Rules["secondsPerTurn"] - (int)(DateTime.UtcNow - d.TurnStart).TotalSeconds);
                c.Send(new RPC_DS_Action_TimeLeft_Response(), b =>
                {
                    b.Write_UINT4(turn);
                    b.Write_UINT4((uint)left);
                }, left + " s");
            });
        }

        /// <summary>
        /// The latest running duel in which the player sits on this connection.
        /// </summary>
        private static void OnSeat(Connection c, uint player, Action<Duel, Seat> act)
        {
            Duel d;
            lock (Duels)
                d = Duels.Values.LastOrDefault(x => x.Seats.Any(s => s.Id == player && s.Client == c));
            if (d == null)
            {
                Program.Print("DS no running duel for " + player);
                return;
            }
            lock (d)
            {
                if (!d.Ended)
                    act(d, d.Seats.First(s => s.Id == player));
            }
        }

        /// <summary>
        /// The champion and the hidden monsters until the turn's pick, and the hand's minions until
        /// the turn's minion.
        /// </summary>
        private static List<byte> Targets(Duel d, Seat s)
        {
            List<byte> targets = d.Picked ? new List<byte>() : d.Seats.SelectMany(x => x.Monsters).Where(g => !d.Played.Contains(g)).Prepend(s.Champion).ToList();
            if (!d.MinionPlayed)
                targets.AddRange(Hand(d, s));
            return targets;
        }

        private static IEnumerable<byte> Hand(Duel d, Seat s)
        {
            return s.Minions.Where(g => !d.Played.Contains(g));
        }

        /// <summary>
        /// 74 to all, then the stand-in plays a minion and passes (75); a player is offered its targets.
        /// </summary>
        private static void BeginTurn(Duel d)
        {
            d.Turn++;
            d.Picked = d.MinionPlayed = false;
            d.TurnStart = DateTime.UtcNow;
            int turn = d.Turn;
            d.Timeout?.Dispose();
            d.Timeout = new Timer(x =>
            {
                lock (d)
                {
                    try
                    {
                        if (!d.Ended && d.Turn == turn)
                            EndTurn(d, d.Active, TurnEndType.TIMEOUT);
                    }
                    catch (Exception e)
                    {
                        Program.Print("DS duel " + d.Id + " error on the time out: " + e.Message);
                    }
                }
            }, null, (int)Rules["secondsPerTurn"] * 1000, Timeout.Infinite);
            Seat s = d.Active;
            Program.Print("DS duel " + d.Id + ": turn " + d.Turn + " for " + s.Name);
            ToAll(d, new RPC_DS_Action_TurnStart(), s.Id, b => b.Write_UINT1((byte)d.Turn));
            if (s.Client == null)
            {
                if (Hand(d, s).Any())
                    Activate(d, s, Hand(d, s).First());
                if (!d.Ended)
                    EndTurn(d, s, TurnEndType.USER_SKIP);
                return;
            }
            Offer(d, s);
        }

        /// <summary>
        /// 82 (u8 minions | u8 monsters still to pick) and, while there is any, 63 with the targets.
        /// </summary>
        private static void Offer(Duel d, Seat s)
        {
            ToAll(d, new RPC_DS_Action_PickableCreatures(), s.Id, b =>
            {
                b.Write_UINT1((byte)(!d.MinionPlayed && Hand(d, s).Any() ? 1 : 0));
                b.Write_UINT1((byte)(d.Picked ? 0 : 1));
            });
            List<byte> targets = Targets(d, s);
            if (targets.Count > 0)
            {
                ToAll(d, new RPC_DS_Action_Request_ActivateGUID(), s.Id, b =>
                {
                    b.Write_UINT1((byte)targets.Count);
                    foreach (byte g in targets)
                        b.Write_UINT1(g);
                });
            }
        }

        /// <summary>
        /// A monster: 66 (shown, to each player), 65 to the battleground; a minion: 65 from the hand to
        /// the battleground; the champion: 65 to its seat's activation position. Then 69 (the hit
        /// champion's hp), 71 (its change), 65 back to the unit's own place (a minion's graveyard) and
        /// what is left to pick.
        /// </summary>
        private static void Activate(Duel d, Seat s, byte guid)
        {
            bool champion = guid == s.Champion, minion = s.Minions.Contains(guid);
            d.Picked |= !minion;
            d.MinionPlayed |= minion;
            Seat victim = d.Other(champion ? s : d.Owner(guid));
            int damage = Damage(d, guid);
            FIELD_ELEMENTS place = champion ? d.Side(s, FIELD_ELEMENTS.ACTIVATION_P1) : FIELD_ELEMENTS.BATTLEGROUND;
            if (!champion)
                d.Played.Add(guid);
            if (!champion && !minion)
            {
                foreach (Seat p in d.Players)
                {
                    Send(p.Client, new RPC_DS_Action_ShowGUID(), p.Id, b =>
                    {
                        b.Write_UINT1((byte)RPC_DS_Action_ShowGUID.SHOW_MODE.DEFAULT);
                        b.Write_UINT1(1);
                        b.Write_UINT1(guid);
                        b.Write_UINT1(1);
                    });
                }
            }
            Move(d, guid, minion ? d.Side(s, FIELD_ELEMENTS.HAND_P1) : FIELD_ELEMENTS.FIELD, (byte)place);
            victim.Hp = Math.Max(0, victim.Hp - damage);
            Program.Print("DS duel " + d.Id + ": " + guid + " hits " + victim.Name + " for " + damage + ", hp " + victim.Hp);
            ToAll(d, new RPC_DS_Action_UpdateChampion(), null, b =>
            {
                b.Write_UINT1(victim.Champion);
                b.Write_UINT1(1);
                b.Write_UINT1((byte)CHAMPION_UPDATE_ATTRIBUTE.CHAMPION_UPDATE_ATTRIBUTE_HP);
                b.Write_UINT2((ushort)victim.Hp);
            });
            ToAll(d, new RPC_DS_Action_ModifyHP(), null, b =>
            {
                b.Write_UINT1(victim.Champion);
                b.Write_UINT2((ushort)DUEL_PARTICEL_EFFECT.PARTICLE_DEFAULT_HIT);
                b.Write_UINT4(unchecked((uint)-damage));
                b.Write_UINT1(0);
            });
            Move(d, guid, place, minion ? (byte)d.Side(s, FIELD_ELEMENTS.GRAVEYARD_P1) : guid);
            if (victim.Hp == 0)
                End(d, d.Other(victim), MATCH_RESULT_DESCRIPTION.DEATH);
            else if (d.Seats.All(x => x.Monsters.All(d.Played.Contains)))
                EndByHealth(d);
            else if (s.Client != null)
                Offer(d, s);
        }

        private static void Move(Duel d, byte guid, FIELD_ELEMENTS from, byte to)
        {
            ToAll(d, new RPC_DS_Action_MoveGUID(), null, b =>
            {
                b.Write_UINT1(1);
                b.Write_UINT1((byte)MOVE_GUID_BEHAVIOUR.STRAIGHT);
                b.Write_UINT1(guid);
                b.Write_UINT1((byte)from);
                b.Write_UINT1(to);
            });
        }

        /// <summary>
        /// 75 to all for the seat on turn; then the next turn, or the end of the match after the data
        /// file's last turn.
        /// </summary>
        private static void EndTurn(Duel d, Seat s, TurnEndType type)
        {
            if (d.Turn == 0 || s != d.Active)
            {
                Program.Print("DS duel " + d.Id + ": " + s.Id + " is not on turn");
                return;
            }
            ToAll(d, new RPC_DS_Action_TurnEnd(), s.Id, b =>
            {
                b.Write_UINT4((uint)d.Turn);
                b.Write_UINT1((byte)type);
            });
            if (d.Turn >= (int)Rules["turns"])
                EndByHealth(d);
            else
                BeginTurn(d);
        }

        private static void EndByHealth(Duel d)
        {
            End(d, d.Seats[0].Hp == d.Seats[1].Hp ? null : d.Seats.OrderBy(x => x.Hp).Last(), MATCH_RESULT_DESCRIPTION.BOARD_FINISHED);
        }

        /// <summary>
        /// 67 to each player with its result (a forfeit is the loser's SURRENDER; no winner is a
        /// DRAW) and the data file's elo change and reward for it: u8 MATCH_RESULT | u8
        /// MATCH_RESULT_DESCRIPTION | RewardItem | f32 elo. The player's account keeps both (and its best
        /// elos, as the client's AddElo does), and a win.
        /// </summary>
        private static void End(Duel d, Seat winner, MATCH_RESULT_DESCRIPTION description)
        {
            d.Ended = true;
            d.Timeout?.Dispose();
            lock (Duels)
                Duels.Remove(d.Id);
            foreach (Seat p in d.Players)
            {
                MATCH_RESULT result = winner == null ? MATCH_RESULT.DRAW : winner == p ? MATCH_RESULT.WIN
                    : description == MATCH_RESULT_DESCRIPTION.FORFEIT ? MATCH_RESULT.SURRENDER : MATCH_RESULT.LOSE;
                JsonNode rule = Rules["results"][result.ToString()];
                RewardItem reward = GameData.Reward(rule["reward"]);
                int elo = (int)rule["elo"];
                Program.Print("DS duel " + d.Id + " ends: " + p.Name + " " + result + " (" + description + ")");
                Send(p.Client, new RPC_DS_Action_EndOfMatch(), null, b =>
                {
                    b.Write_UINT1((byte)result);
                    b.Write_UINT1((byte)description);
                    reward.AddTo(b);
                    b.Write_UFLOAT4(elo);
                });
                Account a = GameData.Find(x => x.Id == p.Id);
                if (a != null)
                {
                    GameData.Give(a, reward);
                    lock (GameData.Accounts)
                    {
                        JsonNode board = a.Player["leaderboard"];
                        board["currentElo"] = GameData.Number((int)board["currentElo"] + elo);
                        board["bestElo"] = GameData.Number(Math.Max((int)board["bestElo"], (int)board["currentElo"]));
                        a.Player["maxElo"] = GameData.Number(Math.Max((int)a.Player["maxElo"], (int)board["currentElo"]));
                        if (result == MATCH_RESULT.WIN)
                            a.Player["wins"] = GameData.Number((int)a.Player["wins"] + 1);
                    }
                }
            }
        }

        private static void ToAll(Duel d, RPC_DS_Action rpc, uint? receiver, Action<RPC_Builder> rest)
        {
            foreach (Connection c in d.Players.Select(p => p.Client).Distinct())
                Send(c, rpc, receiver, rest);
        }

        /// <summary>
        /// A duel action: u8 RPC_DATA_DS_ACTION | u32 performer (the server, 0) | u32 receiver (for
        /// the receiver's actions) | the rest.
        /// </summary>
        private static void Send(Connection c, RPC_DS_Action rpc, uint? receiver, Action<RPC_Builder> rest)
        {
            c.Send(rpc, b =>
            {
                b.Write_UINT1((byte)rpc.action);
                b.Write_UINT4(0);
                if (receiver.HasValue)
                    b.Write_UINT4(receiver.Value);
                rest(b);
            }, receiver.HasValue ? "to " + receiver : null);
        }
    }
}
