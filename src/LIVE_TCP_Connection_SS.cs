/*
 * Publishes the most recently awakened component through a static field and hands setup and
 * teardown to the base class.
 */
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Networking;

public class LIVE_TCP_Connection_SS : Base_TCP_Connection_SS
{
    public static LIVE_TCP_Connection_SS instance;

    private void Awake()
    {
        // Assigned before base.Awake, so the field is already set while the base setup runs.
        instance = this;
        base.Awake();
    }

    private void OnDestroy()
    {
        base.OnDestroy();
    }
}
