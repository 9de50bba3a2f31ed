/*
 * Contract for saving, reading and clearing login credentials and an identity session, which
 * TryGetSession returns through an out parameter.
 */
using Microsoft.Win32;
using System.Security.Cryptography;
using CalnoVel.Models;

namespace CalnoVel.Managers
{
    public interface ICredentialsManager
    {
        bool SaveCredentials(Credentials credentials);
        void ClearPassword();
        Credentials GetCredentials();
        void ResetCredentials();
        void SaveSession(IdentitySession session);
        bool TryGetSession(out IdentitySession session);
    }
}
