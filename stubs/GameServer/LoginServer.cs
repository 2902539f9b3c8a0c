// Stand-in for the game's servers: the login server's answers.
using System;
using System.Linq;

namespace StandInServer
{
    public static class LoginServer
    {
        /// <summary>
        /// 34 (str8 device id | str8 model | str8 OS | str8 country | str8 password hash) → a new
        /// account and its 33, or REGISTRATION_TAKEN when the device already has an account.
        /// </summary>
        public static void Registration(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            string deviceId = r.Read_STRING();
            r.Read_STRING();
            r.Read_STRING();
            r.Read_STRING();
            if (GameData.Find(x => x.DeviceId == deviceId) != null)
            {
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_REGISTRATION_TAKEN, FL_RPCTYPE.FL_RPCTYPE_LS_PLAYER_REGISTRATION);
                return;
            }
            Account a = GameData.Register(deviceId, r.Read_STRING());
            Program.Print("LS account " + a.Id + " registered as " + a.RandomName + ", switch code " + a.SwitchCode);
            DatabaseInit.Send(c, a);
        }

        /// <summary>
        /// 32 (u8 app version | u32 account id | str8 password hash) → 33, or LOGIN_WRONG.
        /// </summary>
        public static void Login(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            r.Read_UINT1();
            uint id = r.Read_UINT4();
            string hash = r.Read_STRING();
            // The switch code is the account's credential on a device that switched to it.
            Account a = GameData.Find(x => x.Id == id && (x.PasswordHash == hash || new RPC_LS_Player_Login().generateHashValueForPassword(x.SwitchCode) == hash));
            if (a != null)
                DatabaseInit.Send(c, a);
            else
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_LOGIN_WRONG, FL_RPCTYPE.FL_RPCTYPE_LS_PLAYER_LOGIN);
        }

        /// <summary>
        /// 79 (str8 player name | str8 switch code) → SUCCESS and that account's 33, or NAME_AND_DEVICECODE.
        /// The name is the chosen one, or the random one while none is chosen.
        /// </summary>
        public static void DeviceSwitch(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            string name = r.Read_STRING(), code = r.Read_STRING();
            Account a = GameData.Find(x => x.SwitchCode == code && name == (x.Name.Length > 0 ? x.Name : x.RandomName));
            if (a != null)
            {
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS, FL_RPCTYPE.FL_RPCTYPE_LS_DEVICE_SWITCH);
                DatabaseInit.Send(c, a);
            }
            else
                c.Ack(RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NAME_AND_DEVICECODE, FL_RPCTYPE.FL_RPCTYPE_LS_DEVICE_SWITCH);
        }

        /// <summary>
        /// 96 (u32 account id | str8 name) → the name is kept and SUCCESS, or NAME_IS_FORBIDDEN for a
        /// name on the data file's list (any case); EXCECUTED_FAIL for an unknown account.
        /// </summary>
        public static void NameChange(Connection c, byte[] frame)
        {
            RPC_Builder r = Program.Body(frame);
            uint id = r.Read_UINT4();
            string name = r.Read_STRING();
            Account a = GameData.Find(x => x.Id == id);
            RPC_RECEIVE_STATE state = RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_FAIL;
            if (GameData.Data["forbiddenNames"].AsArray().Any(n => string.Equals((string)n, name, StringComparison.OrdinalIgnoreCase)))
                state = RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_ERROR_NAME_IS_FORBIDDEN;
            else if (a != null)
            {
                a.Name = name;
                state = RPC_RECEIVE_STATE.RPC_RECEIVE_STATE_EXCECUTED_SUCCESS;
            }
            c.Ack(state, FL_RPCTYPE.FL_RPCTYPE_LS_PLAYER_NAMECHANGE);
        }
    }
}
