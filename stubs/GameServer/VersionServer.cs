// Stand-in for the game's servers: the version server's answers.
using System.Linq;

namespace StandInServer
{
    public static class VersionServer
    {
        /// <summary>
        /// 30 → the other roles' addresses (88) first, then the versions and the bundle list (31);
        /// with --status the status window (86) instead.
        /// </summary>
        public static void CurrentVersionGet(Connection c, byte[] frame)
        {
            if (Program.Status != VERSION_STATUS.ACTIVE)
            {
                c.Send(new RPC_Statuswindow(), b =>
                {
                    b.Write_UINT1((byte)Program.Status);
                    b.Write_STRING("STATUS_WINDOW_HEADER_" + (int)Program.Status);
                    b.Write_STRING("STATUS_WINDOW_BODY_" + (int)Program.Status);
                }, Program.Status.ToString());
                return;
            }

            // Every role but this one; RPC_Data_ServerConnection hands each to the client's connection.
            c.Send(new RPC_VS_ServerConnectionData(), b =>
            {
                b.Write_UINT1((byte)(FL_SERVER.FL_SERVER_TRACKING - FL_SERVER.FL_SERVER_LOGIN + 1));
                for (FL_SERVER server = FL_SERVER.FL_SERVER_LOGIN; server <= FL_SERVER.FL_SERVER_TRACKING; server++)
                {
                    b.Write_UINT1((byte)server);
                    b.Write_STRING("127.0.0.1");
                    b.Write_UINT2((ushort)ConnectionManager.getPort(server, CONNECTION_MODE.LOCALHOST));
                }
            });

            // The client downloads each bundle from path + bundle_name (AssetBundleDownloader); all
            // are CORE, since the client's list of TUTORIAL bundles is always empty.
            c.Send(new RPC_VS_CurrentVersion_Response(), b =>
            {
                b.Write_UINT4((uint)Config.version);
                b.Write_UINT4(GameData.ClientDataVersion);
                b.Write_UINT4((uint)GameData.Bundles.Sum(name => HttpFiles.BlankBundle(name).Length));
                b.Write_UINT1((byte)GameData.Bundles.Count);
                foreach (string name in GameData.Bundles)
                {
                    b.Write_STRING(HttpFiles.Address + "bundles/");
                    b.Write_STRING(name);
                    b.Write_UINT4((uint)GameData.Data["bundleVersion"]);
                    b.Write_UINT1((byte)ASSETBUNDLE_USED_FOR.CORE);
                }
                b.Write_UINT4(GameData.LocaVersion);
                b.Write_STRING(HttpFiles.Address + "loca.txt");
            });
        }

        /// <summary>
        /// 56 → 57 with the numbers of 31: app version, client data version, loca version.
        /// </summary>
        public static void IngameVersionCheck(Connection c, byte[] frame)
        {
            c.Send(new RPC_VS_IngameVersionCheck_Response(), b =>
            {
                new RPC_Data_VersionNumber(Config.version, (int)GameData.ClientDataVersion).AddTo(b);
                b.Write_UINT2((ushort)GameData.LocaVersion);
            });
        }
    }
}
