/*
 * Plain holder for meeting details assembled for an invite; it derives from no model base and has
 * no wire attributes, so code alone fills and reads it.
 */
using CalnoVel.Models.Serialization;
using CalnoVel.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;

namespace CalnoVel.Models
{
    public class MeetingInfo
    {
        public bool IsProvidedDialinChecked { get; set; }
        public bool UsingOneTimePIN { get; set; }
        public string MeetingJoinUrl { get; set; }
        public bool IsWebinar { get; set; }
        public bool IsFromApp { get; set; }
        public string DelegateSchedulingEmail { get; set; }
        public List<String> SchedulingEmailAddresses { get; set; }
        public string InternationalDialinInfoUrl { get; set; }

        public bool IsMeetingInfoAdded { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Shares its name with the invite template's reply text and is kept here as a plain
        /// string.
        /// </summary>
        public string InviteText { get; set; }
    }
}
