using System;
using System.Runtime.InteropServices.ComTypes;
using AudioDeviceNotificationHelper = AudioDeviceUtil.AudioDeviceNotification;

namespace AudioDeviceUtil
{
    internal unsafe partial class MmDeviceApiWrapper : IDisposable
    {
        /// <summary>
        /// Statics shared by every instance; each constructor resets them, replacing the helper and
        /// clearing the flag and client pointer.
        /// </summary>
        private static AudioDeviceNotificationHelper audioDeviceNotificationHelper;
        private static bool notificationRegistered;
        private static CMMNotificationClient* pNotifyClient;

        public MmDeviceApiWrapper()
        {
            notificationRegistered = false;
            audioDeviceNotificationHelper = new AudioDeviceNotificationHelper();
            pNotifyClient = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (notificationRegistered)
                {
                    RegisterForNotification(false);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public static AudioDeviceNotificationHelper AudioDeviceNotification
        {
            get
            {
                return audioDeviceNotificationHelper;
            }
        }

        public static bool IsRegisteredForNotification
        {
            get
            {
                return notificationRegistered;
            }
        }

        public static bool RegisterForNotification()
        {
            if (!notificationRegistered)
            {
                // If allocation returns null, pNotifyClient stays null and no callback is
                // attached.
                CMMNotificationClient* ptr = (CMMNotificationClient*)AudioDeviceUtil.MmDeviceApiWrapperPINVOKE.SWIGStaticCMMNotificationClientAllocator(20);
                try
                {
                    pNotifyClient = ptr != null ? AudioDeviceUtil.MmDeviceApiWrapperPINVOKE.SWIGStaticRegisterNotificationCallback(ptr, audioDeviceNotificationHelper) : null;
                }
                catch
                {
                    // Free the allocation before rethrowing so a failed callback registration does
                    // not leak it.
                    AudioDeviceUtil.MmDeviceApiWrapperPINVOKE.SWIGStaticCMMNotificationClientDeallocator(ptr);
                    throw;
                }

                // While already registered the call does nothing and returns true.
                notificationRegistered = RegisterForNotification(true);
            }
            return notificationRegistered;
        }

        public static bool UnRegisterForNotification()
        {
            bool ret = false;
            if (notificationRegistered && pNotifyClient != null)
            {
                notificationRegistered = !RegisterForNotification(false);

                if (pNotifyClient != null)
                {
                    CMMNotificationClient* pAudioDeviceNotification = pNotifyClient;
                    if (pAudioDeviceNotification != null)
                    {
                        // Detach the callback before freeing the client so it is not called after
                        // release.
                        AudioDeviceUtil.MmDeviceApiWrapperPINVOKE.SWIGStaticUnregisterNotificationCallback(pAudioDeviceNotification);
                        AudioDeviceUtil.MmDeviceApiWrapperPINVOKE.SWIGStaticCMMNotificationClientDeallocator(pAudioDeviceNotification);
                    }
                    pNotifyClient = null;
                }
                // False both on success and when nothing was registered; true only if
                // deregistration failed.
                ret = notificationRegistered;
            }
            return ret;
        }
    }
}
