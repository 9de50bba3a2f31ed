/*
 * Keeps the user name, password, auth token and session in application settings, encrypting each
 * through CryptoHelper on write and decrypting it on read. Every setter saves the settings at
 * once. The user name and auth token getters also move values found in older plain-text settings
 * into their protected settings the first time they are read.
 */
using CalnoVel.Properties;

namespace CalnoVel.Helpers
{
    public class ProtectedStorageHelper
    {
        public static string UserName
        {
            get
            {
                // An empty protected value means either nothing was stored yet or only the legacy
                // plain setting exists.
                if (string.IsNullOrEmpty(Settings.Default.ProtectedUserName))
                {
                    // Try to migrate the unprotected User name to the protected name. This is to support
                    // legacy cases where a user has typed their User name but never logged in (and consequently
                    // saved) their credential.
                    if (!string.IsNullOrEmpty(Settings.Default.UserName))
                    {
                        var unprotectedUserName = Settings.Default.UserName;
                        // Migration protects the plain value, blanks the old setting and saves,
                        // then returns the plain text; later reads take the decrypt path below.
                        Settings.Default.ProtectedUserName = CryptoHelper.Protect(Settings.Default.UserName);
                        Settings.Default.UserName = "";
                        Settings.Default.Save();
                        return unprotectedUserName;
                    }
                    else
                    {
                        return "";
                    }
                }
                // A decryption failure comes back from CryptoHelper as an empty string, so callers
                // cannot tell it apart from no stored value.
                return CryptoHelper.Unprotect(Settings.Default.ProtectedUserName);
            }
            set
            {
                Settings.Default.ProtectedUserName = CryptoHelper.Protect(value);
                Settings.Default.Save();
            }
        }

        public static string Password
        {
            get
            {
                // Password should be empty if none provided.
                if (!string.IsNullOrEmpty(Settings.Default.Password))
                    return CryptoHelper.Unprotect(Settings.Default.Password);
                // The password has no plain-text migration; an unset setting simply reads as
                // empty.
                return string.Empty;
            }
             set
            {
                Settings.Default.Password = CryptoHelper.Protect(value);
                Settings.Default.Save();
            }
        }

        public static string AuthToken
        {
            get
            {
                if (string.IsNullOrEmpty(Settings.Default.ProtectedAuthToken))
                {
                    // Try to migrate the unprotected auth token name to the protected name. This is to support
                    // legacy cases where a user has an auth token stored.
                    if (!string.IsNullOrEmpty(Settings.Default.AuthToken))
                    {
                        var unprotectedAuthToken = Settings.Default.AuthToken;
                        Settings.Default.ProtectedAuthToken = CryptoHelper.Protect(Settings.Default.AuthToken);
                        Settings.Default.AuthToken = "";
                        Settings.Default.Save();
                        return unprotectedAuthToken;
                    }
                    else
                    {
                        return "";
                    }
                }
                return CryptoHelper.Unprotect(Settings.Default.ProtectedAuthToken);
            }
            set
            {
                // Null is stored as a protected empty string, so a later read returns an empty
                // token.
                if (value == null)
                {
                    value = "";
                }
                Settings.Default.ProtectedAuthToken = CryptoHelper.Protect(value);
                Settings.Default.Save();
            }
        }

        public static string Session
        {
            get
            {
                if (string.IsNullOrEmpty(Settings.Default.Session))
                {
                    return string.Empty;
                }
                return CryptoHelper.Unprotect(Settings.Default.Session);
            }
            set
            {
                // Same null handling as AuthToken; the session getter has no legacy migration.
                if (value == null)
                {
                    value = "";
                }
                Settings.Default.Session = CryptoHelper.Protect(value);
                Settings.Default.Save();
            }
        }
    }
}
