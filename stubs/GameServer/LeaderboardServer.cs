// Stand-in for the game's servers: the profile server's leaderboard answer.
namespace StandInServer
{
    public static class LeaderboardServer
    {
        /// <summary>
        /// 106 (u32 player id) → 107 with that account's leaderboard (RPC_DATA_Leaderboard, as in 33),
        /// its elo as the duels left it.
        /// </summary>
        public static void Get(Connection c, byte[] frame)
        {
            uint id = Program.Body(frame).Read_UINT4();
            Account a = GameData.Find(x => x.Id == id);
            if (a == null)
            {
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_FAIL, FL_RPCTYPE.FL_RPCTYPE_PS_LEADERBOARD_GET);
                return;
            }
            lock (GameData.Accounts)
                c.Send(new RPC_PS_Leaderboard_Update(), b => DatabaseInit.WriteLeaderboard(b, a.Player["leaderboard"]), "for account " + id);
        }
    }
}
