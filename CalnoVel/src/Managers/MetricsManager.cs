/*
 * Records custom analytics events through the AWS Mobile Analytics client and tags each event with
 * profile, device, app-version and app-type attributes. One lazily created instance builds its
 * client once, in the constructor, from application settings and Cognito identity-pool
 * credentials. If that setup throws, the client stays null and every later send only logs a
 * warning. Start and Dispose share a lock over the started flag, and Dispose also disposes the
 * client. MetricAttributes and MetricKeys hold the string keys that callers such as the REST layer
 * pass with each event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using CalnoVel.Helpers;
using CalnoVel.Properties;
using Amazon;
using CalnoVel.Models;
using Amazon.Runtime.Internal;
using Amazon.CognitoIdentity;
using Environment = System.Environment;
using Profile = CalnoVel.Models.Profile;

namespace CalnoVel.Managers
{
    public class MetricsManager : IDisposable
    {
        /// <summary>
        /// _lockCreate guards only the creation of the instance, while _lock serializes Start and
        /// Dispose so the flag change and client disposal do not interleave.
        /// </summary>
        private static readonly object _lockCreate = new object();
        private static readonly object _lock = new object();

        /// <summary>
        /// The field is volatile so that a thread reading Instance outside the lock sees a fully
        /// published reference in the double-checked pattern below.
        /// </summary>
        private static volatile MetricsManager _instance;

        public static MetricsManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lockCreate)
                    {
                        // This second check runs inside the lock, so two threads that both saw
                        // null at the outer check still create only one instance.
                        if (_instance == null)
                            _instance = new MetricsManager();
                    }
                }
                return _instance;
            }
        }

        private volatile bool started = false;
        private readonly string processName;
        private readonly int coreCount;
        /// <summary>
        /// Stays null when Init failed, and SendCustomEvent checks it before every use.
        /// </summary>
        MobileAnalyticsManager manager;

        /// <summary>
        /// These labels name the global attributes that SendCustomEvent attaches to each event.
        /// </summary>
        private const string profileIDLabel = "profile_id";
        private const string deviceIDLabel = "device_id";
        private const string appIDLabel = "chime_version";
        private const string appTypeLabel = "chime_app_type";
        private const string appTypeValue = "Amazon Chime Plugin";
        private readonly uint _processId;

        private MetricsManager()
        {
            var proc = Process.GetCurrentProcess();
            processName = proc.ProcessName;
            _processId = (uint)proc.Id;
            coreCount = Environment.ProcessorCount;
            // ProcessorCount is clamped to at least 1, so coreCount is never 0.
            if (coreCount == 0)
                coreCount = 1;
            Init();
        }

        private void Init()
        {
            var maConfig = new MobileAnalyticsManagerConfig();
            maConfig.AllowUseDataNetwork = true;

            var appId = Settings.Default.AWSProfileName;
            var poolID = Settings.Default.AWSCognitoIdentityPoolID;

            // These are SDK-wide static settings that apply to every AWS client in the process,
            // not only this one, and they send metric and response logs to the console as JSON.
            Amazon.AWSConfigs.ApplicationName = appId;
            Amazon.AWSConfigs.LoggingConfig.LogMetrics = true;
            Amazon.AWSConfigs.LoggingConfig.LogResponses = ResponseLoggingOption.Always;
            Amazon.AWSConfigs.LoggingConfig.LogMetricsFormat = LogMetricsFormatOption.JSON;
            Amazon.AWSConfigs.LoggingConfig.LogTo = Amazon.LoggingOptions.Console;

            var clientContextConfig = new ClientContextConfig();
            clientContextConfig.Platform = "Windows";
            clientContextConfig.AppTitle = "Amazon Chime";
            var os = Environment.OSVersion;
            // Builds the four-part OS version, for example Major 10, Minor 0, Build 19041 and
            // Revision 0 give "10.0.19041.0".
            clientContextConfig.PlatformVersion = String.Format("{0}.{1}.{2}.{3}", os.Version.Major,
                os.Version.Minor, os.Version.Build, os.Version.Revision);
            maConfig.ClientContextConfiguration = clientContextConfig;

            try {
                // Any exception from the region lookups, the credential construction or the client
                // factory is caught below, which leaves manager null for the life of the process
                // because Init runs only from the constructor.
                RegionEndpoint cognitoRegion = RegionEndpoint.GetBySystemName(Settings.Default.AWSCognitoIdentityPoolRegion);
                RegionEndpoint regionEndpoint = RegionEndpoint.GetBySystemName(Settings.Default.AWSServiceRegion);
                // The client factory is keyed by the app id read from settings, with Cognito
                // handling identity in its own region and analytics going to the service region.
                manager = MobileAnalyticsManager.GetOrCreateInstance(appId, new CognitoAWSCredentials(poolID, cognitoRegion), regionEndpoint, maConfig);

            } catch(Exception e) {
                LogManager.Instance.LogError("Could not create Metrics Manager :  " + e.Message);
            }
        }

        public void Start()
        {
            lock (_lock)
            {
                // A second call only logs a message. SendCustomEvent does not read started, so
                // events are recorded whether or not Start was called.
                if(started)
                {
                    LogManager.Instance.LogInfo("MetricsManager::Start: already started");
                    return;
                }

                LogManager.Instance.LogInfo("MetricsManager::Start");
                started = true;

            }
        }

        public void SendCustomEvent(MetricsManagerEventType eventType,
            List<KeyValuePair<string, string>> attributes = null,
            List<KeyValuePair<string, double>> metrics = null)
        {
            SendCustomEvent(eventType.ToString(), attributes, metrics);
        }
        public void SendCustomEvent(String eventType,
            List<KeyValuePair<string, string>> attributes = null,
            List<KeyValuePair<string, double>> metrics = null
            )
        {
            // A null type is dropped silently, but an empty or whitespace type is still trimmed
            // and sent.
            if (eventType == null)
                return;

            if (manager != null)
            {
                var customEvent = new CustomEvent(eventType.Trim());
                Profile profile = UserManager.Instance.GetUser();
                // The profile and device ids are added only when UserManager currently returns
                // them, so events sent before sign-in lack them, while the version and app type
                // are always added.
                if (profile != null)
                    customEvent.AddGlobalAttribute(profileIDLabel, profile.Id);

                WindowsDevice device = UserManager.Instance.GetDevice();
                if (device != null)
                    customEvent.AddGlobalAttribute(deviceIDLabel, device.DeviceId);

                customEvent.AddGlobalAttribute(appIDLabel, SystemHelper.AppVersion);

                customEvent.AddGlobalAttribute(appTypeLabel, appTypeValue);

                if(attributes != null && attributes.Count > 0)
                {
                    foreach (var item in attributes)
                    {
                        // Null attribute values become empty strings, for example the missing
                        // request id in the REST metrics event, and keys are trimmed before they
                        // are added.
                        customEvent.AddAttribute(item.Key.Trim(), (item.Value ?? string.Empty));
                    }
                }

                if(metrics != null && metrics.Count > 0)
                {
                    foreach (var item in metrics)
                    {
                        customEvent.AddMetric(item.Key.Trim(), item.Value);
                    }
                }

                LogManager.Instance.LogInfo("MetricsManager::SendCustomEvent type: ", eventType);

                manager.RecordEvent(customEvent);
            }
            else
            {
                LogManager.Instance.LogWarning("Tried to send a custom event to metrics while manager is null");
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                // Dispose resets started so that Start would proceed again, but the client is not
                // rebuilt, because Init runs only from the constructor.
                started = false;
                if (manager != null)
                    manager.Dispose();
                LogManager.Instance.LogInfo("MetricsManager: disposed");
            }
        }
    }

    /// <summary>
    /// These are string keys for event attributes, and RestRequestManager also uses
    /// RESTResponseCode as a numeric metric key.
    /// </summary>
    public class MetricAttributes
    {
        public const string DotNet45Installed = "DotNet4.5Installed";
        public const string CrashException = "exception";
        public const string CrashMessage = "message";
        public const string CrashCount = "crashcount";
        public const string SessionUUID = "SessionUUID";
        public const string DisconnectReason = "Reason";
        public const string RESTRequestID = "rest_request_id";
        public const string RESTEndpoint = "rest_endpoint";
        public const string RESTPath = "rest_path";
        public const string RESTResponseCode = "rest_response_code";
        public const string RESTMethod = "rest_method";
        public const string Reason = "reason";
    }

    /// <summary>
    /// These are keys for numeric metrics, as opposed to string attributes.
    /// </summary>
    public class MetricKeys
    {
        public const string RESTLatency = "rest_latency";
    }

}
