/*
 * Keeps the attached GameObject alive across scene loads from Awake onward.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
