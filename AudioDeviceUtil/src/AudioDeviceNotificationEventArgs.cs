/*
 * Carries a device notification's reason, device ID and device state as settable properties.
 * Dispose releases nothing.
 */
using System;

namespace AudioDeviceUtil
{
    public class AudioDeviceNotificationEventArgs : EventArgs, IDisposable
    {
        string _deviceId;

        public string DeviceId 
        { 
            get { return _deviceId; }
            set { _deviceId = value; }
        }

        AudioDeviceNotificationEventType _reason;

        public AudioDeviceNotificationEventType Reason
        {
            get { return _reason; } 
            set { _reason = value; }
        }

        AudioDeviceStateType _state;

        public AudioDeviceStateType State
        {
            get { return _state; }
            set { _state = value; }
        }

        public AudioDeviceNotificationEventArgs(AudioDeviceNotificationEventType type, string devId)
            : this()
        {
            Reason = type;
            DeviceId = devId;
        }

        public AudioDeviceNotificationEventArgs()
        {
            State = AudioDeviceStateType.StateMaskAll;
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
