/*
 * Represents a session from the identity endpoint, looked up by token, with the device, profile
 * and per-service REST URLs nested under its Session object. It can be stored as JSON through
 * Newtonsoft and rebuilt with GetSession.
 */
using CalnoVel.Models.Repositories;
using CalnoVel.Models.Serialization;
using CalnoVel.Models.Attributes;
using System;
using Newtonsoft.Json;
using CalnoVel.Managers;

namespace CalnoVel.Models
{
    /// <summary>
    /// The binding pairs the {token} placeholder with the Token property.
    /// </summary>
    [ResourceInfo( "/sessions?Token={token}", ServiceEndpoint = Endpoint.ID, URLParameterBindings = new string[] { "token", "Token" } )]
    public class IdentitySession : EvmevoModel
    {
        [JsonIgnore]
        public String Token { get; set; }

        [SerializeTo("Device")]
        [DeserializeFrom("/Session/Device")]
        public WindowsDevice Device { get; set; }

        [DeserializeFrom("/Session/Profile")]
        public Profile Profile { get; set; }

        [DeserializeFrom("/Session/ServiceConfig")]
        public ServiceConfig ServiceConfig { get; set; }

        // Alias of the base Id, so the session id and Id always hold the same value.
        [DeserializeFrom("/Session/SessionId")]
        public string SessionId
        {
            get
            {
                return Id;
            }

            set
            {
                Id = value;
            }
        }

        [JsonIgnore]
        [DeserializeFrom("/Session/SessionToken")]
        public string SessionToken { get; set; }

        // Uses Newtonsoft rather than the wire attributes, so Token, SessionToken and every
        // JsonIgnore member of the nested models are left out; a session restored by GetSession
        // has those as null.
        [JsonIgnore]
        public string SessionJson
        {
            get
            {
                return JsonConvert.SerializeObject(this);
            }
        }

        public static IdentitySession GetSession(string sessionJson)
        {
            // An empty string gives null; a null string throws, and so does malformed JSON.
            return JsonConvert.DeserializeObject<IdentitySession>(sessionJson);
        }
    }

    public class ServiceConfig : EvmevoModel
    {
        [DeserializeFrom("/Conference")]
        public ConferenceConfig ConferenceConfig { get; set; }

        [DeserializeFrom("/Profile")]
        public ProfileConfig ProfileConfig { get; set; }

        [DeserializeFrom("/Feature")]
        public FeatureConfig FeatureConfig { get; set; }
    }
}
