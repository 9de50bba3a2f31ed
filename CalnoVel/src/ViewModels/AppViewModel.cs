/*
 * Drives the sign-in, settings, delegator-choice and meeting-scheduling windows of an Outlook
 * add-in, keeping user name, password, invite text and delegate address on the shared
 * Globals.ThisAddIn object rather than on itself. SaveAll checks typed credentials, stores them,
 * closes any open credential or settings window, then posts a relay session and opens an identity
 * session, announcing the result as a LoginCompletedEvent. ScheduleMeetingFromCalendar requests
 * invite text for the signed-in profile and builds an Outlook meeting from the answer back on the
 * calling thread. The ds and settingsWindow fields must be assigned before the commands that close
 * them run.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Threading;
using CalnoVel.Events;
using CalnoVel.Helpers;
using CalnoVel.Models;
using CalnoVel.Properties;
using CalnoVel.Views;
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;
using RestSharp;
using File = System.IO.File;
using FileAccess = System.IO.FileAccess;
using Settings = CalnoVel.Properties.Settings;

#endregion

namespace CalnoVel.ViewModels
{
    public class AppViewModel : NotificationObject
    {
        /// <summary>
        /// Must be non-null when SelectClickCommand runs, since DelegatorSelected reads its fields
        /// directly.
        /// </summary>
        public Delegator SelectedDelegator { get; set; }

        public List<Delegator> DelList { get; set; }

        public ICommand SelectClickCommand { get; set; }

        public ICommand SaveClickCommand { get; set; }

        public ICommand LogoutClickCommand { get; set; }

        public ICommand CreateAccountCommand { get; set; }

        public ICommand PassAssist { get; set; }

        /// <summary>
        /// Delegator selection window that DelegatorSelected closes once a choice is made.
        /// </summary>
        public DelegatorSelection ds;

        /// <summary>
        /// Logout closes it without a null check, so it must be set before Logout runs; SaveAll
        /// closes and clears it only when present.
        /// </summary>
        public Views.Settings settingsWindow;

        public Credentials credsView;

        public ProxySettings ProxyWindow { get; set; }

        /// <summary>
        /// Both start checked, as the calendar ribbon's check boxes do.
        /// </summary>
        public bool IsProvidedDialinChecked { get; set; } = true;

        public bool ShowVtc { get; set; } = true;

        private string loginError;

        /// <summary>
        /// Reads and writes go straight to Globals.ThisAddIn, so the value is shared with the rest
        /// of the add-in rather than held here; only the setter raises a change notification.
        /// </summary>
        public string UserName
        {
            get
            {
                return Globals.ThisAddIn.Username;
            }

            set
            {
                Globals.ThisAddIn.Username = value;
                RaisePropertyChanged(() => UserName);
            }
        }

        public string Password
        {
            get
            {
                return Globals.ThisAddIn.Password;
            }
            set
            {
                Globals.ThisAddIn.Password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public string LoginError
        {
            get { return loginError; }
            set
            {
                loginError = value;
                RaisePropertyChanged(() => LoginError);
            }
        }

        /// <summary>
        /// Version of the executing assembly as dot-separated parts, for example 1.2.0.0.
        /// </summary>
        public string Version
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        public ImageSource ImgSource
        {
            get
            {
                // CodeBase is a URI, so it goes through LocalPath to get a file system path before
                // the directory is taken; logo.png is expected beside the assembly.
                var exePath = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                var exeDir = System.IO.Path.GetDirectoryName(exePath.LocalPath.ToString());
                return new BitmapImage(new Uri(exeDir + "\\logo.png"));
            }
        }

        public AppViewModel()
        {
            DelList = new List<Delegator>();

            // Each command wraps a parameterless method; the last two open the sign-up and
            // password-reset pages through the shell.
            SelectClickCommand = new DelegateCommand(DelegatorSelected);
            SaveClickCommand = new DelegateCommand(SaveAll);
            LogoutClickCommand = new DelegateCommand(Logout);
            CreateAccountCommand = new DelegateCommand(() => Process.Start("https://evmevo.example/signin"));
            PassAssist = new DelegateCommand(() => Process.Start("http://evmevo.example/signin#password-reset-modal"));
        }

        public void FetchData()
        {


            // A non-null dynamic answer from the relay is formatted into invite text; a null
            // answer clears the shared password instead.
            dynamic resp = RestHelper.GetRelayData(Method.GET, "sessions", "{\"session\":{}}");
                if (resp != null)
                {
                    Globals.ThisAddIn.PinText = GetPINText(resp);
                }
                else
                {
                    Globals.ThisAddIn.Password = string.Empty;
                }


                

            
        }

        private void Logout()
        {
            // Clears the persisted credentials before swapping the settings window for a fresh
            // modal credentials window bound to this same view model.
            Settings.Default.UserName = string.Empty;
            Settings.Default.Password = string.Empty;
            Settings.Default.Save();

            settingsWindow.Close();

            credsView = new Credentials();
            LoginError = string.Empty;
            credsView.DataContext = this;
            credsView.Topmost = true;
            // ShowDialog blocks until the credentials window closes, which SaveAll does after a
            // successful check.
            credsView.ShowDialog();
        }

        /// <summary>
        /// Shows the same modal credentials window as Logout, without touching stored settings.
        /// </summary>
        public void SignIn()
        {
            credsView = new Credentials();
            LoginError = string.Empty;
            credsView.DataContext = this;
            credsView.Topmost = true;
            credsView.ShowDialog();
        }

        public void Signout()
        {
            Settings.Default.UserName = string.Empty;
            Settings.Default.Password = string.Empty;
            Settings.Default.Save();
            // Both callbacks are empty, so the outcome of the server-side logout is not acted on.
            Managers.UserManager.Instance.Logout(() => { }, error => { });
        }

        /// <summary>
        /// Asks the service for the invite text and scheduling addresses, then shows a new meeting
        /// holding them. Without a signed-in profile the user is asked to sign in instead.
        /// </summary>
        public void ScheduleMeetingFromCalendar(System.Action onDone, bool isWebinar = false)
        {
            // A null profile means no user is signed in.
            Profile profile = Managers.UserManager.Instance.GetUser();
            if (profile == null)
            {
                SignIn();
                return;
            }

            // The answer arrives on a worker thread; Outlook and the dialogs are used from this one.
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            // The stored dial-in list is JSON; a null or empty string becomes a null list instead
            // of being parsed.
            string dialIns = Globals.ThisAddIn.DialInInfoJson;
            MeetingPinHelper.GetMeetingInformation(profile.Id, IsProvidedDialinChecked, ShowVtc,
                string.IsNullOrEmpty(dialIns) ? null : JsonConvert.DeserializeObject<List<ConferenceInviteDialin>>(dialIns),
                isWebinar,
                (inviteText, schedulingAddresses) => dispatcher.BeginInvoke(new System.Action(() =>
                {
                    var meeting = (AppointmentItem)Globals.ThisAddIn.Application.CreateItem(OlItemType.olAppointmentItem);
                    meeting.MeetingStatus = OlMeetingStatus.olMeeting;
                    meeting.Body = inviteText;
                    // A null address list adds no recipients; Display(false) shows the meeting
                    // without blocking, after which onDone runs.
                    foreach (string address in schedulingAddresses ?? new List<string>())
                    {
                        meeting.Recipients.Add(address);
                    }
                    meeting.Display(false);
                    onDone();
                })),
                error => dispatcher.BeginInvoke(new System.Action(() => MessageBox.Show(error))),
                null);
        }

        /// <summary>
        /// Accepts any dynamic object with full_name, bridge_passcode, toll_dialin and
        /// bridge_screenshare_url members, so both a relay answer and a Delegator work; lines end
        /// in CRLF for the meeting body.
        /// </summary>
        private string GetPINText(dynamic profile)
        {
            var text = string.Format("---------- Evmevo Meeting Information ----------\r\n\r\nYou have been invited to an online meeting, powered by Evmevo.\r\n\r\nTO JOIN THE MEETING USING THE EVMEVO APP\r\nEvmevo will automatically call you when the meeting begins. You don't need to do anything else.\r\n\r\nFor the best meeting experience, use the free Evmevo app. http://evmevo.example/downloads \r\n\r\nTO JOIN THE MEETING VIA PHONE DIAL-IN INSTEAD\r\nIf you are NOT going to use the Evmevo app, you can dial-in using the information below.\r\n\r\n{0}'s Evmevo Meeting Info\r\nMeeting PIN: {1}\r\nDial-in: {2}\r\nScreen Share: {3}\r\n", profile.full_name, profile.bridge_passcode, profile.toll_dialin, profile.bridge_screenshare_url);
            // The toll-free and international block is added only when toll_free_dialin is
            // non-empty.
            if (!string.IsNullOrEmpty(profile.toll_free_dialin))
                text += string.Format("\r\nToll-free: {0}\r\nInternational: {1}", profile.toll_free_dialin, profile.international_dialin_info_url);
            text += "\r\n\r\n---------- End of Evmevo Meeting Information ---------";

            return text;
        }

        public void DelegatorSelected()
        {
            // Takes invite text and the delegate scheduling address from the chosen delegator,
            // then closes the selection window.
            Globals.ThisAddIn.PinText = GetPINText(SelectedDelegator);
            Globals.ThisAddIn.DelegateEmail = SelectedDelegator.delegate_scheduling_email;
            ds.Close();
        }

        void SaveAll()
        {
            // Only credentials the server accepts are persisted, with the password going to
            // protected storage rather than the plain Settings entry.
            if (RestHelper.AreValidCreds(UserName, Password))
            {
                Settings.Default.UserName = UserName;
                ProtectedStorageHelper.Password = Password;
                Settings.Default.Save();

                // Each window is closed and nulled so a later SaveAll skips it.
                if(settingsWindow != null)
                {
                    settingsWindow.Close();
                    settingsWindow = null;
                }

                if (credsView != null)
                {
                    credsView.Close();
                    credsView = null;
                }

                // The relay's answer carries the sign-in token for the identity session. A failure
                // arrives on a worker thread and is shown to the user from this one.
                Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
                // POST here, unlike FetchData's GET; a null reply passes a null token on to
                // CreateIdentitySession.
                dynamic relay = RestHelper.GetRelayData(Method.POST, "sessions", "{\"session\":{}}");
                Managers.UserManager.Instance.CreateIdentitySession(relay == null ? null : (string)relay.token,
                    session => RenveDex.Managers.EventManager.Instance.Send(new LoginCompletedEvent { IsSuccess = true }),
                    error =>
                    {
                        Managers.LogManager.Instance.LogError("Sign in failed: ", error);
                        dispatcher.BeginInvoke(new System.Action(() => MessageBox.Show(error)));
                        RenveDex.Managers.EventManager.Instance.Send(new LoginCompletedEvent { IsSuccess = false });
                    });

            }else
            {
                // On rejection the message reaches the user through the LoginError binding and the
                // stored credentials are wiped.
                LoginError = "Invalid Username/Password. Please enter valid credentials and try again";
                Settings.Default.UserName = string.Empty;
                Settings.Default.Password = string.Empty;
                Settings.Default.Save();
            }
        }
    }
}
