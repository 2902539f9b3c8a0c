/*
 * Singleton that exposes its tracking service statically and initializes it in Start.
 */
using UnityEngine;

public class Services : SingletonMonobehaviour<Services>
{
	[SerializeField]
	private Tracking.TrackingService _tracking;

	public static Tracking.TrackingService Tracking
	{
		get { return Instance._tracking; }
	}

	protected void Start()
	{
		_tracking.Initialize();
	}
}
