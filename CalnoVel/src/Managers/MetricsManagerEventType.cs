namespace CalnoVel.Managers
{
    /// <summary>
    /// Closed set of metric event kinds. The constructor is private, so only the instances below
    /// exist and they can be compared by reference. ToString returns the event name; the
    /// MetricManagerEventTypeEnum value is stored but not exposed here.
    /// </summary>
    public sealed class MetricsManagerEventType
    {
        private readonly string name;
        private readonly MetricManagerEventTypeEnum value;

        private MetricsManagerEventType(MetricManagerEventTypeEnum value, string name)
        {
            this.name = name;
            this.value = value;
        }

        public override string ToString()
        {
            return name;
        }


        public static readonly MetricsManagerEventType LoginSuccess = new MetricsManagerEventType(MetricManagerEventTypeEnum.LOGINSUCCESS, "plugin_login_success");
        public static readonly MetricsManagerEventType LoginError = new MetricsManagerEventType(MetricManagerEventTypeEnum.LOGINERROR, "plugin_login_error");
        public static readonly MetricsManagerEventType LogoutSuccess = new MetricsManagerEventType(MetricManagerEventTypeEnum.LOGOUTSUCCESS, "plugin_logout_success");
        public static readonly MetricsManagerEventType LogoutError = new MetricsManagerEventType(MetricManagerEventTypeEnum.LOGOUTERROR, "plugin_logout_error");
        public static readonly MetricsManagerEventType ForcedLogout = new MetricsManagerEventType(MetricManagerEventTypeEnum.FORCEDLOGOUT, "plugin_logout_forced");
        public static readonly MetricsManagerEventType APIResponse = new MetricsManagerEventType(MetricManagerEventTypeEnum.APIRESPONSE, "plugin_api_response");
        public static readonly MetricsManagerEventType MeetingCreate = new MetricsManagerEventType(MetricManagerEventTypeEnum.MEETINGCREATE, " plugin_meeting_create");
    }
}
