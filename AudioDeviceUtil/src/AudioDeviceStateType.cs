using System;

namespace AudioDeviceUtil
{
    /// <summary>
    /// Device states as flags, with the Windows endpoint values; StateMaskAll selects every state.
    /// </summary>
    [Flags]
    public enum AudioDeviceStateType
    {
        Active = 1,
        Disabled = 2,
        NotPresent = 4,
        Unplugged = 8,
        StateMaskAll = 15
    }
}
