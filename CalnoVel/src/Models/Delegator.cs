/*
 * Maps one delegator record onto string properties named after the payload's snake_case keys. No
 * member has SerializeTo, so the model is only read, never sent. Two derived members build on the
 * filled fields: a "name (email)" display string and a webinar flag that tests the features list.
 */
using System;
using System.Collections.Generic;
using CalnoVel.Models.Attributes;
using CalnoVel.Models.Serialization;
using CalnoVel.Managers;

namespace CalnoVel.Models
{
    /// <summary>
    /// Someone who has delegated scheduling to the current user, read from the delegators list.
    /// </summary>
    [ResourceInfo( "/delegators", ServiceEndpoint = Endpoint.CCP )]
    public class Delegator : EvmevoModel
    {
        /// <summary>
        /// Strings are kept as received; none is parsed or validated here.
        /// </summary>
        [DeserializeFrom("bridge_passcode")]
        public string bridge_passcode { get; set; }

        [DeserializeFrom("display_name")]
        public string display_name { get; set; }

        [DeserializeFrom("full_name")]
        public string full_name { get; set; }

        [DeserializeFrom("delegate_scheduling_email")]
        public string delegate_scheduling_email { get; set; }

        [DeserializeFrom("email")]
        public string email { get; set; }

        [DeserializeFrom("meeting_join_url")]
        public string meeting_join_url { get; set; }

        [DeserializeFrom("toll_dialin")]
        public string toll_dialin { get; set; }

        [DeserializeFrom("toll_free_dialin")]
        public string toll_free_dialin { get; set; }

        [DeserializeFrom("international_dialin_info_url")]
        public string international_dialin_info_url { get; set; }

        [DeserializeFrom("bridge_screenshare_url")]
        public string bridge_screenshare_url { get; set; }

        [DeserializeFrom("vanity_url")]
        public string vanity_url { get; set; }

        [DeserializeFrom("vanity_name")]
        public string vanity_name { get; set; }

        /// <summary>
        /// self and features carry no deserialize attribute.
        /// </summary>
        public bool self { get; set; }

        /// <summary>
        /// HasWebinarEnabled below matches entries in this list by exact, case-sensitive string.
        /// </summary>
        public List<string> features { get; set; }

        /// <summary>
        /// This is distinct from the inherited Id because C# names are case-sensitive; only this
        /// lowercase property receives the payload's "id" value.
        /// </summary>
        [DeserializeFrom("id")]
        public string id { get; set; }

        /// <summary>
        /// String.Format writes a null argument as empty, so a record with full_name "Pat" and no
        /// email shows as "Pat ()".
        /// </summary>
        public string display_formatted_string { get { return String.Format("{0} ({1})", full_name, email); } }

        public Boolean HasPremiumPotsEnabled
        {
            get
            {
                // Always true regardless of features.
                return true;
            }
        }

        public Boolean HasWebinarEnabled
        {
            get
            {
                // Needs the exact "webinar_feature" entry; a null list reads as disabled.
                return (features != null) && (features.Contains("webinar_feature"));
            }
        }
    }
}
