// Stand-in for the game's servers: the matchmaking server, which pairs every player with the stand-in opponent.
using System;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace StandInServer
{
    public static class MatchmakingServer
    {
        /// <summary>
        /// 76 (u32 player id | u8 deck type | u8 deck id) → NO_DS_AVAILABLE while the server runs with
        /// --no-duel-server; NO_PLAYERNAME_SET for an account without a chosen name; otherwise 77 for
        /// the player at once, then, after a second of searching, 77 for the data file's stand-in
        /// opponent and 78 with the duel server's address and the new duel. A player id without an
        /// account plays as "Player id".
        /// 77: u32 id | str8 name | u8 deck type | u32 set id | str8 custom deck name | u16 custom deck
        /// champion | u16 elo | u8 highlight | u8 level. 78: str8 ip | u16 port | u32 duel id.
        /// </summary>
        public static void ClientConnect(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            uint id = r.Read_UINT4();
            DECK_TYPE deckType = (DECK_TYPE)r.Read_UINT1();
            int set = r.Read_UINT1();
            Account a = GameData.Find(x => x.Id == id);
            if (Program.NoDuelServer || (a != null && a.Name.Length == 0))
            {
                c.Ack(Program.NoDuelServer ? RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NO_DS_AVAILABLE : RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NO_PLAYERNAME_SET,
                    FL_RPCTYPE.FL_RPCTYPE_MMS_CLIENT_CONNECT);
                return;
            }
            DuelServer.Seat player = a == null ? new DuelServer.Seat(id, "Player " + id, set, 0, 1)
                : new DuelServer.Seat(id, a.Name, set, (int)a.Player["leaderboard"]["currentElo"], (int)a.Player["xp"]["level"]);
            JsonNode o = GameData.Data["duel"]["opponent"];
            DuelServer.Seat opponent = new DuelServer.Seat((uint)o["id"], (string)o["name"], (int)o["set"], (int)o["elo"], (int)o["level"]);
            Respond(c, player, deckType);
            uint duel = DuelServer.Create(0, player, opponent);
            Task.Run(async () =>
            {
                await Task.Delay(1000);
                try
                {
                    Respond(c, opponent, DECK_TYPE.FIGHTLINGS);
                    c.Send(new RPC_MMS_ConnectionData_DS(), b =>
                    {
                        b.Write_STRING("127.0.0.1");
                        b.Write_UINT2((ushort)ConnectionManager.getPort(FL_SERVER.FL_SERVER_DUELL, CONNECTION_MODE.LOCALHOST));
                        b.Write_UINT4(duel);
                    }, "duel " + duel);
                }
                catch (Exception e)
                {
                    Program.Print("MMS error on the match for " + id + ": " + e.Message);
                }
            });
        }

        private static void Respond(Connection c, DuelServer.Seat s, DECK_TYPE deckType)
        {
            c.Send(new RPC_MMS_Client_Connect_Response(), b =>
            {
                b.Write_UINT4(s.Id);
                b.Write_STRING(s.Name);
                b.Write_UINT1((byte)deckType);
                b.Write_UINT4((uint)s.SetId);
                b.Write_STRING(string.Empty);
                b.Write_UINT2(0);
                b.Write_UINT2((ushort)s.Elo);
                b.Write_UINT1((byte)LEADERBOARD_ENTRY_HIGHTLIGHT_COMBAT.INVALIDE);
                b.Write_UINT1((byte)s.Level);
            }, "for " + s.Name);
        }
    }
}
