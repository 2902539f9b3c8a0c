/*
 * Live profile connection. Awake records the component in the static instance before the base
 * Awake runs, and Start and OnDestroy pass straight to the base.
 */
using UnityEngine;

public class LIVE_TCP_Connection_PS : Base_TCP_Connection_PS
{
    public static LIVE_TCP_Connection_PS instance;

    public LIVE_TCP_Connection_PS()
    {
    }

    void Awake()
    {
        instance = this;
        base.Awake();
    }

    void Start()
    {
        base.Start();
    }

    void OnDestroy()
    {
        base.OnDestroy();
    }
}
