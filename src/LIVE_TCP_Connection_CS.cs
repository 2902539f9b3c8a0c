/*
 * Live CS connection. Awake records the component in the static instance before running the base
 * Awake, and OnDestroy passes straight to the base.
 */
using UnityEngine;

public class LIVE_TCP_Connection_CS : Base_TCP_Connection_CS
{
    public static LIVE_TCP_Connection_CS instance;

    public LIVE_TCP_Connection_CS()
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
