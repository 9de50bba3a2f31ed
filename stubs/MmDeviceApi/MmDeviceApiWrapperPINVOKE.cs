// Stand-in for the native MmDeviceApiWrapper library and the Windows audio endpoints behind it,
// which cannot be had here: only what AudioDeviceUtil calls.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace AudioDeviceUtil
{
    /// <summary>
    /// Keeps a set of playback devices read from the file named by AUDIODEVICEUTIL_DEVICES (one
    /// device a line: id|name|state|default, '#' starts a comment; empty set when unset), reread
    /// when the variable names another file, and notifies the registered clients of every change.
    /// </summary>
    internal static unsafe class MmDeviceApiWrapperPINVOKE
    {
        public const string DevicesVariable = "AUDIODEVICEUTIL_DEVICES";

        static string loadedPath = string.Empty;
        static List<AudioDevice> devices = new List<AudioDevice>();
        static readonly Dictionary<IntPtr, AudioDeviceNotification> callbacks = new Dictionary<IntPtr, AudioDeviceNotification>();
        static readonly HashSet<IntPtr> registered = new HashSet<IntPtr>();

        static List<AudioDevice> Devices
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(DevicesVariable) ?? string.Empty;
                if (path != loadedPath)
                {
                    loadedPath = path;
                    devices = new List<AudioDevice>();
                    foreach (string line in path.Length == 0 ? new string[0] : File.ReadAllLines(path))
                    {
                        if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
                        string[] f = line.Split('|');
                        devices.Add(new AudioDevice(f[0], f[1], (AudioDeviceStateType)Enum.Parse(typeof(AudioDeviceStateType), f[2]), bool.Parse(f[3])));
                    }
                }
                return devices;
            }
        }

        public static CMMNotificationClient* SWIGStaticCMMNotificationClientAllocator(int size)
        {
            return (CMMNotificationClient*)Marshal.AllocHGlobal(size);
        }

        public static void SWIGStaticCMMNotificationClientDeallocator(CMMNotificationClient* client)
        {
            Marshal.FreeHGlobal((IntPtr)client);
        }

        public static CMMNotificationClient* SWIGStaticRegisterNotificationCallback(CMMNotificationClient* client, AudioDeviceNotification callback)
        {
            callbacks[(IntPtr)client] = callback;
            return client;
        }

        public static void SWIGStaticUnregisterNotificationCallback(CMMNotificationClient* client)
        {
            callbacks.Remove((IntPtr)client);
        }

        public static bool RegisterEndpointNotificationCallback(CMMNotificationClient* client)
        {
            return registered.Add((IntPtr)client);
        }

        public static bool UnregisterEndpointNotificationCallback(CMMNotificationClient* client)
        {
            return registered.Remove((IntPtr)client);
        }

        /// <summary>
        /// Copies of the devices whose state is in stateMask; IsDefaultDevice is left false.
        /// </summary>
        public static List<AudioDevice> EnumPlaybackDevices(AudioDeviceStateType stateMask)
        {
            return Devices.Where(d => (d.DeviceState & stateMask) != 0).Select(d => new AudioDevice(d.DeviceID, d.FriendlyName, d.DeviceState, false)).ToList();
        }

        public static string GetDefaultPlaybackDeviceId()
        {
            return Devices.Where(d => d.IsDefaultDevice).Select(d => d.DeviceID).FirstOrDefault();
        }

        public static bool SetDefaultPlaybackDevice(string id)
        {
            if (Find(id) == null) return false;
            Devices.ForEach(d => d.IsDefaultDevice = (d.DeviceID == id));
            Notify(AudioDeviceNotificationEventType.DefaultDeviceChanged, id);
            return true;
        }

        /// <summary>
        /// Changes the set as a plugged, unplugged or switched device would: adds the device when
        /// the ID is new, removes it when name is null, otherwise sets its state.
        /// </summary>
        public static void ChangeDevice(string id, string name, AudioDeviceStateType state)
        {
            AudioDevice device = Find(id);
            if (device == null)
            {
                Devices.Add(new AudioDevice(id, name, state, false));
                Notify(AudioDeviceNotificationEventType.DeviceAdded, id);
            }
            else if (name == null)
            {
                Devices.Remove(device);
                Notify(AudioDeviceNotificationEventType.DeviceRemoved, id);
            }
            else
            {
                device.DeviceState = state;
                Notify(AudioDeviceNotificationEventType.DeviceStateChanged, id);
            }
        }

        static AudioDevice Find(string id)
        {
            return Devices.FirstOrDefault(d => d.DeviceID == id);
        }

        static void Notify(AudioDeviceNotificationEventType type, string id)
        {
            foreach (IntPtr client in registered.ToList())
            {
                AudioDeviceNotification callback;
                if (callbacks.TryGetValue(client, out callback))
                {
                    callback.ManagedNotification(new AudioDeviceNotificationEventArgs(type, id));
                }
            }
        }
    }
}
