/*
 * Keeps the current token both in memory and in protected storage, and reads or writes the
 * serialized identity session there. Instance is created lazily on first access without locking;
 * SetMock swaps in a replacement and ResetMock drops it so the next access builds a fresh manager.
 * GetCredentials loads from storage once and then serves the cached object until SaveCredentials
 * or ResetCredentials replaces it.
 */
using RenveDex.Managers;
using CalnoVel.Events;
using CalnoVel.Helpers;
using CalnoVel.Models;
using CalnoVel.Properties;

namespace CalnoVel.Managers
{
    public class CredentialsManager : ICredentialsManager
    {
        private static ICredentialsManager _instance;
        public static ICredentialsManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CredentialsManager();
                }

                return _instance;
            }
        }

        private Credentials _credentials;

        public static void SetMock(ICredentialsManager mock)
        {
            _instance = mock;
        }

        public static void ResetMock()
        {
            _instance = null;
        }

        public bool SaveCredentials(Credentials credentials)
        {
            // The token is copied into a new object because callers may dispose the one they pass
            // in, as EndpointManager.SetAuthToken does right after this call.
            _credentials = new Credentials(credentials.Token);

            ProtectedStorageHelper.AuthToken = credentials.Token;

            return true;
        }

        public void ClearPassword()
        {
            Settings.Default.Password = string.Empty;
            Settings.Default.Session = string.Empty;
            // ResetCredentials ends with Settings.Default.Save, which also persists the blank
            // password and session set above.
            ResetCredentials();
        }

        public Credentials GetCredentials()
        {
            if (_credentials == null)
            {
                // A missing stored token still produces a cached Credentials, just with AreValid
                // false; storage is not read again until the cache is replaced or reset.
                _credentials = new Credentials(ProtectedStorageHelper.AuthToken);
            }

            return _credentials;
        }

        public void ResetCredentials()
        {
            Settings.Default.AuthToken = string.Empty;
            ProtectedStorageHelper.AuthToken = null;
            Settings.Default.Save();

            if (_credentials != null)
            {
                _credentials.Dispose();
                _credentials = null;
            }
        }

        public void SaveSession(IdentitySession session)
        {
            if (session != null)
            {
                ProtectedStorageHelper.Session = session.SessionJson;
            }
        }

        public bool TryGetSession(out IdentitySession session)
        {
            session = null;

            string sessionJson = ProtectedStorageHelper.Session;
            if (!string.IsNullOrWhiteSpace(sessionJson))
            {
                session = IdentitySession.GetSession(sessionJson);
            }

            return session != null;
        }
    }
}
