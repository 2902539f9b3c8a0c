/*
 * Read-only position source exposing longitude, latitude, altitude, their accuracies, last update
 * time and location service status, plus a CoordinateChangeDelegate event.
 */
using System;
using UnityEngine;

public interface IGPSProvider
{
    event CoordinateChangeDelegate EventCoordinatesChanged;

    float lon { get; }
    float horizontalAccuracy { get; }
    float lonAccuracy { get; }
    float lat { get; }
    float verticalAccuracy { get; }
    float latAccuracy { get; }
    float alt { get; }
    DateTime lastUpdate { get; }
    LocationServiceStatus status { get; }
    Coordinates PlayerLocation { get; }
}
