using System;
using UnityEngine;

/// <summary>
/// The view of one kind of timed radar event: the prefab placed on the map, and the sprite and
/// localisation keys of its popup.
/// </summary>
[Serializable]
public class RadarEventConfig
{
    public RADAR_SPECIAL_EVENT EventType;
    public GameObject Prefab;
    public Sprite Sprite;
    public string NameKey;
    public string DescriptionKey;
}
