/*
 * Keeps the pop-up canvas singleton alive across scene loads.
 */
using UnityEngine;

public class PopUpCanvas: SingletonMonobehaviour<PopUpCanvas>
{
    protected override void Init()
    {
        DontDestroyOnLoad(gameObject);
    }
}
