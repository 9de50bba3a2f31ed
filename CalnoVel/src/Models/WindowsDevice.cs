/*
 * Registers this Windows machine as a device under a profile on the CCP endpoint, with the URL
 * taking its profile id from the Profile property. A new instance already holds the local device
 * token and the platform "windows". Only Platform and DeviceToken carry SerializeTo.
 */
using System;
using CalnoVel.Models.Serialization;
using CalnoVel.Models.Attributes;
using CalnoVel.Models.Repositories;
using CalnoVel.Managers;
using Newtonsoft.Json;
using CalnoVel.Helpers;

namespace CalnoVel.Models
{
    [ResourceInfo("/profiles/{profile_id}/windows_devices", ServiceEndpoint= Endpoint.CCP, RemoteType = "windows_device", URLParameterBindings = new string[] { "profile_id", "Profile.Id" })]
    public class WindowsDevice : EvmevoModel
    {
        private Boolean _enabled;
        private string deviceToken = string.Empty;

        // Replaces the empty initial token with the one from SystemHelper.
        public WindowsDevice()
        {
            this.deviceToken = SystemHelper.Instance.GetDeviceToken();
            this.Platform = "windows";
        }

        [SerializeTo("Platform")]
        [DeserializeFrom("Platform")]
        public string Platform { get; set; }

        [SerializeTo("DeviceToken")]
        [DeserializeFrom("DeviceToken")]
        public string DeviceToken
        {
            get
            {
                return this.deviceToken;
            }

            set
            {
                this.deviceToken = value;
            }
        }

        // Alias of the base Id, so the device id and Id always hold the same value.
        [DeserializeFrom("DeviceId")]
        public string DeviceId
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

        [DeserializeFrom("IsEnabled")]
        public Boolean IsEnabled
        {
            get
            {
                return this._enabled;
            }

            set
            {
                this._enabled = value;
            }
        }

        // Hides the base Channel and returns the raw field without the UUID fallback; code holding
        // an EvmevoModel reference still gets the fallback.
        [DeserializeFrom("Channel")]
        public string Channel
        {
            get
            {
                return channel;
            }
            set
            {
                channel = value;
            }
        }

        // Kept out of Newtonsoft JSON; used only to fill {profile_id}.
        [JsonIgnore]
        public Profile Profile { get; set; }

        // Nested payload whose only serialized field is Status.
        internal class WindowsDeviceAction : EvmevoModel
        {
            [SerializeTo("Status")]
            public string Status { get; set; }
        }
    }
}
