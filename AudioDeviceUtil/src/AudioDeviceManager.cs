/*
 * Keeps a cached list of playback devices and updates it when device notifications arrive, then
 * passes each notification on to its own subscribers. Notifications come through the wrapper's
 * shared static helper, so registering with the device layer is process-wide and separate from
 * construction. Registration happens through the bool constructor or the RegisterForNotification
 * property. Looking a device up by name or by default flag refetches the list and replaces the
 * cache on every call. Dispose unsubscribes from the helper and disposes the wrapper, which
 * unregisters from the device layer if registration is active.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace AudioDeviceUtil
{
    public partial class AudioDeviceManager : IDisposable
    {   
        MmDeviceApiWrapper apiWrapper;

        public event EventHandler<AudioDeviceNotificationEventArgs> AudioDeviceEvent;
        
        public AudioDeviceManager()
        {
            apiWrapper = new MmDeviceApiWrapper();
            MmDeviceApiWrapper.AudioDeviceNotification.AudioDeviceEvent += new EventHandler<AudioDeviceNotificationEventArgs>(OnAudioDeviceEvent);
            playbackDevices = MmDeviceApiWrapper.GetPlaybackDeviceList();
        }

        public AudioDeviceManager(bool registerForNotification)
            : this()
        {
            if (registerForNotification)
            {
                MmDeviceApiWrapper.RegisterForNotification();
            }
        }

        /// <summary>
        /// Both directions act on static wrapper state, so the value seen here is shared by every
        /// manager in the process.
        /// </summary>
        public bool RegisterForNotification
        {
            set 
            {
                if(value)
                {
                    MmDeviceApiWrapper.RegisterForNotification();
                }
                else
                {
                    MmDeviceApiWrapper.UnRegisterForNotification();
                }
            }
            
            get { return MmDeviceApiWrapper.IsRegisteredForNotification; }
        }

        // Device List

        List<AudioDevice> playbackDevices;

        public List<AudioDevice> PlaybackDevices
        {
            get { return playbackDevices; }
        }

        public string DefaultPlaybackDeviceName 
        { 
            get 
            {
                var defaultDevice = GetDefaultPlaybackDevice();
                // An empty string, not null, is returned when no device has the default flag.
                return (defaultDevice != null) ? defaultDevice.FriendlyName : string.Empty;
            }
            set 
            { 
                SetDefaultPlaybackDeviceByName(value); 
            }
        }

        /// <summary>
        /// Replaces the cached list on each call; lists already handed out stay unchanged. An empty
        /// result is traced as an error but still stored and returned.
        /// </summary>
        public List<AudioDevice> UpdatePlaybackDeviceList()
        {
            playbackDevices = MmDeviceApiWrapper.GetPlaybackDeviceList();
            Trace.WriteLineIf(playbackDevices.Count == 0, string.Format("[AudioDeviceManager] UpdatePlaybackDeviceList no device found."),"Error");
            return playbackDevices;
        }

        AudioDevice GetDeviceByName(string deviceName)
        {
            foreach (AudioDevice ad in UpdatePlaybackDeviceList())
            {
                // The comparison is exact and case-sensitive, and the first match wins when two
                // devices share a name; null comes back when none match.
                if (ad.FriendlyName == deviceName) return ad;
            }
            Trace.TraceError("[AudioDeviceManager] Error: GetDeviceByName: \"" + deviceName + "\" not found!");
            return null;
        }

        AudioDevice GetDefaultPlaybackDevice()
        {
            foreach (AudioDevice ad in UpdatePlaybackDeviceList())
            {
                if (ad.IsDefaultDevice) return ad;
            }
            Trace.TraceError("[AudioDeviceManager] Error: GetDefaultPlaybackDeviceName not succeeded!");
            return null;
        }

        private void OnAudioDeviceEvent(object sender, AudioDeviceNotificationEventArgs e)
        {
            switch (e.Reason)
            {
                case AudioDeviceNotificationEventType.DefaultDeviceChanged:
                    // The flags are updated in place without a refetch: only the device whose ID
                    // matches becomes default. If the ID is not in the cache, every flag ends up
                    // false.
                    foreach (AudioDevice ad in playbackDevices)
                    {
                        ad.IsDefaultDevice = (e.DeviceId == ad.DeviceID);
                    }
                    break;

                case AudioDeviceNotificationEventType.DeviceStateChanged:
                case AudioDeviceNotificationEventType.DeviceAdded:
                case AudioDeviceNotificationEventType.DeviceRemoved:
                    // Other device changes refetch the whole list, so references held by callers
                    // to the old list and its devices no longer change.
                    playbackDevices = MmDeviceApiWrapper.GetPlaybackDeviceList();
                    break;
                default:
                    break;
            }

            Trace.TraceInformation("[AudioDeviceManager] {0} event received for {1}", e.Reason, e.DeviceId);
            // Subscribers are called after the cache update, so they see the new list and flags.
            if (AudioDeviceEvent != null)
            {
                AudioDeviceEvent(this, e);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A new delegate with the same target and method is equal to the one added, so
                // this removes the earlier subscription.
                MmDeviceApiWrapper.AudioDeviceNotification.AudioDeviceEvent -= new EventHandler<AudioDeviceNotificationEventArgs>(OnAudioDeviceEvent);
                apiWrapper.Dispose();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
