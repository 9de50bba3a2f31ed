using System.Security.Principal;
using Microsoft.VisualBasic.Logging;
using CalnoVel.Managers;

namespace CalnoVel.Helpers
{
    /// <summary>
    /// Log file listener that replaces the Windows user name with "***" in every line it writes.
    /// </summary>
    public class ChimeTraceListener : FileLogTraceListener
    {
        private const string _mask = "***";

        private string _runAsUser = string.Empty;
        private string _currentUser = string.Empty;

        public ChimeTraceListener()
        {
            try
            {
                WindowsIdentity actualId = WindowsIdentity.GetCurrent();

                // runAs user is actually the actor
                if (null != actualId)
                {
                    _runAsUser = GetUserName(actualId.Name);
                }
                
                WindowsIdentity currentId = WindowsIdentity.GetCurrent();

                // run current user
                if (null!=currentId)
                {
                    _currentUser = GetUserName(currentId.Name);
                }
            }catch(System.Exception ex)
            {
                LogManager.Instance.LogError("Failed to get user name, ex = ", ex.Message);
            }
        }

        /// <summary>
        /// Gets the user login name. The format of user is domain\userName. We should get only userName
        /// out from there
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        private string GetUserName(string user)
        {
            var results = user.Split('\\');

            if (results.Length > 1)
            {
                return results[1];
            }
            else
            {
                return user;
            }
        }

        public override void WriteLine(string message)
        {
            // Mask  user names; a name that could not be read stays empty and masks nothing.
            var maskedMsg = string.IsNullOrEmpty(_runAsUser) ? message : message.Replace(_runAsUser, _mask);
            // The second replace runs only when the two names differ, which avoids a redundant
            // pass.
            if (!string.IsNullOrEmpty(_currentUser) && !string.Equals(_runAsUser, _currentUser))
            {
                maskedMsg = maskedMsg.Replace(_currentUser, _mask);
            }
            base.WriteLine(maskedMsg);
        }
    }
}
