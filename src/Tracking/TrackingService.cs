using System;
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace Tracking
{
    /// <summary>
    /// Analytics backend: each event goes to Analytics.CustomEvent without extra data. Events
    /// tracked before Initialize wait and are sent by it.
    /// </summary>
    [Serializable]
    public class TrackingService : ITrackingService
    {
        private bool _initialized;
        private List<string> _pendingEvents = new List<string>();

        public void Initialize()
        {
            _initialized = true;
            foreach (string trackingEvent in _pendingEvents)
            {
                TrackEvent(trackingEvent);
            }
            _pendingEvents.Clear();
        }

        public void TrackEvent(string trackingEvent)
        {
            if (!_initialized)
            {
                _pendingEvents.Add(trackingEvent);
                return;
            }
            Analytics.CustomEvent(trackingEvent, new Dictionary<string, object>());
        }
    }
}
