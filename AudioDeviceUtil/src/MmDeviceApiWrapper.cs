/*
 * Manages one native notification client and the managed helper that receives its callbacks, both
 * held in process-wide statics. The first instance creates the helper, and later instances reuse
 * it, so all managers share it. Registration allocates a native client, attaches the helper to it,
 * and registers through the bool overload of RegisterForNotification. Unregistration reverses
 * those steps and frees the client. Disposing any instance unregisters while the shared flag is
 * set, even if other instances are still in use.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using AudioDeviceNotificationHelper = AudioDeviceUtil.AudioDeviceNotification;

namespace AudioDeviceUtil
{
    internal unsafe partial class MmDeviceApiWrapper : IDisposable
    {
        /// <summary>
        /// Statics shared by every instance; the first constructor sets them up, and later ones keep
        /// the helper, the flag and the client pointer as they are.
        /// </summary>
        private static AudioDeviceNotificationHelper audioDeviceNotificationHelper;
        /// <summary>
        /// Set to true only when the bool overload reports success.
        /// </summary>
        private static bool notificationRegistered;
        /// <summary>
        /// The native client, or null when none is allocated or it has been freed.
        /// </summary>
        private static CMMNotificationClient* pNotifyClient;

        public MmDeviceApiWrapper()
        {
            // The null check makes this setup run only once; later constructors leave the flag and
            // pointer untouched even if they are currently registered.
            if (audioDeviceNotificationHelper == null)
            {
                notificationRegistered = false;
                audioDeviceNotificationHelper = new AudioDeviceNotificationHelper();
                pNotifyClient = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (notificationRegistered)
                {
                    UnRegisterForNotification();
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
            // A repeat call while registered does nothing and returns true.
            if (!notificationRegistered)
            {
                CMMNotificationClient* ptr = AudioDeviceUtil.MmDeviceApiWrapperPINVOKE.SWIGStaticCMMNotificationClientAllocator(20);
                try
                {
                    // If allocation returned null, the pointer stays null and the device-layer
                    // registration below is still attempted.
                    pNotifyClient = ptr != null ? AudioDeviceUtil.MmDeviceApiWrapperPINVOKE.SWIGStaticRegisterNotificationCallback(ptr, audioDeviceNotificationHelper) : null;
                }
                catch
                {
                    // The freshly allocated client is freed before the exception propagates, and
                    // the flag stays false.
                    AudioDeviceUtil.MmDeviceApiWrapperPINVOKE.SWIGStaticCMMNotificationClientDeallocator(ptr);
                    throw;
                }

                notificationRegistered = RegisterForNotification(true);
                if (!notificationRegistered && pNotifyClient != null)
                {
                    // A client the device layer refused is freed, so a later attempt does not leak
                    // it.
                    AudioDeviceUtil.MmDeviceApiWrapperPINVOKE.SWIGStaticUnregisterNotificationCallback(pNotifyClient);
                    AudioDeviceUtil.MmDeviceApiWrapperPINVOKE.SWIGStaticCMMNotificationClientDeallocator(pNotifyClient);
                    pNotifyClient = null;
                }
            }
            return notificationRegistered;
        }

        public static bool UnRegisterForNotification()
        {
            bool ret = false;
            // Nothing happens when the flag is set but no client pointer exists; the method then
            // returns false and leaves the flag true.
            if (notificationRegistered && pNotifyClient != null)
            {
                // The flag becomes false when the bool overload reports success and stays true
                // otherwise.
                notificationRegistered = !RegisterForNotification(false);

                if (pNotifyClient != null)
                {
                    AudioDeviceUtil.MmDeviceApiWrapperPINVOKE.SWIGStaticUnregisterNotificationCallback(pNotifyClient);
                    AudioDeviceUtil.MmDeviceApiWrapperPINVOKE.SWIGStaticCMMNotificationClientDeallocator(pNotifyClient);
                    pNotifyClient = null;
                }
                // The method therefore returns false when unregistration succeeded and true only
                // when the device layer refused, while the client is freed in both cases.
                ret = notificationRegistered;
            }
            return ret;
        }
    }
}
