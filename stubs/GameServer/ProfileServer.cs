// Stand-in for the game's servers: the profile server's answers.
namespace StandInServer
{
    public static class ProfileServer
    {
        /// <summary>
        /// 98 (u32 account id) → 99 with that account's inbox (empty for an unknown id).
        /// </summary>
        public static void InboxGet(Connection c, byte[] frame)
        {
            uint id = Program.Body(frame).Read_UINT4();
            Account a = GameData.Find(x => x.Id == id);
            c.Send(new RPC_PS_Inbox_Respond(), b => DatabaseInit.WriteInbox(b, a));
        }
    }
}
