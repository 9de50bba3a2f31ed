using RenveDex.Managers;
using CalnoVel.Events;
using System;
using System.Security.Cryptography;
using System.Text;

namespace CalnoVel.Helpers
{
    class CryptoHelper
    {
        /// <summary>
        /// lowercase hex string SHA1 hash of UTF-8 string s
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string SHA1HashStringForUTF8String(string s)
        {
            /* Convert -s- to UTF-8.  */
            byte[] bytes = Encoding.UTF8.GetBytes(s);

            /* Hash it.  */
            SHA1 sha1 = System.Security.Cryptography.SHA1.Create();
            // SHA-1 yields 20 bytes, so the result is always 40 lowercase hex characters.
            byte[] hashBytes = sha1.ComputeHash(bytes);

            /* Return the hex string representation.  */
            return HexStringFromBytes(hashBytes);
        }

        /// <summary>
        /// lowercase hex string representation of byte array
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string HexStringFromBytes(byte[] bytes)
        {
            var sb = new StringBuilder();
            foreach (byte b in bytes)
            {
                // "x2" pads to two digits, so byte 0x0A becomes "0a", not "a".
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Protect a piece of data using the current user (the one logged in)
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Protect(String data)
        {
            try {
            // Text is encoded as UTF-16 (Encoding.Unicode) and sealed with DPAPI under the
            // CurrentUser scope, so only the same Windows account can read it back. Unprotect must
            // decode with the same encoding.
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.Unicode.GetBytes(data), null, DataProtectionScope.CurrentUser));
            }
            catch (CryptographicException e)
            {
                EventManager.Instance.Send(new ErrorEvent { Message = e.Message + " thrown from CryptoHelper:Protect" });
                // A failure yields an empty string plus an ErrorEvent rather than an exception.
                return string.Empty;
            }

        }

        /// <summary>
        /// Unprotect a piece of data using the current user (the one logged in)
        /// </summary>
        /// <param name="encryptedData"></param>
        /// <returns></returns>
        public static string Unprotect(String encryptedData)
        {
            try
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(encryptedData), null, DataProtectionScope.CurrentUser);
                return Encoding.Unicode.GetString(data);
            }
            catch (Exception e) when (e is CryptographicException || e is FormatException)
            {
                EventManager.Instance.Send(new ErrorEvent { Message = e.Message + " thrown from CryptoHelper:Unprotect" });
                // Data sealed under another Windows account, or a password saved before it was
                // sealed, ends up here and reads as an empty string.
                return string.Empty;
            }

        }
    }
}
