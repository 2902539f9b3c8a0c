using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A GPS position in degrees, longitude first, and the slippy-map (Web Mercator) tile maths of the
/// map. World positions are metres on the ground plane (x east, z north) relative to the world
/// origin, which the map managers move to the player on every GPS update. A tile index names the
/// tile's centre: tile (x, y) spans x - 0.5 to x + 0.5 in the tile coordinates used here, and its
/// game object sits at that centre.
/// </summary>
public class Coordinates
{
    /// <summary>
    /// Sphere radius of Web Mercator in metres; distances use it too, so they agree with positions.
    /// </summary>
    private const double EarthRadius = 6378137.0;

    private static double _originX, _originY;
    private static double _originScale = 1.0;

    public double longitude;
    public double latitude;
    public double altitude;

    public Coordinates(double lon, double lat, double alt)
    {
        longitude = lon;
        latitude = lat;
        altitude = alt;
    }

    /// <summary>
    /// The centre of the tile.
    /// </summary>
    public Coordinates(Vector2I tile, int zoom)
    {
        Vector2Double pos = TileToWorldPos(tile.x, tile.y, zoom);
        longitude = pos.x;
        latitude = pos.y;
    }

    public static void setWorldOrigin(Coordinates origin)
    {
        _originX = MercatorX(origin.longitude);
        _originY = MercatorY(origin.latitude);
        // Mercator stretches by 1 / cos(latitude); scaling by the origin's cosine keeps the
        // positions near the player in ground metres.
        _originScale = Math.Cos(origin.latitude * Math.PI / 180.0);
    }

    public static Vector3 LatLonToPosition(double lat, double lon)
    {
        return new Vector3((float)((MercatorX(lon) - _originX) * _originScale), 0f, (float)((MercatorY(lat) - _originY) * _originScale));
    }

    public Vector3 convertCoordinateToVector()
    {
        return LatLonToPosition(latitude, longitude);
    }

    /// <summary>
    /// Longitude (x) and latitude (y) of fractional tile coordinates; whole numbers give tile
    /// centres, so x - 0.5 and y - 0.5 give the tile's north-west corner.
    /// </summary>
    public static Vector2Double TileToWorldPos(double x, double y, int zoom)
    {
        double n = Math.Pow(2.0, zoom);
        double lon = (x + 0.5) / n * 360.0 - 180.0;
        double lat = Math.Atan(Math.Sinh(Math.PI * (1.0 - 2.0 * (y + 0.5) / n))) * 180.0 / Math.PI;
        return new Vector2Double(lon, lat);
    }

    /// <summary>
    /// Fills outTiles with the (2 radius + 1)² tile indices centred on the tile holding this
    /// position and returns that centre tile's index.
    /// </summary>
    public Vector2 adiacentNTiles(int zoom, int radius, List<Vector2> outTiles)
    {
        double n = Math.Pow(2.0, zoom);
        double latRad = latitude * Math.PI / 180.0;
        int centerX = (int)Math.Floor((longitude + 180.0) / 360.0 * n);
        int centerY = (int)Math.Floor((1.0 - Math.Log(Math.Tan(latRad) + 1.0 / Math.Cos(latRad)) / Math.PI) / 2.0 * n);

        outTiles.Clear();
        for (int dy = -radius; dy <= radius; dy++)
        {
            for (int dx = -radius; dx <= radius; dx++)
            {
                outTiles.Add(new Vector2(centerX + dx, centerY + dy));
            }
        }
        return new Vector2(centerX, centerY);
    }

    /// <summary>
    /// Great-circle distance in metres (haversine).
    /// </summary>
    public float DistanceFromPoint(Coordinates other)
    {
        double lat1 = latitude * Math.PI / 180.0;
        double lat2 = other.latitude * Math.PI / 180.0;
        double sinLat = Math.Sin((lat2 - lat1) / 2.0);
        double sinLon = Math.Sin((other.longitude - longitude) * Math.PI / 360.0);
        double a = sinLat * sinLat + Math.Cos(lat1) * Math.Cos(lat2) * sinLon * sinLon;
        return (float)(2.0 * EarthRadius * Math.Asin(Math.Min(1.0, Math.Sqrt(a))));
    }

    public bool isEqualTo(double lon, double lat)
    {
        return longitude == lon && latitude == lat;
    }

    /// <summary>
    /// Edge length in metres of a tile at this latitude.
    /// </summary>
    public float tileSize(int zoom)
    {
        return (float)(2.0 * Math.PI * EarthRadius * Math.Cos(latitude * Math.PI / 180.0) / Math.Pow(2.0, zoom));
    }

    private static double MercatorX(double lon)
    {
        return EarthRadius * lon * Math.PI / 180.0;
    }

    private static double MercatorY(double lat)
    {
        return EarthRadius * Math.Log(Math.Tan(Math.PI / 4.0 + lat * Math.PI / 360.0));
    }
}
