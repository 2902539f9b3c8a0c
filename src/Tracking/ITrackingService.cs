/*
 * Contract for a tracking backend, with a setup call and an event call that takes a single string.
 */
using UnityEngine;

namespace Tracking
{
    public interface ITrackingService
    {
        void    Initialize      ();
        void    TrackEvent      (string trackingEvent);
    }
}
