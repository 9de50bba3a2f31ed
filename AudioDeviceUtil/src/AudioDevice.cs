/*
 * Holds one playback device's ID, display name, state and default flag as public fields, and can
 * copy them from another instance. ToString renders the device as text, with a leading asterisk
 * when it is the default. Dispose only writes a trace line naming the device and releases nothing.
 */
using System;
using System.Diagnostics;

namespace AudioDeviceUtil
{
    public class AudioDevice : IDisposable
    {   
        public string DeviceID;
        public string FriendlyName;
        public AudioDeviceStateType DeviceState;
        public bool IsDefaultDevice;

        /// <summary>
        /// Copies all four fields. The two strings share references with the source, which is
        /// harmless because strings are immutable.
        /// </summary>
        public AudioDevice(AudioDevice value)
        {
            DeviceID = value.DeviceID;
            FriendlyName = value.FriendlyName;
            DeviceState = value.DeviceState;
            IsDefaultDevice = value.IsDefaultDevice;
        }

        public AudioDevice(string deviceID, string friendlyName, AudioDeviceStateType deviceState, bool isDefaultDevice)
        {
            DeviceID = deviceID;
            FriendlyName = friendlyName;
            DeviceState = deviceState;
            IsDefaultDevice = isDefaultDevice;
        }

        public AudioDevice()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Trace.TraceInformation(string.Format("[AudioDevice] destructor call on: \"{0}\"", this.FriendlyName));
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public string ToStringFormat
        {
            // Placeholder 2 is the default marker, 1 the state and 0 the name. So a default device
            // named Speakers gives "*[state] Speakers", and any other device drops the asterisk.
            get { return "{2}[{1}] {0}"; }
        }

        public override string ToString()
        {
            var ret = IsDefaultDevice ? "*" : ""; 
            return string.Format(ToStringFormat, this.FriendlyName, this.DeviceState, ret);
        }
    }
}
