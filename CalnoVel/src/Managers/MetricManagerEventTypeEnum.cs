/*
 * Names the kinds of metric event.
 */
namespace CalnoVel.Managers
{
    public enum MetricManagerEventTypeEnum
    {
        /// <summary>
        /// Numbering starts at one and each later member is one more, so APPCRASH is 2 and
        /// MEETINGCREATE is 19; zero matches no member, and inserting a member shifts every later
        /// value.
        /// </summary>
        APPACTIVE=1,
        APPCRASH,
        MEMORYDIAGNOSTICS,
        LOGINSUCCESS,
        LOGINERROR,
        LOGOUTSUCCESS,
        LOGOUTERROR,
        FORCEDLOGOUT,
        APIRESPONSE,
        HIGHCPUONCALL,
        HIGHCPUNOTONCALL,
        GETPUSHENDPOINTSUCCESS,
        GETPUSHENDPOINTFAILURE,
        PUSHCONNECTSUCCESS,
        PUSHDISCONNECT,
        PUSHRECONNECT,
        WEBSOCKETUPGRADEFAILURE,
        PUSHENDPOINTRESOLVERINITFAILURE,
        MEETINGCREATE
    };
}
