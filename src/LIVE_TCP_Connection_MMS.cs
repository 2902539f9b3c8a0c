/*
 * Live matchmaking connection. Awake records the component in the static instance before running
 * the base Awake, and OnDestroy passes straight to the base.
 */
using UnityEngine;

public class LIVE_TCP_Connection_MMS : Base_TCP_Connection_MMS
{
    public static LIVE_TCP_Connection_MMS instance;

    public LIVE_TCP_Connection_MMS()
    {
    }

    void Awake()
    {
        instance = this;
        base.Awake();
    }

    void OnDestroy()
    {
        base.OnDestroy();
    }
}
