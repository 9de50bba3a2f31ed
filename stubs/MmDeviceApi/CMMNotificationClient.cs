// Stand-in for the native MmDeviceApiWrapper library and the Windows audio endpoints behind it,
// which cannot be had here: only what AudioDeviceUtil calls.

namespace AudioDeviceUtil
{
    /// <summary>
    /// Opaque native notification client; only its address is used.
    /// </summary>
    internal struct CMMNotificationClient
    {
    }
}
