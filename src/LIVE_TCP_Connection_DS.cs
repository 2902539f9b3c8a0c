/*
 * Live duel connection. Awake records the component in the static instance before running the base
 * Awake, and OnDestroy passes straight to the base.
 */
using UnityEngine;

public class LIVE_TCP_Connection_DS : Base_TCP_Connection_DS
{
    public static LIVE_TCP_Connection_DS instance;

    public LIVE_TCP_Connection_DS()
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
