/// <summary>
/// Receives the old position, then the new one, each as longitude before latitude, as doubles.
/// </summary>
public delegate void CoordinateChangeDelegate(double oldLon, double oldLat, double newLon, double newLat);
