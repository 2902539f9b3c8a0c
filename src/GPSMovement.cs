/*
 * On each GPS change, moves this object by the old position minus the new one, so it follows the
 * shifting world origin. The handler is attached on enable and removed on disable only while
 * RadarManager exists. Updates whose coordinates are all zero are ignored.
 */
using UnityEngine;

public class GPSMovement : MonoBehaviour
{
    public void OnEnable()
    {
        RadarManager.gps.EventCoordinatesChanged += new CoordinateChangeDelegate(OnGpsUpdate);
    }

    public void OnDisable()
    {
        if (SingletonMonobehaviour<RadarManager>.Instance)
        {
            RadarManager.gps.EventCoordinatesChanged -= new CoordinateChangeDelegate(OnGpsUpdate);
        }
    }

    private void OnGpsUpdate(double oldLon, double oldLat, double newLon, double newLat)
    {
        if (oldLon == 0 && oldLat == 0 && newLon == 0 && newLat == 0)
            return;

        Vector3 oldPos = Coordinates.LatLonToPosition(oldLat, oldLon);
        Vector3 newPos = Coordinates.LatLonToPosition(newLat, newLon);
        transform.position += (oldPos - newPos);
    }

}
