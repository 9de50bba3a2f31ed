namespace AudioDeviceUtil
{
    public partial class AudioDeviceManager
    {
        /// <summary>
        /// Makes the named device the default; an unknown name changes nothing (GetDeviceByName
        /// traces it) and returns false.
        /// </summary>
        public bool SetDefaultPlaybackDeviceByName(string deviceName)
        {
            AudioDevice device = GetDeviceByName(deviceName);
            return device != null && MmDeviceApiWrapper.SetDefaultPlaybackDevice(device.DeviceID);
        }
    }
}
