using System;
using System.Reflection;

namespace CalnoVel.Helpers
{
    /// <summary>
    /// Facts about this machine and build that requests carry: the device token, the client
    /// capabilities and the user agent.
    /// </summary>
    public class SystemHelper : ISystemHelper
    {
        private static readonly ISystemHelper _instance = new SystemHelper();

        public static ISystemHelper Instance
        {
            get { return _instance; }
        }

        public static string AppVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        /// <summary>
        /// Stable for one Windows user on one machine, and reveals neither name.
        /// </summary>
        public string GetDeviceToken()
        {
            return CryptoHelper.SHA1HashStringForUTF8String(System.Environment.MachineName + "\\" + System.Environment.UserName);
        }

        /// <summary>
        /// No optional capabilities are announced.
        /// </summary>
        public int GetClientCapabilities()
        {
            return 0;
        }

        public string UserAgent
        {
            get { return string.Format("CalnoVel/{0} ({1})", AppVersion, System.Environment.OSVersion); }
        }
    }
}
