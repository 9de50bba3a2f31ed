/*
 * Holds the signed-in identity session and device and drives login and logout. Both login paths
 * end in Init: CreateIdentitySession first creates a session on the server from a token and saves
 * it, while CreateIdentitySessionFromConfig rebuilds one from saved credentials. Init hands the
 * session token to the endpoint and REST layers, then fetches the vanity name and the personal PIN
 * schedule info in sequence, and reports success only once both arrive. Logout deletes the server
 * session and drops the local one. A single shared instance is created lazily and can be swapped
 * out for tests.
 */
using System;
using System.Collections.Generic;
using CalnoVel.Models;
using CalnoVel.Models.Repositories;
using CalnoVel.Properties;

namespace CalnoVel.Managers
{
    public class UserManager : IUserManager
    {
        private const string RequestComments = "[SUBMITTED SILENTLY IN RESPONSE TO MISSION CONTROL REQUEST]";

        private static IUserManager _instance;

        private IdentitySession _currentIdentitySession = null;
        private WindowsDevice _currentDevice = null;

        /// <summary>
        /// Created on first read with no locking. SetMock replaces it, and ResetMock makes the next
        /// read build a fresh UserManager.
        /// </summary>
        public static IUserManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UserManager();
                }

                return _instance;
            }
        }

        public static void SetMock(IUserManager mock)
        {
            _instance = mock;
        }

        public static void ResetMock()
        {
            _instance = null;
        }

        public void CreateIdentitySession(String token, Action<IdentitySession> ok, Action<String> error)
        {
            LogManager.Instance.LogInfo("Trying to create identity session.");

            IdentitySession session = new IdentitySession();

            session.Device = new WindowsDevice();

            session.Token = token;

            EvmevoRepository<IdentitySession>.Instance.Create(session, (sess) =>
            {
                // A response missing its id or session token is dropped with neither callback
                // invoked, so the caller gets no answer.
                if (sess == null || sess.Id == null || sess.SessionToken == null)
                    return;

                // The session is saved while it still carries its SessionToken; Init clears that
                // field on this same object.
                CredentialsManager.Instance.SaveSession(sess);

                Init(ok, error, sess);
            },
            (err) =>
            {
                // The caller's error callback and a LoginError metric both receive the same
                // message.
                String msg = String.Format("Error creating identity session, code = {0}, msg = {1}", err.Response, err.Message);
                if (null != error)
                {
                    error(msg);
                }

                var reason = new KeyValuePair<string, string>(MetricAttributes.Reason, msg);
                MetricsManager.Instance.SendCustomEvent(MetricsManagerEventType.LoginError,
                    new List<KeyValuePair<string, string>>() { reason });
            }, false);
        }

        private void Init(Action<IdentitySession> ok, Action<String> error, IdentitySession session)
        {
            EndpointManager.Instance.Init(session);
            LogManager.Instance.LogInfo("EndpointManager is initialized.");

            // The token has to reach RestRequestManager before the next step blanks it; from then
            // on the session object carries no token.
            RestRequestManager.Instance.SetAuthToken(session.SessionToken);
            LogManager.Instance.LogInfo("Set token to RestRequestManager.");

            // Clear token.
            session.SessionToken = String.Empty;
            Settings.Default.Save();

            // The device keeps a reference to the session's profile.
            if (session.Device != null)
            {
                _currentDevice = session.Device;
                _currentDevice.Profile = session.Profile;
            }


            Profile currentProfile = session.Profile;
            // With no profile Init ends here: neither callback runs, and Init does not store the
            // session.
            if (currentProfile != null)
            {
                currentProfile.Self = true;

                VanityName vName = new VanityName { ProfileId = currentProfile.Id };
                LogManager.Instance.LogInfo("Try to feature flags.");
                // Started without waiting for its result; the vanity request below does not depend
                // on it.
                FeatureManager.Instance.AssessEnabledFeaturesAsync();
                LogManager.Instance.LogInfo("Try to get vanity.");

                // The vanity request and the schedule-info request run one after the other; a
                // vanity failure reports its error and skips the second request.
                EvmevoRepository<VanityName>.Instance.Get(vName,null,
                    (VanityName vanity) =>
                    {
                        currentProfile.VanityName = vanity;

                        LogManager.Instance.LogInfo("Try to get schedule meeting info.");
                        EvmevoRepository<ScheduleMeetingInfo>.Instance.Get(
                            new ScheduleMeetingInfo { Profile = currentProfile, Path = ScheduleMeetingInfoPath.personal_pin_info },
                            null,
                            (ScheduleMeetingInfo smi) =>
                            {
                                // Just save personal pin info to profile
                                currentProfile.ScheduleMeetingInfo = smi;

                                session.Profile = currentProfile;

                                // Only here, after both lookups succeed, does the session become
                                // current, before ok runs and the LoginSuccess metric is sent.
                                _currentIdentitySession = session;

                                LogManager.Instance.LogInfo("Successfully get schedule meeting info.");

                                if (null != ok)
                                {
                                    ok(session);  // on successfully finishing the set up process and obtaining related resource, invoke the callback
                                }
                                MetricsManager.Instance.SendCustomEvent(MetricsManagerEventType.LoginSuccess);
                            },
                            (IEvmevoRepositoryError err) =>
                            {
                                LogManager.Instance.LogInfo("Failed get schedule meeting info, err = ", err.Message);

                                // Paywall errors get a fixed upgrade message and others append the
                                // server response; Init does not store the session in either case.
                                if (err.IsPaywallDisabledError(false))
                                {
                                    if (null != error)
                                        error("Amazon Chime Pro is required to use this feature. Contact sales to upgrade or start a free trial.");
                                }
                                else
                                {
                                    if (null != error)
                                        error("Error getting ScheduleMeetingInfo..." + err.Response);
                                }
                            }, true);
                    },
                    (IEvmevoRepositoryError err) =>
                    {
                        LogManager.Instance.LogInfo("Failed get vanity name, err = ", err.Message);
                        if (null != error)
                            error("Error getting vanity name..." + err.Response);
                    }, true);
            }
        }

        /* Create an identity session using stored credentials. */
        public void CreateIdentitySessionFromConfig(Action<Models.IdentitySession> ok, Action<String> err)
        {
            LogManager.Instance.LogInfo("Trying to create identity session from saved config.");

            // The using block disposes the credentials when the method returns, on every path.
            using (Credentials credentials = CredentialsManager.Instance.GetCredentials())
            {

                if (credentials == null || credentials.AreValid == false)
                {
                    if (err != null)
                        err("Credential is invalid");
                    return;
                }

                IdentitySession session;
                if (CredentialsManager.Instance.TryGetSession(out session))
                {
                    // The saved token is put back on the stored session, which becomes current at
                    // once, unlike the token path. Init then sends the token to the REST layer and
                    // clears it again.
                    session.SessionToken = credentials.Token;
                    _currentIdentitySession = session;
                    _currentDevice = session.Device;
                    if (_currentDevice != null)
                    {
                        _currentDevice.Profile = session.Profile;
                    }

                    Init(ok, err, session);  // can be user current session, related resource in cloud can just be reuse
                }
                else
                {
                    if (err != null)
                        err("Failed to get session from saved config");
                }
            }
        }

        /// <summary>
        /// Clears the stored password first, whatever happens next. The local session is dropped
        /// whether the server delete succeeds or fails; ok runs on success and error on failure.
        /// With no current session, only local state is cleared and neither callback is invoked.
        /// </summary>
        public void Logout(Action ok, Action<string> error)
        {
            CredentialsManager.Instance.ClearPassword();

            // Read once into a local so the null check and the delete call use the same session.
            var session = _currentIdentitySession;
            if (null != session)
            {
                EvmevoRepository<IdentitySession>.Instance.Delete(session,
                    () =>
                    {   
                        // Local state is cleared before ok runs, so the callback already sees
                        // IdentitySession as null.
                        ClearSessionAndCleanup();
                        ok();
                        MetricsManager.Instance.SendCustomEvent(MetricsManagerEventType.LogoutSuccess);
                        return;

                    },
                    (err) =>
                    {
                        // A failure also drops the local session; the error is shown, logged,
                        // passed to error and reported as a LogoutError metric.
                        ClearSessionAndCleanup();

                        if ( null != err)
                        {
                            err.ShowGeneralError(true);
                        }

                        var msg = String.Format("Http delete session failed: code={0}, msg={1}", err?.Code, err?.Message);
                        LogManager.Instance.LogError(msg);
                        error?.Invoke(msg);

                        var reason = new KeyValuePair<string, string>(MetricAttributes.Reason, msg);
                        MetricsManager.Instance.SendCustomEvent(MetricsManagerEventType.LogoutError,
                            new List<KeyValuePair<string, string>>() { reason });
                    },
                    true,false,false);
                // Returning here leaves the local clearing to the delete callbacks, which run
                // after the server answers.
                return;
            }

            ClearSessionAndCleanup();
        }

        private void ClearSessionAndCleanup()
        {
            // Only the session is dropped; _currentDevice is kept, so GetDevice still returns the
            // last device after logout.
            _currentIdentitySession = null;
        }

        /// <summary>
        /// The setter replaces the current session directly, without running Init or saving
        /// anything.
        /// </summary>
        public IdentitySession IdentitySession 
        {
            get
            {
                return _currentIdentitySession;
            }
            set
            {
                _currentIdentitySession = value;
            }
        }

        public Profile GetUser()
        {
            return _currentIdentitySession?.Profile;
        }

        public WindowsDevice GetDevice()
        {
            return _currentDevice;
        }
        
    }
}
