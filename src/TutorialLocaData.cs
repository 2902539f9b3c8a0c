/*
 * Serializable pair of a key string and a tabToContinueActive flag.
 */
using UnityEngine;

[System.Serializable]
public struct TutorialLocaData
{
    public string       key;
    public bool         tabToContinueActive;
}
