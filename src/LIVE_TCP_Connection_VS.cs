using UnityEngine;

public class LIVE_TCP_Connection_VS : Base_TCP_Connection_VS
{
    public static LIVE_TCP_Connection_VS instance;

    // Use this for initialization
    new void Awake()
    {
        // Set before base.Awake runs, so the last instance awakened is the one kept.
        instance = this;
        base.Awake();
    }

    // Clean up event registrations
    new void OnDestroy()
    {
        base.OnDestroy();
    }
}
