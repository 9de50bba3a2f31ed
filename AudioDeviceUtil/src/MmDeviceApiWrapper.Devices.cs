using System.Collections.Generic;

namespace AudioDeviceUtil
{
    internal unsafe partial class MmDeviceApiWrapper
    {
        /// <summary>
        /// Lists the playback devices in every state; the one whose ID is the default endpoint gets
        /// IsDefaultDevice set.
        /// </summary>
        public static List<AudioDevice> GetPlaybackDeviceList()
        {
            string defaultId = MmDeviceApiWrapperPINVOKE.GetDefaultPlaybackDeviceId();
            var devices = MmDeviceApiWrapperPINVOKE.EnumPlaybackDevices(AudioDeviceStateType.StateMaskAll);
            foreach (AudioDevice ad in devices)
            {
                ad.IsDefaultDevice = (ad.DeviceID == defaultId);
            }
            return devices;
        }

        /// <summary>
        /// Makes the device with this ID the default playback device; false if the device layer
        /// refuses it.
        /// </summary>
        public static bool SetDefaultPlaybackDevice(string deviceId)
        {
            return MmDeviceApiWrapperPINVOKE.SetDefaultPlaybackDevice(deviceId);
        }

        /// <summary>
        /// Registers (true) or unregisters (false) the allocated notification client with the device
        /// layer; false when there is no client or the call fails.
        /// </summary>
        private static bool RegisterForNotification(bool register)
        {
            if (pNotifyClient == null)
            {
                return false;
            }
            return register
                ? MmDeviceApiWrapperPINVOKE.RegisterEndpointNotificationCallback(pNotifyClient)
                : MmDeviceApiWrapperPINVOKE.UnregisterEndpointNotificationCallback(pNotifyClient);
        }
    }
}
