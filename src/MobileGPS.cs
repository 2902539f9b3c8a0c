/*
 * Copies Unity's location service data into the GPSProvider fields every frame, adding the offsets
 * and converting accuracy. It eases small moves and reports each coordinate change.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MobileGPS : GPSProvider
{
	private float oldLon = 0;
	private float oldLat = 0;

	void Update()
	{
		if (!run)
			return;

		// The service is restarted only once RPC_LS_ClientDatabaseInit.instance exists, and the
		// status reads Failed until it comes back.
		if (RPC_LS_ClientDatabaseInit.instance != null)
		{
			if (Input.location.status == LocationServiceStatus.Failed || Input.location.status == LocationServiceStatus.Stopped)
			{
				status = LocationServiceStatus.Failed;
				Input.location.Start(desiredAccuracy, updateDistance);
				return;
			}
		}

		if (Input.location.status == LocationServiceStatus.Initializing)
			return;

		status = LocationServiceStatus.Running;

		LocationInfo locationInfo = Input.location.lastData;

		// The location timestamp is seconds since the Unix epoch, turned into a DateTime here.
		DateTime lastGPSUpdateDate = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddSeconds(locationInfo.timestamp);
		float prevLon = lon;
		float prevLat = lat;
		lon = locationInfo.longitude + (float)lonOffset;
		lat = locationInfo.latitude + (float)latOffset;
		horizontalAccuracy = locationInfo.horizontalAccuracy;
		verticalAccuracy = locationInfo.verticalAccuracy;
		latAccuracy = GetLatitudeFor(verticalAccuracy);
		lonAccuracy = GetLongitudeFor(horizontalAccuracy, lat);
		alt = locationInfo.altitude;
		lastUpdate = lastGPSUpdateDate;

		if (lon != prevLon || lat != prevLat)
		{
			float gpsDiffLon = lon - prevLon;
			float gpsDiffLat = lat - prevLat;

			// Moves shorter than teleportThreshold are eased by deltaTime·slideVelocity per frame,
			// while longer ones snap at once. For example, with slideVelocity 5 at 60 fps each
			// frame covers about 8% of the remaining gap, and OnCoordinatesChanged fires on every
			// easing frame.
			if (gpsDiffLon * gpsDiffLon + gpsDiffLat * gpsDiffLat < teleportThreshold * teleportThreshold)
			{
				lon = Mathf.Lerp(prevLon, lon, Time.deltaTime * slideVelocity);
				lat = Mathf.Lerp(prevLat, lat, Time.deltaTime * slideVelocity);
			}

			OnCoordinatesChanged(prevLon, prevLat, lon, lat);
		}
	}
}
