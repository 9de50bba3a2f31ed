/*
 * Drives the add-in through the ribbons returned by LoadRibbons, raising Load and clicks on its
 * behalf, then checks the buttons, the appointment and the session. Every test shares the one
 * add-in built by Evmevo's static constructor and the process-wide managers. Each test therefore
 * sets the state it relies on first, such as signing in or clearing the session, instead of
 * assuming a fresh start.
 */
using System.Linq;
using CalnoVel;
using CalnoVel.Events;
using CalnoVel.Helpers;
using CalnoVel.Managers;
using CalnoVel.Properties;
using Microsoft.Office.Tools.Ribbon;
using RenveDex.Events;
using RenveDex.Managers;
using Xunit;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Evmevo.Tests
{
    /// <summary>
    /// What the add-in does without WPF, through its ribbons as the host loads them.
    /// </summary>
    public class AddInTests
    {
        /// <summary>
        /// The add-in here is the same instance every other test class uses, so ribbon handlers and
        /// sessions left by earlier tests stay visible.
        /// </summary>
        static readonly ThisAddIn AddIn = Evmevo.AddIn;

        /// <summary>
        /// Single throws unless exactly one EvmevoRibbonMain comes back. Raising Load before
        /// returning lets the ribbon set its button visibility from the current session, which the
        /// asserts then read.
        /// </summary>
        static EvmevoRibbonMain LoadCalendarRibbon()
        {
            var ribbon = AddIn.LoadRibbons().OfType<EvmevoRibbonMain>().Single();
            ribbon.PerformLoad();
            return ribbon;
        }

        [Fact]
        public void CalendarRibbonShowsSignedInStateFromSessionAndLoginCompleted()
        {
            // Clearing the session first makes the ribbon load signed out, whatever an earlier
            // test left behind.
            UserManager.Instance.IdentitySession = null;
            var ribbon = LoadCalendarRibbon();
            Assert.True(ribbon.btnSignIn.Visible);
            Assert.False(ribbon.btnSignOut.Visible || ribbon.btnSettings.Visible || ribbon.proxySettings.Visible);

            Evmevo.SignIn(Evmevo.Alice, Evmevo.AlicePassword);
            // The ribbon already loaded changes state on this event, not on SignIn. The settings
            // button then carries the profile's display name, "Alice".
            EventManager.Instance.Send(new LoginCompletedEvent { IsSuccess = true });
            Assert.False(ribbon.btnSignIn.Visible);
            Assert.True(ribbon.btnSignOut.Visible && ribbon.btnInternational.Visible);
            Assert.Equal("Alice", ribbon.btnSettings.Label);
            // A ribbon loaded after sign-in reads the stored session during Load, so it starts
            // with Sign Out shown.
            Assert.True(LoadCalendarRibbon().btnSignOut.Visible);
        }

        [Fact]
        public void RemoveMeetingInfoDropsAddressesAndTextBlock()
        {
            var appointment = (Outlook.AppointmentItem)AddIn.Application.CreateItem(Outlook.OlItemType.olAppointmentItem);
            // Of the four recipients below, the uppercase meeting address and the delegate address
            // with a trailing semicolon are expected to go. The outside address and the lowercase
            // meeting address stay.
            AddIn.DelegateEmail = "meet+carol@evmevo.example";
            foreach (string address in new[] { "MEET@evmevo.example", "dana@corp.example", "meet+carol@evmevo.example;", "meet@evmevo.example" })
            {
                appointment.Recipients.Add(address);
            }
            // The block from the start marker line to the end marker line is removed, leaving the
            // lines around it: "Agenda\r\n\r\nNotes".
            appointment.Body = "Agenda\r\n---------- Evmevo Meeting Information ----------\r\nPIN\r\n---------- End of Evmevo Meeting Information ---------\r\nNotes";
            var ribbon = AddIn.LoadRibbons().OfType<EvmevoRibbon>().Single();

            // The inspector from Application.Open becomes the click's Context, which is how the
            // handler finds the appointment. Afterwards button1 is shown and button2 hidden.
            ribbon.button2.PerformClick(AddIn.Application.Open(appointment));

            Assert.Equal(new[] { "dana@corp.example", "meet@evmevo.example" }, appointment.Recipients.Cast<Outlook.Recipient>().Select(r => r.Address));
            Assert.Equal("Agenda\r\n\r\nNotes", appointment.Body);
            Assert.True(ribbon.button1.Visible);
            Assert.False(ribbon.button2.Visible);
        }

        [Fact]
        public void ForcedLogoutEndsSessionAndShowsSignIn()
        {
            Evmevo.SignIn(Evmevo.Alice, Evmevo.AlicePassword);
            var ribbon = LoadCalendarRibbon();

            // The ribbon flips to signed out as soon as the event is handled. The session is
            // cleared later, so WaitFor polls up to 300 times, 100 ms apart.
            EventManager.Instance.Send(new LogoutAppEvent());

            Assert.True(ribbon.btnSignIn.Visible);
            Assert.False(ribbon.btnSignOut.Visible);
            Assert.True(Evmevo.WaitFor(() => UserManager.Instance.IdentitySession == null));
        }

        [Fact]
        public void CalendarLoadReturnsTheNextSevenDays()
        {
            // A new store holds one appointment a day ahead and one eight days ahead. Only the
            // first lies inside seven days, so Load must return just that item, in collection
            // order.
            var store = new Outlook.Store();
            var items = ((Outlook.Folder)store.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar)).Items;
            foreach (int days in new[] { 1, 8 })
            {
                var appointment = (Outlook.AppointmentItem)AddIn.Application.CreateItem(Outlook.OlItemType.olAppointmentItem);
                appointment.Start = System.DateTime.Now.AddDays(days);
                appointment.End = appointment.Start.AddHours(1);
                items.Add(appointment);
            }
            AddIn.Application.Session.Stores.Add(store);

            Assert.Equal(items.Cast<Outlook.AppointmentItem>().Take(1), OutlookAddIn4.Models.Calendar.Load());
        }

        [Fact]
        public void RestHelperChecksCredentialsAgainstTheRelay()
        {
            // The relay on the test server accepts only Alice's real password.
            Assert.True(RestHelper.AreValidCreds(Evmevo.Alice, Evmevo.AlicePassword));
            Assert.False(RestHelper.AreValidCreds(Evmevo.Alice, "wrong"));

            // GetRelayData reads the user name from Settings and the password from the add-in, so
            // both are set before the calls.
            Settings.Default.UserName = Evmevo.Alice;
            AddIn.Password = Evmevo.AlicePassword;
            dynamic delegators = RestHelper.GetRelayData(RestSharp.Method.GET, "delegators", string.Empty);
            Assert.Equal("meet+carol@evmevo.example", (string)delegators[0].delegate_scheduling_email);
            dynamic own = RestHelper.GetRelayData(RestSharp.Method.GET, "sessions", "{\"session\":{}}");
            Assert.Equal("1234567890", (string)own.bridge_passcode);
        }
    }
}
