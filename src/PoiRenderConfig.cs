using System;

/// <summary>
/// The marker spawned for every point of interest of a tile, and its height above the ground.
/// </summary>
[Serializable]
public class PoiRenderConfig
{
    public PointsOfInterestMarker Prefab;
    public float YOffset;
}
