/*
 * Signs in to the test server through the add-in's managers and checks what they produce: the
 * session and its profile, restoring and ending it, token refresh, forced logout, feature flags,
 * meeting text and invite requests. It also covers error classification, protected storage, logs,
 * metrics and the JSON wire format. Callback-style calls are turned into return values or thrown
 * messages by Evmevo.Await. Tests that swap a repository use SetMock with ResetMock in finally,
 * because the swap holds for every later test in the run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using CalnoVel;
using CalnoVel.Events;
using CalnoVel.Helpers;
using CalnoVel.Managers;
using CalnoVel.Models;
using CalnoVel.Models.Repositories;
using CalnoVel.Models.Serialization;
using CalnoVel.Properties;
using RenveDex.Events;
using RenveDex.Managers;
using Xunit;

namespace Evmevo.Tests
{
    /// <summary>
    /// The service layer through the add-in's managers against the Evmevo service stand-in.
    /// </summary>
    public class ServiceLayerTests
    {
        static readonly ThisAddIn AddIn = Evmevo.AddIn;

        [Fact]
        public void SignInCreatesSessionAndLoadsProfileVanityAndPin()
        {
            // SignIn takes a token from the relay, then builds the identity session; that object
            // becomes the UserManager's current session.
            IdentitySession session = Evmevo.SignIn(Evmevo.Alice, Evmevo.AlicePassword);

            Assert.Same(session, UserManager.Instance.IdentitySession);
            Assert.Equal("Alice", session.Profile.DisplayName);
            Assert.Equal("alice", session.Profile.VanityName.Name);
            Assert.Equal("1234567890", session.Profile.ScheduleMeetingInfo.BridgePasscode);
            Assert.Equal(3, session.Profile.ScheduleMeetingInfo.DialIns.Count);
            // The CCP endpoint comes from the session's service configuration and points back at
            // the test server; TrimEnd ignores a trailing slash.
            Assert.Equal(Evmevo.Server.BaseUrl + "/ccp", EndpointManager.Instance.GetUri(Endpoint.CCP).ToString().TrimEnd('/'));
            Assert.True(CredentialsManager.Instance.GetCredentials().AreValid);
            // The credentials are valid while the session's own token is empty, so requests get
            // their token from CredentialsManager.
            Assert.Equal(string.Empty, session.SessionToken);
        }

        [Fact]
        public void RestoresSavedSession_FailsCleanlyWithoutCredentials()
        {
            Evmevo.SignIn(Evmevo.Alice, Evmevo.AlicePassword);
            // Resetting both managers drops what they hold in memory, so the restore below can
            // only use what sign-in saved to settings.
            UserManager.ResetMock();
            CredentialsManager.ResetMock();

            IdentitySession restored = Evmevo.Await<IdentitySession>((ok, error) => UserManager.Instance.CreateIdentitySessionFromConfig(ok, error));
            Assert.Equal("prof-alice-0001", restored.Profile.Id);
            Assert.NotNull(restored.Profile.ScheduleMeetingInfo);
            // Saving a session without a device still restores to the same profile.
            restored.Device = null;
            CredentialsManager.Instance.SaveSession(restored);
            Assert.Equal("prof-alice-0001", Evmevo.Await<IdentitySession>((ok, error) => UserManager.Instance.CreateIdentitySessionFromConfig(ok, error)).Profile.Id);

            // With credentials reset the restore fails. Task.Wait inside Await wraps the error
            // text in an AggregateException whose inner message is that text.
            CredentialsManager.Instance.ResetCredentials();
            var failure = Assert.Throws<AggregateException>(() => Evmevo.Await<IdentitySession>((ok, error) => UserManager.Instance.CreateIdentitySessionFromConfig(ok, error)));
            Assert.Equal("Credential is invalid", failure.InnerException.Message);
        }

        [Fact]
        public void LogoutDeletesServerSessionAndClearsStorage()
        {
            Evmevo.SignIn(Evmevo.Alice, Evmevo.AlicePassword);

            // Logout's success callback takes no argument, so it is adapted to ok(true) for Await.
            Evmevo.Await<bool>((ok, error) => UserManager.Instance.Logout(() => ok(true), error));

            Assert.Null(UserManager.Instance.IdentitySession);
            Assert.Equal(string.Empty, Settings.Default.Session);
            Assert.False(CredentialsManager.Instance.GetCredentials().AreValid);
        }

        [Fact]
        public void ExpiredTokenIsRefreshedAndRequestRetried()
        {
            Evmevo.SignIn(Evmevo.Alice, Evmevo.AlicePassword);
            string before = CredentialsManager.Instance.GetCredentials().Token;
            // Sleeping two lifetimes, 2 s against 1 s tokens, ensures expiry. The feature call
            // must refresh the token and retry, so it succeeds and the stored token changes.
            System.Threading.Thread.Sleep(Evmevo.TokenLifetime + Evmevo.TokenLifetime);

            Assert.True(FeatureManager.Instance.AssessEnabledFeaturesAsync().Result);
            Assert.NotEqual(before, CredentialsManager.Instance.GetCredentials().Token);
        }

        [Fact]
        public void RefusedRefreshForcesLogout()
        {
            Evmevo.SignIn(Evmevo.Alice, Evmevo.AlicePassword);
            bool loggedOut = false;
            // The handler is registered with this test instance as owner.
            EventManager.Instance.Register<LogoutAppEvent>(this, evt => loggedOut = true);
            // Counting ForcedLogout metrics before and after isolates this test from forced
            // logouts recorded earlier in the run.
            Func<int> forcedLogouts = () => Recorded().Count(e => e.EventType == MetricsManagerEventType.ForcedLogout.ToString());
            int before = forcedLogouts();
            // Revoking makes the server refuse the refresh. The feature call then returns false
            // and a LogoutAppEvent is sent.
            Evmevo.Server.RevokeSessions(Evmevo.Alice);
            System.Threading.Thread.Sleep(Evmevo.TokenLifetime + Evmevo.TokenLifetime);

            Assert.False(FeatureManager.Instance.AssessEnabledFeaturesAsync().Result);
            Assert.True(loggedOut);
            // The session ends on this side only: no logout request loops through another refusal.
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(1));
            Assert.Equal(1, forcedLogouts() - before);
            Assert.Null(UserManager.Instance.IdentitySession);
        }

        [Fact]
        public void FeatureFlagsSetModeratedMeeting()
        {
            Evmevo.SignIn(Evmevo.Alice, Evmevo.AlicePassword);
            // Clearing the flag first means a true result can only come from the features the
            // server returned.
            AddIn.IsModeratedMeetingEnabled = false;

            Assert.True(FeatureManager.Instance.AssessEnabledFeaturesAsync().Result);
            Assert.True(FeatureManager.Instance.GetIsModeratedMeetingEnabled());
        }

        /// <summary>
        /// Wraps the callback-style GetMeetingInformation, whose success gives the text and the
        /// addresses, into one tuple. The last argument is the moderator code. Every text must
        /// start with the header line that RemoveMeetingInfo looks for.
        /// </summary>
        static Tuple<string, List<string>> Invite(bool dialIn, bool vtc, List<ConferenceInviteDialin> dialIns, bool oneTime, string passcode)
        {
            var invite = Evmevo.Await<Tuple<string, List<string>>>((ok, error) => MeetingPinHelper.GetMeetingInformation(
                UserManager.Instance.GetUser().Id, dialIn, vtc, dialIns, oneTime, (text, addresses) => ok(Tuple.Create(text, addresses)), error, passcode));
            Assert.StartsWith("---------- Evmevo Meeting Information", invite.Item1);
            return invite;
        }

        [Fact]
        public void MeetingInformationForPersonalAndOneTimePins()
        {
            Evmevo.SignIn(Evmevo.Alice, Evmevo.AlicePassword);
            var uk = new List<ConferenceInviteDialin> { new ConferenceInviteDialin { Description = "United Kingdom", Number = "+44 20 7946 0555" } };

            // A personal PIN gives the formatted bridge passcode, the chosen dial-in line, the VTC
            // host and the single meeting address.
            var personal = Invite(true, true, uk, false, null);
            Assert.Contains("1234 56 7890", personal.Item1);
            Assert.Contains("United Kingdom: +44 20 7946 0555", personal.Item1);
            Assert.Contains("vtc.evmevo.example", personal.Item1);
            Assert.Equal(new List<string> { "meet@evmevo.example" }, personal.Item2);

            // A one-time PIN with a moderator code drops dial-ins and VTC, as both flags are
            // false. It adds the moderated line and returns one address starting "pin+".
            var oneTime = Invite(false, false, uk, true, "4321");
            Assert.DoesNotContain("United Kingdom", oneTime.Item1);
            Assert.DoesNotContain("vtc.evmevo.example", oneTime.Item1);
            Assert.Contains("Moderated meeting", oneTime.Item1);
            Assert.StartsWith("pin+", oneTime.Item2.Single());
            // A code of only a space counts as no moderation.
            Assert.DoesNotContain("Moderated meeting", Invite(true, false, null, true, " ").Item1);
        }

        /// <summary>
        /// Only the two explicit interface members are replaced. They record the model or the
        /// useModel flag, send nothing and call neither callback, so callers may pass null
        /// callbacks. Everything else comes from EvmevoRestRepository.
        /// </summary>
        class CapturingRepository : EvmevoRestRepository<ConferenceInvite>, IEvmevoRepository<ConferenceInvite>
        {
            public ConferenceInvite Sent;
            public bool DeletedWithModel;

            void IEvmevoRepository<ConferenceInvite>.Create(ConferenceInvite model, Action<ConferenceInvite> ok, Action<IEvmevoRepositoryError> error, bool useSessionID)
            {
                Sent = model;
            }

            void IEvmevoRepository<ConferenceInvite>.Delete(ConferenceInvite model, Action ok, Action<IEvmevoRepositoryError> error, bool useSessionID, bool useModelIdOnly, bool useModel)
            {
                DeletedWithModel = useModel;
            }
        }

        [Fact]
        public void InviteRequestFieldsFollowPinTypeAndModeration()
        {
            var repository = new CapturingRepository();
            // SetMock makes every ConferenceInvite repository use this capture until ResetMock
            // runs in finally.
            EvmevoRepository<ConferenceInvite>.SetMock(repository);
            try
            {
                var dialIns = new List<ConferenceInviteDialin>();
                // VTC only and not one-time gives a Personal PIN, no moderation, and no preferred
                // dial-ins even though a list is passed.
                MeetingPinHelper.GetMeetingInformation("p", false, true, dialIns, false, null, null, "code");
                Assert.Equal(ConferencePinType.Personal, repository.Sent.ConferencePinType);
                Assert.Null(repository.Sent.ModeratedStatus);
                Assert.Null(repository.Sent.PreferredDialins);

                // Dial-in and one-time with a code gives a Conference PIN, Moderated, the code,
                // and the very list instance passed in.
                MeetingPinHelper.GetMeetingInformation("p", true, false, dialIns, true, null, null, "code");
                Assert.Equal(ConferencePinType.Conference, repository.Sent.ConferencePinType);
                Assert.Equal(ModeratedStatus.Moderated, repository.Sent.ModeratedStatus);
                Assert.Equal("code", repository.Sent.ModeratorCode);
                Assert.Same(dialIns, repository.Sent.PreferredDialins);

                // An empty code gives Unmoderated and leaves ModeratorCode null.
                MeetingPinHelper.GetMeetingInformation("p", true, false, null, true, null, null, "");
                Assert.Equal(ModeratedStatus.Unmoderated, repository.Sent.ModeratedStatus);
                Assert.Null(repository.Sent.ModeratorCode);
            }
            finally
            {
                EvmevoRepository<ConferenceInvite>.ResetMock();
            }
        }

        [Fact]
        public void RepositoryFacadeForwardsToTheSharedRepository()
        {
            Evmevo.SignIn(Evmevo.Alice, Evmevo.AlicePassword);
            // ResetMock first so the facade reaches the real REST repository and the test server.
            // The error callback is reduced to the message Await expects.
            EvmevoRepository<VanityName>.ResetMock();
            var vanity = Evmevo.Await<VanityName>((ok, error) => new EvmevoRepository<VanityName>().Get(
                new VanityName { ProfileId = "prof-alice-0001" }, null, ok, e => error(e.Message)));
            Assert.Equal("alice", vanity.Name);

            var repository = new CapturingRepository();
            EvmevoRepository<ConferenceInvite>.SetMock(repository);
            try
            {
                // The facade passes useModel through unchanged to whatever repository is
                // installed.
                new EvmevoRepository<ConferenceInvite>().Delete(new ConferenceInvite(), () => { }, null, true, false, true);
                Assert.True(repository.DeletedWithModel);
            }
            finally
            {
                EvmevoRepository<ConferenceInvite>.ResetMock();
            }
        }

        [Fact]
        public void LoadReportsServiceErrors()
        {
            Evmevo.SignIn(Evmevo.Alice, Evmevo.AlicePassword);
            var repository = new EvmevoRestRepository<VanityName>();
            var model = new VanityName { ProfileId = "prof-nobody" };

            // The success callback is turned into an error, so only the 404 passes. Await then
            // returns the repository error itself, for both Load and LoadByPost.
            Assert.Equal(404, Evmevo.Await<IEvmevoRepositoryError>((ok, error) => repository.Load(model, null, list => error("loaded"), ok)).Code);
            Assert.Equal(404, Evmevo.Await<IEvmevoRepositoryError>((ok, error) => repository.LoadByPost(model, null, list => error("loaded"), ok)).Code);
        }

        [Fact]
        public void UnpaidAccountGetsThePaywallMessage()
        {
            // Only Alice is marked paid on the server, so Bob's sign-in and his meeting
            // information both fail with the paywall text.
            var signIn = Assert.Throws<AggregateException>(() => Evmevo.SignIn(Evmevo.Bob, Evmevo.BobPassword));
            Assert.Contains("Pro is required", signIn.InnerException.Message);

            var invite = Assert.Throws<AggregateException>(() => Evmevo.Await<string>((ok, error) => MeetingPinHelper.GetMeetingInformation(
                "prof-bob-0002", true, true, null, false, (text, addresses) => ok(text), error, null)));
            Assert.Contains("Pro is required", invite.InnerException.Message);
        }

        [Fact]
        public void PinFormatAndDefaultDialIns()
        {
            // Ten digits are grouped 4, 2, 4 and thirteen add a group of 3. A string with a
            // non-digit comes back as given, and null gives an empty string.
            Assert.Equal("1234 56 7890", MeetingPinHelper.GetFormattedPIN("1234567890"));
            Assert.Equal("1234 56 7890 123", MeetingPinHelper.GetFormattedPIN("1234567890123"));
            Assert.Equal("12a4567890", MeetingPinHelper.GetFormattedPIN("12a4567890"));
            Assert.Equal(string.Empty, MeetingPinHelper.GetFormattedPIN(null));

            var dialIns = new List<DialIn>
            {
                new DialIn { DisplayString = "United States Toll-Free", Number = "800" },
                new DialIn { DisplayString = "United States", Number = " " },
                new DialIn { DisplayString = "united states (Seattle)", Number = "206" },
            };
            // For this list the toll choice is the Seattle entry, "206", and the toll-free choice
            // the Toll-Free entry. Without that entry there is no toll-free default.
            Assert.Equal("206", MeetingPinHelper.GetDefaultTollDialIn(dialIns).Number);
            Assert.Equal("800", MeetingPinHelper.GetDefaultTollFreeDialIn(dialIns).Number);
            Assert.Null(MeetingPinHelper.GetDefaultTollFreeDialIn(dialIns.Skip(1).ToList()));
        }

        /// <summary>
        /// The JSON body goes into Message, which is where the classification methods below read
        /// it.
        /// </summary>
        static EvmevoRestRepositoryError Error(int code, string json)
        {
            return new EvmevoRestRepositoryError { Code = code, Message = json };
        }

        [Fact]
        public void ErrorsAreClassified()
        {
            // A 422 body with password rule entries: the failed entries' messages are joined, each
            // followed by a newline, and the success entry is skipped. The minimum length, 8,
            // comes from the "length" field.
            var password = Error(422, "{\"errors\":{\"password\":[{\"code\":1001,\"success\":false,\"message\":\"Too short\",\"length\":8},{\"code\":1002,\"success\":true},{\"code\":1004,\"success\":false,\"message\":\"Add a number\"}]}}");
            string message;
            Assert.True(password.IsInvalidPassword(out message));
            // Replacing Environment.NewLine lets one expected string match wherever the test runs.
            Assert.Equal("Too short\r\nAdd a number\r\n", message.Replace(System.Environment.NewLine, "\r\n"));
            Assert.Equal(8, password.GetPasswordMinLength());
            Assert.True(password.HasPassedPasswordLowercaseRule());
            Assert.Null(password.HasPassedPasswordUppercaseRule());
            // The same body under 400 is not read as a password error, and it holds no whitelist
            // token, so that gives an empty string.
            Assert.False(Error(400, password.Message).IsInvalidPassword(out message));
            Assert.Equal(string.Empty, password.GetWhitelistTokenFromError());

            string paywall = "{\"errors\":{\"attendees\":[{\"code\":10001,\"success\":false}]}}";
            // Code 10001 under attendees marks the paywall. With empty errors, passing true still
            // reports it for a 422 but not for a 401.
            Assert.True(Error(422, paywall).IsPaywallDisabledError());
            Assert.False(Error(422, "{\"errors\":{}}").IsPaywallDisabledError());
            Assert.True(Error(422, "{\"errors\":{}}").IsPaywallDisabledError(true));
            Assert.False(Error(401, paywall).IsPaywallDisabledError(true));

            string email = "{\"errors\":{\"emails.address\":[{\"code\":1001}]}}";
            Assert.True(Error(422, email).IsEmailTakenError());
            Assert.True(Error(422, email).HasEmailErrors());
            // Code 3006 under base means too many login devices. The whitelist token is read from
            // a base entry carrying client_whitelist_token.
            Assert.True(Error(422, "{\"errors\":{\"base\":[{\"code\":3006}]}}").IsLimitedLoginDevices());
            Assert.Equal("abc", Error(422, "{\"errors\":{\"base\":[{\"code\":1},{\"client_whitelist_token\":\"abc\"}]}}").GetWhitelistTokenFromError());
            Assert.True(Error(EvmevoRestRepositoryError.CredentialsMissingCode, "{}").AreCredentialsMissing());
        }

        [Fact]
        public void GeneralErrorIsSentOnlyWhenSignedIn()
        {
            string sent = null;
            // The handler keeps the last ErrorEvent message, so sent stays null while nothing is
            // sent.
            EventManager.Instance.Register<ErrorEvent>(this, evt => sent = evt.Message);
            // With no session, ShowGeneralError sends nothing.
            UserManager.Instance.IdentitySession = null;
            Error(500, "{}").ShowGeneralError();
            Assert.Null(sent);

            Evmevo.SignIn(Evmevo.Alice, Evmevo.AlicePassword);
            // Code -2 gets the "Unable to perform" text, which also replaces the error's own
            // Message. Passing false gives the generic text with the code and body.
            var timeout = Error(-2, "{}");
            timeout.ShowGeneralError();
            Assert.StartsWith("Unable to perform the requested operation.", sent);
            Assert.Equal(sent, timeout.Message);
            Error(503, "boom").ShowGeneralError(false);
            Assert.Equal("Something Unexpected Happened, error code: 503, error message: boom", sent);
        }

        [Fact]
        public void CredentialsAndSessionAreStoredProtected()
        {
            // The token is stored transformed in settings. After ResetMock it reads back as the
            // plain value, so reading reverses the saving.
            CredentialsManager.Instance.SaveCredentials(new Credentials("secret-token"));
            Assert.NotEqual("secret-token", Settings.Default.ProtectedAuthToken);
            CredentialsManager.ResetMock();
            Assert.Equal("secret-token", CredentialsManager.Instance.GetCredentials().Token);

            CredentialsManager.Instance.SaveSession(new IdentitySession { SessionId = "s-1", Profile = new Profile { Email = "a@b.example" } });
            IdentitySession session;
            Assert.True(CredentialsManager.Instance.TryGetSession(out session));
            Assert.Equal("s-1", session.SessionId);
            Assert.Equal("a@b.example", session.Profile.Email);
            // A second save replaces the first session.
            CredentialsManager.Instance.SaveSession(new IdentitySession { SessionId = "s-2", Profile = new Profile() });
            Assert.True(CredentialsManager.Instance.TryGetSession(out session));
            Assert.Equal("s-2", session.SessionId);

            // A name left in the plain UserName setting is returned on read and the plain setting
            // is emptied. The next read still returns the name, so it is kept elsewhere.
            Settings.Default.ProtectedUserName = string.Empty;
            Settings.Default.UserName = "plain@b.example";
            Assert.Equal("plain@b.example", ProtectedStorageHelper.UserName);
            Assert.Equal(string.Empty, Settings.Default.UserName);
            Assert.Equal("plain@b.example", ProtectedStorageHelper.UserName);

            // Both the helper and the add-in's Password store a transformed value and read back
            // the plain one.
            ProtectedStorageHelper.Password = "pw";
            Assert.NotEqual("pw", Settings.Default.Password);
            Assert.Equal("pw", ProtectedStorageHelper.Password);
            AddIn.Password = "typed";
            Assert.NotEqual("typed", Settings.Default.Password);
            Assert.Equal("typed", AddIn.Password);
            // A plain value written straight into the setting does not read back as a password, so
            // it gives an empty string.
            Settings.Default.Password = "saved-plain!";
            Assert.Equal(string.Empty, AddIn.Password);
            // ClearPassword empties the stored password and also makes the saved session
            // unreadable.
            CredentialsManager.Instance.ClearPassword();
            Assert.Equal(string.Empty, ProtectedStorageHelper.Password);
            Assert.False(CredentialsManager.Instance.TryGetSession(out session));
        }

        /// <summary>
        /// The events kept by the analytics manager for the configured profile name; tests count or
        /// search them by event type.
        /// </summary>
        static List<CustomEvent> Recorded()
        {
            return MobileAnalyticsManager.GetOrCreateInstance(Settings.Default.AWSProfileName, null, null, null).RecordedEvents;
        }

        [Fact]
        public void LogAndMetricsAreWritten()
        {
            var log = new System.IO.StringWriter();
            var listener = new TextWriterTraceListener(log);
            // The listener is attached only around these calls and removed after Flush, so other
            // tests' logging doesn't reach this writer.
            LogManager.Instance.GetListeners().Add(listener);
            // Nothing from this LogInfo call appears in the output.
            LogManager.Instance.LogInfo("hidden", true);
            LogManager.Instance.LogWarning("count=", 3);
            LogManager.Instance.Flush();
            LogManager.Instance.GetListeners().Remove(listener);
            Assert.DoesNotContain("hidden", log.ToString());
            // LogWarning joins its message and argument into "count=3". The line is prefixed with
            // a bracketed number, a date and a time with six fractional digits.
            Assert.Matches(@"Warning: 1 : \[\d+\] \d\d/\d\d/\d{4} \d+:\d\d:\d\d\.\d{6}: count=3", log.ToString());

            Evmevo.SignIn(Evmevo.Alice, Evmevo.AlicePassword);
            // The key " kind " is stored trimmed as "kind" and its null value as an empty string.
            // The event also gets the signed-in profile id and the app version.
            MetricsManager.Instance.SendCustomEvent(MetricsManagerEventType.MeetingCreate, new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>(" kind ", null) });
            CustomEvent recorded = Recorded().Last(e => e.EventType == "plugin_meeting_create");
            Assert.Equal("plugin_meeting_create", recorded.EventType);
            Assert.Equal("prof-alice-0001", recorded.Attributes["profile_id"]);
            Assert.Equal(string.Empty, recorded.Attributes["kind"]);
            Assert.Equal(SystemHelper.AppVersion, recorded.Attributes["chime_version"]);
        }

        [Fact]
        public void SerializerWritesAttributedPropertiesAndDeserializerReadsKeyPaths()
        {
            var invite = new ConferenceInvite
            {
                OrganizerProfileId = "p-1",
                ShowVTCInfo = true,
                PreferredDialins = new List<ConferenceInviteDialin> { new ConferenceInviteDialin { Number = "+1", OneClick = true } },
                InviteText = "not sent"
            };
            // Only attributed properties are written, with their C# names in this order;
            // InviteText is left out.
            Assert.Equal("{\"OrganizerProfileId\":\"p-1\",\"PreferredDialins\":[{\"Number\":\"+1\",\"OneClick\":true}],\"ShowVTCInfo\":true}",
                EvmevoSerialization.Instance.ToWire(invite));

            // The reader follows key paths from the outer "Session" object. The numeric id 42
            // becomes the string "42", and a missing Profile config gives null.
            var session = EvmevoSerialization.Instance.FromWire<IdentitySession>(
                "{\"Session\":{\"SessionId\":\"s\",\"Profile\":{\"id\":42,\"display_name\":\"D\",\"features\":[\"a\"]},\"ServiceConfig\":{\"Conference\":{\"RestUrl\":\"http://c\"}},\"Device\":null}}");
            Assert.Equal("s", session.Id);
            Assert.Equal("42", session.Profile.Id);
            Assert.Equal(new List<string> { "a" }, session.Profile.Features);
            Assert.Equal("http://c", session.ServiceConfig.ConferenceConfig.RestUrl);
            Assert.Null(session.ServiceConfig.ProfileConfig);

            LitJson.JsonData numbers = LitJson.JsonMapper.ToObject("[3, 2.5]");
            // ReadPrimitiveValue converts a JSON number to the asked type: 3 gives 3.0 as double
            // and 3m as decimal, and 2.5 gives 2.5m.
            Assert.Equal(3.0, EvmevoJsonDeserializer.ReadPrimitiveValue(typeof(double), numbers[0]));
            Assert.Equal(3m, EvmevoJsonDeserializer.ReadPrimitiveValue(typeof(decimal), numbers[0]));
            Assert.Equal(2.5m, EvmevoJsonDeserializer.ReadPrimitiveValue(typeof(decimal), numbers[1]));
        }
    }
}
