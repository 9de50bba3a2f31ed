/*
 * Passes notifications from one class-wide static event on to a per-instance EventHandler event,
 * with the instance as sender. Each instance subscribes to the static event when constructed and
 * unsubscribes in Dispose, so the static event keeps an instance alive until it is disposed.
 */
using System;

namespace AudioDeviceUtil
{
    public class AudioDeviceNotification : IDisposable
    {
        public delegate void NotifyDelegate(AudioDeviceNotificationEventArgs e);

        public static event NotifyDelegate NotifyEvent;

        public event EventHandler<AudioDeviceNotificationEventArgs> AudioDeviceEvent;

        public AudioDeviceNotification()
        {
            NotifyEvent += new NotifyDelegate(ManagedNotification);
        }

        public void ManagedNotification(AudioDeviceNotificationEventArgs e)
        {
            if (AudioDeviceEvent != null)
            {
                AudioDeviceEvent(this, e);
            }
        }  

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                NotifyEvent -= new NotifyDelegate(ManagedNotification);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
