namespace AudioDeviceUtil
{
    /// <summary>
    /// Reason of a device notification, carried by AudioDeviceNotificationEventArgs.Reason.
    /// </summary>
    public enum AudioDeviceNotificationEventType
    {
        DefaultDeviceChanged,
        DeviceStateChanged,
        DeviceAdded,
        DeviceRemoved
    }
}
