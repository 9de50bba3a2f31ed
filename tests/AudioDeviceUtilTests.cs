/*
 * Exercises AudioDeviceManager over the MmDeviceApiWrapperPINVOKE layer, whose device set comes
 * from a file named by an environment variable. Tests change devices or the default through that
 * layer's static methods and collect AudioDeviceEvent args. Then they switch off
 * RegisterForNotification before asserting, so later changes reach no manager left from an earlier
 * test. The pairs of tests show what each notification does to PlaybackDevices: an added device
 * replaces the list, while a default change only updates flags in the cached list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AudioDeviceUtil;
using Xunit;

namespace Evmevo.Tests
{
    /// <summary>
    /// The device list, the default device and notifications through AudioDeviceManager over the
    /// MmDeviceApi stand-in. Each test writes its own device file, so the stand-in rereads a fresh
    /// set whatever ran before.
    /// </summary>
    public class AudioDeviceUtilTests
    {
        /// <summary>
        /// This id is absent from the seeded file, so turning it Active counts as an added device.
        /// </summary>
        const string Usb = "{usb}";

        /// <summary>
        /// Each line is id|name|state|default flag. The file is deleted right after construction,
        /// so the set is read while the manager is built. Register decides whether the new manager
        /// subscribes to notifications at once.
        /// </summary>
        static AudioDeviceManager NewManager(bool register = false)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, new[] { "{spk}|Speakers|Active|true", "{hp}|Headphones|Active|false", "{hdmi}|HDMI|Unplugged|false" });
            Environment.SetEnvironmentVariable(MmDeviceApiWrapperPINVOKE.DevicesVariable, path);
            var manager = new AudioDeviceManager(register);
            File.Delete(path);
            return manager;
        }

        /// <summary>
        /// The handler is attached before any change is made, so the list catches every forwarded
        /// event in order.
        /// </summary>
        static List<AudioDeviceNotificationEventArgs> Record(AudioDeviceManager manager)
        {
            var events = new List<AudioDeviceNotificationEventArgs>();
            manager.AudioDeviceEvent += (s, e) => events.Add(e);
            return events;
        }

        [Fact]
        public void ListsPlaybackDevicesWithDefaultFlag()
        {
            var manager = NewManager();
            // The order follows the file, and Speakers is the only device flagged default.
            Assert.Equal(new[] { "Speakers", "Headphones", "HDMI" }, manager.UpdatePlaybackDeviceList().Select(d => d.FriendlyName));
            Assert.Equal(new[] { true, false, false }, manager.PlaybackDevices.Select(d => d.IsDefaultDevice));
        }

        [Fact]
        public void SetsDefaultByName_UnknownNameChangesNothing()
        {
            var manager = NewManager();
            Assert.Equal("Speakers", manager.DefaultPlaybackDeviceName);
            manager.DefaultPlaybackDeviceName = "Headphones";
            Assert.Equal("Headphones", manager.DefaultPlaybackDeviceName);
            // An unknown name returns false and leaves the default as it was.
            Assert.False(manager.SetDefaultPlaybackDeviceByName("Nope"));
            Assert.Equal("Headphones", manager.DefaultPlaybackDeviceName);
        }

        [Fact]
        public void AddedDeviceRereadsListBeforeForwarding()
        {
            var manager = NewManager(register: true);
            var before = manager.PlaybackDevices;
            int countSeen = 0;
            // This handler is attached before Record and reads the count when the event fires.
            // Seeing 4 (three seeded plus USB) shows the list was reread before forwarding.
            manager.AudioDeviceEvent += (s, e) => countSeen = manager.PlaybackDevices.Count;
            var events = Record(manager);
            MmDeviceApiWrapperPINVOKE.ChangeDevice(Usb, "USB", AudioDeviceStateType.Active);
            manager.RegisterForNotification = false;
            Assert.Equal(AudioDeviceNotificationEventType.DeviceAdded, events.Single().Reason);
            Assert.Equal(Usb, events[0].DeviceId);
            Assert.Equal(4, countSeen);
            // Rereading builds a new list object rather than adding to the old one.
            Assert.NotSame(before, manager.PlaybackDevices);
        }

        [Fact]
        public void DefaultChangedUpdatesOnlyFlagsOfCachedList()
        {
            var manager = NewManager(register: true);
            var cached = manager.PlaybackDevices;
            var events = Record(manager);
            MmDeviceApiWrapperPINVOKE.SetDefaultPlaybackDevice("{hp}");
            manager.RegisterForNotification = false;
            Assert.Equal(AudioDeviceNotificationEventType.DefaultDeviceChanged, events.Single().Reason);
            // A default change keeps the same list object and rewrites the flags: with {hp} as
            // default they become false, true, false.
            Assert.Same(cached, manager.PlaybackDevices);
            Assert.Equal(new[] { false, true, false }, cached.Select(d => d.IsDefaultDevice));
        }

        [Fact]
        public void UnregisterStopsForwarding()
        {
            var manager = NewManager(register: true);
            var events = Record(manager);
            manager.RegisterForNotification = false;
            // After unregistering, HDMI turning Active raises no event and the cached state stays
            // Unplugged.
            MmDeviceApiWrapperPINVOKE.ChangeDevice("{hdmi}", "HDMI", AudioDeviceStateType.Active);
            Assert.False(manager.RegisterForNotification);
            Assert.Empty(events);
            Assert.Equal(AudioDeviceStateType.Unplugged, manager.PlaybackDevices[2].DeviceState);
        }

        [Fact]
        public void SecondManagerKeepsTheRegistration_DisposeEndsIt()
        {
            var first = NewManager(register: true);
            var events = Record(first);
            // A second manager built without registering leaves the first one's subscription in
            // place, so the USB addition still reaches the first.
            NewManager();
            Assert.True(first.RegisterForNotification);
            MmDeviceApiWrapperPINVOKE.ChangeDevice(Usb, "USB", AudioDeviceStateType.Active);
            Assert.Single(events);

            // Dispose ends the registration, so a further change records nothing.
            first.Dispose();
            Assert.False(first.RegisterForNotification);
            MmDeviceApiWrapperPINVOKE.ChangeDevice(Usb, null, AudioDeviceStateType.Active);
            Assert.Single(events);
        }

        [Fact]
        public void ToStringMarksDefault()
        {
            var devices = NewManager().PlaybackDevices;
            // A default device is marked with a leading "*", then the state in brackets and the
            // friendly name.
            Assert.Equal("*[Active] Speakers", devices[0].ToString());
            Assert.Equal("[Unplugged] HDMI", devices[2].ToString());
        }
    }
}
