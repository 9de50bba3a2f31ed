/*
 * Models the conference-invite template exchanged with the CCP endpoint. Request fields carry
 * SerializeTo, reply fields carry DeserializeFrom, and the pin info carries both. Dial-ins are
 * sent as PreferredDialins and read back as Dialins, and both lists use the same type. That type's
 * equality ignores the local checked flag, so entries match on description and number alone.
 */
using System.Collections.Generic;
using CalnoVel.Models.Attributes;
using CalnoVel.Models.Serialization;
using CalnoVel.Managers;
using CalnoVel.Models.Repositories;
using System;

namespace CalnoVel.Models
{
    [ResourceInfo( "/templates/conference_invite", ServiceEndpoint = Endpoint.CCP )]
    public class ConferenceInvite : EvmevoModel
    {
        [SerializeTo("OrganizerProfileId")]
        public string OrganizerProfileId { get; set; }

        [SerializeTo("ConferencePinType")]
        public string ConferencePinType { get; set; }

        [SerializeTo("ConferencePinInfo")]
        [DeserializeFrom("ConferencePinInfo")]
        public ConferenceInvitePinInfo ConferencePinInfo { get; set; }

        /// <summary>
        /// Outbound only; the dial-ins in the reply arrive in Dialins instead.
        /// </summary>
        [SerializeTo( "PreferredDialins" )]
        public List<ConferenceInviteDialin> PreferredDialins { get; set; }

        [DeserializeFrom("Dialins")]
        public List<ConferenceInviteDialin> Dialins { get; set; }

        [SerializeTo("ShowVTCInfo")]
        public bool ShowVTCInfo { get; set; }

        [SerializeTo("ModeratedStatus")]
        public string ModeratedStatus { get; set; }

        [SerializeTo("ModeratorCode")]
        public string ModeratorCode { get; set; }

        [DeserializeFrom("InviteText")]
        public string InviteText { get; set; }

        [DeserializeFrom("SchedulingEmailAddresses")]
        public List<String> SchedulingEmailAddresses { get; set; }
    }

    /// <summary>
    /// This is the one nested object here mapped both ways, so a pin read from a reply is written
    /// back under the same keys.
    /// </summary>
    public class ConferenceInvitePinInfo : EvmevoModel
    {
        [SerializeTo("ConferenceId")]
        [DeserializeFrom("ConferenceId")]
        public string ConferenceId { get; set; }

        [SerializeTo("ConferencePin")]
        [DeserializeFrom("ConferencePin")]
        public string ConferencePin { get; set; }
    }

    public class ConferenceInviteDialin : EvmevoModel
    {
        /// <summary>
        /// A value that TollModel may hold; TollModel itself is a free string read from and written
        /// to the wire.
        /// </summary>
        public const string TollModelLocal = "Local";
        /// <summary>
        /// Local selection state; it has no wire attribute and takes no part in Equals or
        /// GetHashCode.
        /// </summary>
        private bool _isDialInChecked;

        [SerializeTo("Description")]
        [DeserializeFrom("Description")]
        public string Description { get; set; }

        [SerializeTo("Number")]
        [DeserializeFrom("Number")]
        public string Number { get; set; }

        [SerializeTo("ISOCode")]
        [DeserializeFrom("ISOCode")]
        public string ISOCode { get; set; }

        [SerializeTo("OneClick")]
        [DeserializeFrom("OneClick")]
        public bool OneClick { get; set; }

        [SerializeTo("TollModel")]
        [DeserializeFrom("TollModel")]
        public string TollModel { get; set; }
        
        public override bool Equals( object obj )
        {
            return Equals( obj as ConferenceInviteDialin );
        }

        /// <summary>
        /// Kept consistent with Equals: Description is hashed case-insensitively, Number ordinally,
        /// and null is treated as empty. For example "US Toll"/"123" and "us toll"/"123" are equal
        /// and hash the same, while a null and an empty Description hash the same but are not
        /// equal.
        /// </summary>
        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(Description ?? string.Empty) ^ (Number ?? string.Empty).GetHashCode();
        }

        public bool IsDialInChecked
        {
            get
            {
                return _isDialInChecked;
            }

            set
            {
                if (value != _isDialInChecked)
                {
                    _isDialInChecked = value;
                }
            }
        }

        /// <summary>
        /// A null argument gives false, and so does a non-dial-in object passed through the as-cast
        /// in the object overload; two null Descriptions or two null Numbers compare equal.
        /// </summary>
        public bool Equals(ConferenceInviteDialin other)
        {
            return other != null &&
                string.Equals(Description, other.Description, StringComparison.OrdinalIgnoreCase ) &&
                string.Equals(Number, other.Number, StringComparison.Ordinal );
        }
    }
}
