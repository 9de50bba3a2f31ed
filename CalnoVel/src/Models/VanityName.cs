/*
 * Models a profile's vanity name on the CCP endpoint. Name is the only value written, the display
 * and URL fields are read back from the service, and ProfileId is bound into the request path.
 * Four static predicates classify a repository error by an unprocessable-entity status plus a
 * specific code on the display_vanity_name key.
 */
using CalnoVel.Managers;
using CalnoVel.Models.Attributes;
using CalnoVel.Models.Repositories;
using CalnoVel.Models.Serialization;
using System;

namespace CalnoVel.Models
{
    /// <summary>
    /// ProfileId fills the URL; it defaults to empty rather than null.
    /// </summary>
    [ResourceInfo("/vanity_names/{profile_id}", ServiceEndpoint = Endpoint.CCP, RemoteType = "vanity_name",
        URLParameterBindings = new string[]{"profile_id", "ProfileId"})]
    public class VanityName : EvmevoModel
    {
        // Read only; its key, display_vanity_name, is the one the error predicates below look up.
        [DeserializeFrom( "display_vanity_name")]
        public string DisplayVanityName { get; set; }

        // Sent as "name" but read back from "vanity_name".
        [SerializeTo("name")]
        [DeserializeFrom("vanity_name")]
        public string Name { get; set; }

        // This and the other URL and passcode fields have no SerializeTo, so they flow only from
        // the service to the client.
        [DeserializeFrom( "meeting_join_url" )]
        public string MeetingJoinUrl { get; set; }

        [DeserializeFrom("passcode")]
        public string Passcode { get; set; }
        
        [DeserializeFrom( "vanity_url" )]
        public string VanityUrl { get; set; }

        [DeserializeFrom( "display_vanity_url" )]
        public string DisplayVanityUrl { get; set; }

        [DeserializeFrom( "display_vanity_url_prefix" )]
        public string DisplayVanityUrlPrefix { get; set; }

        private string _profileId = "";

        // Carries no serialization attribute; it reaches the service only through the URL binding.
        public string ProfileId {
            get {
                return _profileId;
            }
            set
            {
                // The value is not checked, so assigning null replaces the empty default.
                this._profileId = value;
            }
        }

        public static Boolean IsVanityNameTooShortError( IEvmevoRepositoryError error )
        {
            // Each check needs an unprocessable-entity error carrying its code on the
            // display_vanity_name key: 9101 here, 9102 to 9104 below.
            return error.IsUnprocessableEntityError() && error.HasErrorCodeForKey(9101, "display_vanity_name");
        }

        public static Boolean IsVanityNameInvalidSyntaxError( IEvmevoRepositoryError error )
        {
            return error.IsUnprocessableEntityError() && error.HasErrorCodeForKey(9102, "display_vanity_name");
        }

        public static Boolean IsVanityNameTakenError(IEvmevoRepositoryError error)
        {
            return error.IsUnprocessableEntityError() && error.HasErrorCodeForKey(9103, "display_vanity_name");
        }

        public static Boolean IsVanityNameConferenceBridgeDisabledError(IEvmevoRepositoryError error)
        {
            return error.IsUnprocessableEntityError() && error.HasErrorCodeForKey(9104, "display_vanity_name");
        }
    }
}
