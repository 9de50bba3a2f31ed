/*
 * Base for the wire models, supplying id, uuid and a channel that falls back to the uuid.
 */
using System;
using System.Runtime.CompilerServices;
using CalnoVel.Models.Attributes;
using CalnoVel.Models.Serialization;
using CalnoVel.Models.Repositories;

namespace CalnoVel.Models
{
    public class EvmevoModel
    {
        [StringDeserializeFrom("id")]
        public String Id { get; set; }

        protected String channel;

        /// <summary>
        /// Returns the channel that was set, or UUID when none was set; subclasses that hide this
        /// property lose the fallback.
        /// </summary>
        [DeserializeFrom("channel")]
        public virtual String Channel
        {
            get
            {
                return channel ?? UUID;
            }
            set
            {
                channel = value;
            }
        }

        [DeserializeFrom("uuid")]
        public String UUID { get; set; }
    }
}
