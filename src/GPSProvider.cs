using System;
using UnityEngine;

/// <summary>
/// Base of the device position sources (MobileGPS): holds the last fix, the settings of the
/// location service and the change event. A subclass reads the device while run is set and calls
/// OnCoordinatesChanged when the position moves.
/// </summary>
public abstract class GPSProvider : SingletonMonobehaviour<GPSProvider>, IGPSProvider
{
    /// <summary>
    /// Set while the radar wants positions; the subclass reads nothing while it is false.
    /// </summary>
    public static bool run;

    public event CoordinateChangeDelegate EventCoordinatesChanged;

    /// <summary>
    /// Location service settings in metres.
    /// </summary>
    [SerializeField]
    protected float desiredAccuracy = 10f;
    [SerializeField]
    protected float updateDistance = 10f;

    /// <summary>
    /// In degrees: a move shorter than this slides toward the new fix at slideVelocity per second,
    /// a longer one jumps.
    /// </summary>
    [SerializeField]
    protected float teleportThreshold = 0.001f;
    [SerializeField]
    protected float slideVelocity = 5f;

    /// <summary>
    /// Degrees added to every fix, to play somewhere else than where the device is.
    /// </summary>
    [SerializeField]
    protected double latOffset;
    [SerializeField]
    protected double lonOffset;

    public float lon { get; protected set; }
    public float lat { get; protected set; }
    public float alt { get; protected set; }
    public float horizontalAccuracy { get; protected set; }
    public float verticalAccuracy { get; protected set; }
    public float lonAccuracy { get; protected set; }
    public float latAccuracy { get; protected set; }
    public DateTime lastUpdate { get; protected set; }
    public LocationServiceStatus status { get; protected set; }

    public Coordinates PlayerLocation
    {
        get { return new Coordinates(lon, lat, alt); }
    }

    /// <summary>
    /// Starts the device's location service with the settings of the current provider.
    /// </summary>
    public static void StartLocation()
    {
        Input.location.Start(Instance.desiredAccuracy, Instance.updateDistance);
    }

    /// <summary>
    /// Reports the current position to every listener again, as a move from and to it.
    /// </summary>
    public void ForceUpdate()
    {
        OnCoordinatesChanged(lon, lat, lon, lat);
    }

    /// <summary>
    /// Degrees of latitude spanned by the given metres.
    /// </summary>
    protected float GetLatitudeFor(float metres)
    {
        return metres / MetresPerDegree;
    }

    /// <summary>
    /// Degrees of longitude spanned by the given metres at the given latitude.
    /// </summary>
    protected float GetLongitudeFor(float metres, float latitude)
    {
        return metres / (MetresPerDegree * (float)Math.Cos(latitude * Math.PI / 180.0));
    }

    protected void OnCoordinatesChanged(float prevLon, float prevLat, float lon, float lat)
    {
        if (EventCoordinatesChanged != null)
        {
            EventCoordinatesChanged(prevLon, prevLat, lon, lat);
        }
    }

    private const float MetresPerDegree = 111319.5f;
}
