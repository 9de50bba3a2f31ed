/*
 * Models a user profile from the CCP endpoint, with derived flags for display, registration and
 * feature checks. Most members are JsonIgnore, so the Newtonsoft copy inside a serialized session
 * keeps mainly ids, email, names and channels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CalnoVel.Models.Serialization;
using CalnoVel.Models.Repositories;
using CalnoVel.Models.Attributes;
using CalnoVel.Managers;
using Newtonsoft.Json;

namespace CalnoVel.Models
{
    [ResourceInfo( "/", ServiceEndpoint = Endpoint.CCP, RemoteType = "profile" )]
    public class Profile : EvmevoModel
    {
        /// <summary>
        /// Hides the base Id, so code holding a EvmevoModel reference reads a different property.
        /// </summary>
        [StringDeserializeFrom("id")]
        public string Id { get; set; }

        /// <summary>
        /// JsonProperty makes Newtonsoft use the same lowercase key as the wire mapping.
        /// </summary>
        [SerializeTo("email")]
        [DeserializeFrom( "email" )]
        [JsonProperty( PropertyName = "email" )]
        public string Email { get; set; }

        [DeserializeFrom( "display_name" )]
        public string DisplayName { get; set; }

        [DeserializeFrom("full_name")]
        public string FullName { get; set; }

        [DeserializeFrom( "presence_channel" )]
        public string PresenceChannel { get; set; }

        [DeserializeFrom( "profile_channel" )]
        public string ProfileChannel { get; set; }

        [JsonIgnore]
        public VanityName VanityName { get; set; }

        [JsonIgnore]
        public List<string> features { get; set; }

        /// <summary>
        /// True only when features is non-null and contains the exact entry "webinar_feature"; a
        /// null list gives false.
        /// </summary>
        [JsonIgnore]
        public Boolean HasWebinarEnabled {
            get
            {
                return (features != null) && (features.Contains("webinar_feature"));
            }
        }

        /// <summary>
        /// Defaults to true, so a profile whose reply lacks the registered? key still counts as
        /// registered.
        /// </summary>
        private bool _isRegistered = true;

        [JsonIgnore]
        public string display_formatted_string { get { return String.Format("{0} ({1})", FullName, Email); } }

        /// <summary>
        /// Computed on first read and then reused, so later changes to Email do not alter it.
        /// </summary>
        private string _emailDomain;
        [JsonIgnore]
        public string EmailDomain
        {
            get
            {
                if (_emailDomain == null)
                {
                    _emailDomain = Email.Substring(Email.LastIndexOf('@') + 1);
                }
                return _emailDomain;
            }
        }

        [DeserializeFrom("first_name")]
        public string FirstName { get; set; }

        [DeserializeFrom("last_name")]
        public string LastName { get; set; }

        [JsonIgnore]
        [DeserializeFrom( "registered?" )]
        public bool IsRegistered
        {
            get
            {
                return _isRegistered;
            }

            set
            {
                _isRegistered = value;
            }
        }

        [JsonIgnore]
        [DeserializeFrom("features")]
        public List<string> Features { get; set; }

        public bool Self { get; set; }

        [JsonIgnore]
        public ScheduleMeetingInfo ScheduleMeetingInfo { get; set; }

        [JsonIgnore]
        public bool IsCreated
        {
            get
            {
                // A profile counts as created if it is registered or either name part is
                // non-empty; for example, an unregistered profile with only LastName set still
                // gives true.
                return (IsRegistered || !string.IsNullOrEmpty(FirstName) || !string.IsNullOrEmpty(LastName));
            }
        }

        [JsonIgnore]
        public Boolean HasPremiumPotsEnabled
        {
            get
            {
                return true;
            }
        }

        [JsonIgnore]
        public bool IsCurrentUser
        {
            get
            {
                // Neither this class nor its base overrides Equals, so this is reference equality
                // and holds only when the user manager returns this same instance.
                return (Equals(UserManager.Instance.GetUser()));
            }
        }

        public override string ToString()
        {
            return FullName;
        }

        [JsonIgnore]
        public bool IsRealProfile
        {
            get
            {
                return (!String.IsNullOrEmpty(Email));
            }
        }
    }
}
