using System;

/// <summary>
/// A longitude/latitude box, borders included. Tile rows count from the north, so the tiles pass
/// the corner of their lower row index first and its latitude is the larger one: each pair is
/// therefore ordered here.
/// </summary>
public class GPSBounds
{
    private double _minLon, _maxLon, _minLat, _maxLat;

    public GPSBounds(double minLon, double maxLon, double minLat, double maxLat)
    {
        _minLon = Math.Min(minLon, maxLon);
        _maxLon = Math.Max(minLon, maxLon);
        _minLat = Math.Min(minLat, maxLat);
        _maxLat = Math.Max(minLat, maxLat);
    }

    public bool Contains(double lon, double lat)
    {
        return lon >= _minLon && lon <= _maxLon && lat >= _minLat && lat <= _maxLat;
    }
}
