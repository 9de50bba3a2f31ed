/*
 * Models the feature list fetched from the feature endpoint, plus the small config objects whose
 * only field is a REST URL taken from the session's service config.
 */
using System;
using System.Collections.Generic;
using CalnoVel.Models.Attributes;
using CalnoVel.Models.Serialization;
using CalnoVel.Managers;

namespace CalnoVel.Models
{
    [ResourceInfo( "/features", ServiceEndpoint = Endpoint.FEATURE )]
    public class FeatureCollection : EvmevoModel
    {
        [DeserializeFrom("Features")]
        public List<Feature> Features { get; set; }
    }

    public class Feature : EvmevoModel
    {
        [DeserializeFrom( "Name" )]
        public string Name { get; set; }

        [DeserializeFrom("Description")]
        public string Description { get; set; }

        /// <summary>
        /// Read from the Enabled key, and stays false if the deserializer never sets it.
        /// </summary>
        [DeserializeFrom( "Enabled" )]
        public Boolean IsEnabled { get; set; }
    }

    /// <summary>
    /// These three share one shape; ServiceConfig in IdentitySession holds one of each.
    /// </summary>
    public class FeatureConfig : EvmevoModel
    {
        [DeserializeFrom("/RestUrl")]
        public string RestUrl { get; set; }
    }

    public class ProfileConfig : EvmevoModel
    {
        [DeserializeFrom("/RestUrl")]
        public string RestUrl { get; set; }
    }

    public class ConferenceConfig : EvmevoModel
    {
        [DeserializeFrom("/RestUrl")]
        public string RestUrl { get; set; }
    }
}
