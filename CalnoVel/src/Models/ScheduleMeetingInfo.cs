/*
 * Holds the scheduling details fetched for a profile: bridge passcode, dial-in numbers, join and
 * vanity URLs, and the international dial-in list. The request URL takes its values from Profile
 * and Path, and every attributed field is filled from the reply.
 */
using CalnoVel.Models.Attributes;
using CalnoVel.Models.Repositories;
using CalnoVel.Models.Serialization;
using System;
using System.Collections.Generic;
using CalnoVel.Managers;

namespace CalnoVel.Models
{
    /// <summary>
    /// Each placeholder is paired with a property path: {profile_id} with Profile.Id and {path}
    /// with Path.
    /// </summary>
    [ResourceInfo("/schedule_meeting_support/{profile_id}/{path}", ServiceEndpoint = Endpoint.CCP,
        URLParameterBindings = new string[]{"profile_id", "Profile.Id", 
                                            "path", "Path"})]
    public class ScheduleMeetingInfo : EvmevoModel
    {
        private ScheduleMeetingInfoPath _path;
        // Has no wire attribute; it only feeds the URL.
        public ScheduleMeetingInfoPath Path
        {
            get
            {
                return (_path);
            }

            set
            {
                _path = value;
            }
        }

        // Not mapped from the reply; it supplies the profile id for the URL.
        public Profile Profile { get; set; }

        [DeserializeFrom("scheduling_address")]
        public String SchedulingAddress { get; set; }

        [DeserializeFrom( "delegate_scheduling_email" )]
        public String DelegateSchedulingEmail { get; set; }

        [DeserializeFrom("bridge_passcode")]
        public String BridgePasscode { get; set; }

        [DeserializeFrom("bridge_screenshare_url")]
        public String BridgeScreenshareUrl { get; set; }

        [DeserializeFrom("toll_dialin")]
        public String TollDialin { get; set; }

        [DeserializeFrom("toll_free_dialin")]
        public String TollFreeDialIn { get; set; }

        [DeserializeFrom("international_dialin_info_url")]
        public String InternationalDialinInfoUrl { get; set; }

        [DeserializeFrom("display_vanity_url")]
        public String DisplayVanityUrl { get; set; }

        [DeserializeFrom( "display_vanity_url_prefix" )]
        public String DisplayVanityUrlPrefix { get; set; }

        [DeserializeFrom( "meeting_join_url" )]
        public String MeetingJoinUrl { get; set; }

        [DeserializeFrom("meeting_id_for_display")]
        public String MeetingIdForDisplay { get; set; }

        [DeserializeFrom( "vanity_url" )]
        public String VanityUrl { get; set; }

        [DeserializeFrom( "vanity_name" )]
        public String VanityName { get; set; }

        // Each entry becomes a DialIn, compared by display string and number.
        [DeserializeFrom( "international_dialin_info" )]
        public List<DialIn> DialIns { get; set; }

        // Fixed to true whatever the reply holds.
        public Boolean HasPremiumPotsEnabled
        {
            get
            {
                return true;
            }
        }

        // True when VanityUrl is non-null and non-empty; DisplayVanityUrl is not consulted.
        public Boolean HasVanityUrl
        {
            get
            {
                return (!String.IsNullOrEmpty(VanityUrl));
            }
        }
    }
}
