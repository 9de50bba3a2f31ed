namespace CalnoVel.Managers
{
    /// <summary>
    /// Closed set of metric event kinds. The constructor is private, so only the instances below
    /// exist and they can be compared by reference. ToString returns the event name; the number is
    /// stored but not exposed here.
    /// </summary>
    public sealed class MetricsManagerEventType
    {
        private readonly string name;
        private readonly int value;

        private MetricsManagerEventType(int value, string name)
        {
            this.name = name;
            this.value = value;
        }

        public override string ToString()
        {
            return name;
        }


        public static readonly MetricsManagerEventType LoginSuccess = new MetricsManagerEventType(4, "plugin_login_success");
        public static readonly MetricsManagerEventType LoginError = new MetricsManagerEventType(5, "plugin_login_error");
        public static readonly MetricsManagerEventType LogoutSuccess = new MetricsManagerEventType(6, "plugin_logout_success");
        public static readonly MetricsManagerEventType LogoutError = new MetricsManagerEventType(7, "plugin_logout_error");
        public static readonly MetricsManagerEventType ForcedLogout = new MetricsManagerEventType(8, "plugin_logout_forced");
        public static readonly MetricsManagerEventType APIResponse = new MetricsManagerEventType(9, "plugin_api_response");
        public static readonly MetricsManagerEventType MeetingCreate = new MetricsManagerEventType(19, " plugin_meeting_create");
    }
}
