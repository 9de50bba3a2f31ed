/*
 * Declares deployment environments, with Unknown as the zero default, and a contract for device
 * details.
 */
using System;

namespace CalnoVel.Helpers
{
    public enum Environment
    {
        Unknown = 0,
        Production = 1,
        Alpha = 2,
        Beta = 3,
        Gamma = 4
    }

    public interface ISystemHelper
    {
        string GetDeviceToken();
        int GetClientCapabilities();
        string UserAgent { get; }
    }
}
