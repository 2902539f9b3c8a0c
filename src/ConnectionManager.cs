/*
 * Maps a connection mode to a server host, and a server type plus mode to a TCP port, through two
 * switch tables. getIP depends only on the mode. getPort uses the mode only for the version, login
 * and profile servers; every other server type has one fixed port. Neither method caches anything,
 * and both throw ArgumentNullException for values their switches do not list.
 */
using System;

public static class ConnectionManager
{
    /// <summary>
    /// The two Sydney modes resolve to the same host, so they differ only in the ports getPort
    /// picks for them.
    /// </summary>
    public static string getIP(CONNECTION_MODE connectionMode)
    {
        switch (connectionMode)
        {
            case CONNECTION_MODE.AUTO:
                return "redirect.gateway.example";
            case CONNECTION_MODE.LOCALHOST:
                return "localhost";
            case CONNECTION_MODE.ONLINE_DEV_SERVER:
                return "203.0.113.10";
            case CONNECTION_MODE.ONLINE_TEST_SERVER:
                return "203.0.113.20";
            case CONNECTION_MODE.TF_FL_REVIEW_EUROPE:
                return "review-europe.gateway.example";
            case CONNECTION_MODE.TF_FL_REVIEW_SYDNEY:
                return "sydney.gateway.example";
            case CONNECTION_MODE.TF_FL_EUROPE:
                return "europe.gateway.example";
            case CONNECTION_MODE.TF_FL_SYDNEY:
                return "sydney.gateway.example";
        }
        // Reached for any mode without a case above, such as INVALIDE, so callers of getIP must
        // handle the thrown ArgumentNullException.
        throw new ArgumentNullException("getIP");
    }

    /// <summary>
    /// connectionMode defaults to INVALIDE, which falls to the default case in the three
    /// mode-dependent sections. For example, getPort(FL_SERVER.FL_SERVER_LOGIN) returns 26002.
    /// </summary>
    public static int getPort(FL_SERVER server, CONNECTION_MODE connectionMode = CONNECTION_MODE.INVALIDE)
    {
        switch (server)
        {
            #region FL_SERVER_VERSION

            case FL_SERVER.FL_SERVER_VERSION:
                switch (connectionMode)
                {
                    case CONNECTION_MODE.ONLINE_DEV_SERVER:
                        return 26001;
                    case CONNECTION_MODE.ONLINE_TEST_SERVER:
                        return 26101;
                    case CONNECTION_MODE.TF_FL_REVIEW_EUROPE:
                    case CONNECTION_MODE.TF_FL_REVIEW_SYDNEY:
                        return 26401;
                    case CONNECTION_MODE.AUTO:
                    case CONNECTION_MODE.TF_FL_EUROPE:
                    case CONNECTION_MODE.TF_FL_SYDNEY:
                        // AUTO and both live regions share this branch. Only TF_FL_EUROPE with
                        // Config.version equal to 17 gets 26301. AUTO with version 17 still gets
                        // 26201, because the condition also requires TF_FL_EUROPE.
                        if (Config.version == 17 && connectionMode == CONNECTION_MODE.TF_FL_EUROPE)
                        {
                            return 26301;
                        }
                        else
                        {
                            return 26201;
                        }
                    default:
                        return 26001;
                }
            #endregion

            #region FL_SERVER_LOGIN

            // Unlike the version section, AUTO has no case here, so AUTO (like INVALIDE) falls to
            // the default of 26002.
            case FL_SERVER.FL_SERVER_LOGIN:
                switch (connectionMode)
                {
                    case CONNECTION_MODE.ONLINE_DEV_SERVER:
                        return 26002;
                    case CONNECTION_MODE.ONLINE_TEST_SERVER:
                        return 26102;
                    case CONNECTION_MODE.TF_FL_REVIEW_EUROPE:
                    case CONNECTION_MODE.TF_FL_REVIEW_SYDNEY:
                        return 26402;
                    case CONNECTION_MODE.TF_FL_EUROPE:
                    case CONNECTION_MODE.TF_FL_SYDNEY:
                        return 26202;
                    default:
                        return 26002;
                }

            #endregion

            #region FL_SERVER_PROFILE

            // As in the login section, AUTO falls to the default here, which gives 26003.
            case FL_SERVER.FL_SERVER_PROFILE:
                switch (connectionMode)
                {
                    case CONNECTION_MODE.ONLINE_DEV_SERVER:
                        return 26003;
                    case CONNECTION_MODE.ONLINE_TEST_SERVER:
                        return 26103;
                    case CONNECTION_MODE.TF_FL_REVIEW_EUROPE:
                    case CONNECTION_MODE.TF_FL_REVIEW_SYDNEY:
                        return 26403;
                    case CONNECTION_MODE.TF_FL_EUROPE:
                    case CONNECTION_MODE.TF_FL_SYDNEY:
                        return 26203;
                    default:
                        return 26003;
                }

            #endregion

            #region FL_SERVER_WORLD

            // From this section on, the returned port ignores connectionMode entirely, dev and
            // live modes alike.
            case FL_SERVER.FL_SERVER_WORLD:
                return 26004;

            #endregion

            #region FL_SERVER_CRAFTING

            case FL_SERVER.FL_SERVER_CRAFTING:
                return 26005;

            #endregion

            #region FL_SERVER_SHOP

            case FL_SERVER.FL_SERVER_SHOP:
                return 26006;

            #endregion

            #region FL_SERVER_MACHTMAKING

            case FL_SERVER.FL_SERVER_MACHTMAKING:
                return 26107;

            #endregion

            #region FL_SERVER_DUELL

            case FL_SERVER.FL_SERVER_DUELL:
                return 26008;

            #endregion

            #region FL_SERVER_TRACKING

            case FL_SERVER.FL_SERVER_TRACKING:
                return 26099;

            #endregion



            // Any server type not listed above throws instead of returning a port.
            default:
                throw new ArgumentNullException("getPort");
        }
    }
}
