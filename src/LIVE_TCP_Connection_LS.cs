/*
 * Live login connection. Awake records the component in the static instance before running the
 * base Awake, and OnDestroy passes straight to the base.
 */
using UnityEngine;

public class LIVE_TCP_Connection_LS : Base_TCP_Connection_LS
{
    public static LIVE_TCP_Connection_LS instance;

    public LIVE_TCP_Connection_LS()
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
