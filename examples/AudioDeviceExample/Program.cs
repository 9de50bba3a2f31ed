using System;
using System.IO;
using AudioDeviceUtil;

namespace AudioDeviceExample
{
    /// <summary>
    /// Lists the playback devices, switches the default by name and prints the notifications one
    /// device change causes. Uses devices.txt next to the exe unless AUDIODEVICEUTIL_DEVICES is set.
    /// </summary>
    internal static class Program
    {
        static void Main()
        {
            if (Environment.GetEnvironmentVariable(MmDeviceApiWrapperPINVOKE.DevicesVariable) == null)
            {
                Environment.SetEnvironmentVariable(MmDeviceApiWrapperPINVOKE.DevicesVariable,
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices.txt"));
            }

            var manager = new AudioDeviceManager();
            Console.WriteLine("Playback devices:");
            manager.PlaybackDevices.ForEach(d => Console.WriteLine("  " + d));
            Console.WriteLine("Default: " + manager.DefaultPlaybackDeviceName);

            manager.DefaultPlaybackDeviceName = "Headphones";
            Console.WriteLine("Default after setting \"Headphones\": " + manager.DefaultPlaybackDeviceName);
            manager.DefaultPlaybackDeviceName = "No Such Device";
            Console.WriteLine("Default after setting \"No Such Device\": " + manager.DefaultPlaybackDeviceName);

            manager.AudioDeviceEvent += (s, e) => Console.WriteLine("Event: {0} {1}", e.Reason, e.DeviceId);
            manager.RegisterForNotification = true;
            Console.WriteLine("Plugging in \"USB Headset\"...");
            MmDeviceApiWrapperPINVOKE.ChangeDevice("{0.0.0.00000000}.{usb}", "USB Headset", AudioDeviceStateType.Active);
            manager.PlaybackDevices.ForEach(d => Console.WriteLine("  " + d));
            manager.RegisterForNotification = false;
            Console.WriteLine("Registered for notifications: " + manager.RegisterForNotification);
        }
    }
}
