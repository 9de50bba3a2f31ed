/*
 * Contract for the signed-in user: building an identity session from a token or from configuration
 * with success and error-message callbacks, logging out, and reading profile and device.
 */
using System;
using CalnoVel.Models;

namespace CalnoVel.Managers
{
    public interface IUserManager
    {
        void CreateIdentitySession(string token, Action<IdentitySession> ok, Action<string> error);
        void Logout(Action ok, Action<string> error);
        IdentitySession IdentitySession { get; set; }
        Profile GetUser();
        WindowsDevice GetDevice();
        void CreateIdentitySessionFromConfig(Action<IdentitySession> ok, Action<string> error);
    }


}
