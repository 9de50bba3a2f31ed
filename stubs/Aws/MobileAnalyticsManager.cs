// Stand-in for Amazon Mobile Analytics (AWSSDK.MobileAnalytics), which is not served here: only
// the members MetricsManager calls. Events are kept in memory, where a test or a run reads them.
using System;
using System.Collections.Generic;
using Amazon.CognitoIdentity;
using Amazon.Runtime.Internal;

namespace Amazon.MobileAnalytics.MobileAnalyticsManager
{
    public class MobileAnalyticsManagerConfig
    {
        public bool AllowUseDataNetwork { get; set; }
        public ClientContextConfig ClientContextConfiguration { get; set; }
    }

    public class CustomEvent
    {
        public CustomEvent(string eventType)
        {
            EventType = eventType;
            Attributes = new Dictionary<string, string>();
            Metrics = new Dictionary<string, double>();
        }

        public string EventType { get; private set; }
        public Dictionary<string, string> Attributes { get; private set; }
        public Dictionary<string, double> Metrics { get; private set; }

        /// <summary>
        /// Global and per-event attributes are kept together.
        /// </summary>
        public void AddGlobalAttribute(string name, string value)
        {
            Attributes[name] = value;
        }

        public void AddAttribute(string name, string value)
        {
            Attributes[name] = value;
        }

        public void AddMetric(string name, double value)
        {
            Metrics[name] = value;
        }
    }

    public class MobileAnalyticsManager : IDisposable
    {
        private static readonly Dictionary<string, MobileAnalyticsManager> _managers = new Dictionary<string, MobileAnalyticsManager>();
        private readonly List<CustomEvent> _events = new List<CustomEvent>();

        /// <summary>
        /// One manager per app id, as the real service keys them.
        /// </summary>
        public static MobileAnalyticsManager GetOrCreateInstance(string appId, CognitoAWSCredentials credentials,
            RegionEndpoint regionEndpoint, MobileAnalyticsManagerConfig config)
        {
            // The credentials, region and config are ignored in this stub; the SDK manager uses
            // them to deliver events to the service.
            lock (_managers)
            {
                MobileAnalyticsManager manager;
                if (!_managers.TryGetValue(appId, out manager))
                {
                    manager = new MobileAnalyticsManager();
                    _managers[appId] = manager;
                }
                return manager;
            }
        }

        /// <summary>
        /// Events are only kept in memory and never sent, unlike the SDK, which submits recorded
        /// events to the service.
        /// </summary>
        public void RecordEvent(CustomEvent customEvent)
        {
            lock (_events)
            {
                _events.Add(customEvent);
            }
        }

        public List<CustomEvent> RecordedEvents
        {
            get
            {
                lock (_events)
                {
                    return new List<CustomEvent>(_events);
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
