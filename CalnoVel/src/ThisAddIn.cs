using System;
using CalnoVel.Events;
using CalnoVel.Helpers;
using CalnoVel.Managers;
using CalnoVel.Properties;
using CalnoVel.ViewModels;
using Microsoft.Office.Tools.Ribbon;
using RenveDex.Events;
using RenveDex.Managers;

namespace CalnoVel
{
    public sealed partial class ThisAddIn
    {
        /// <summary>
        /// Held as object: AppViewModel is bound to WPF, so it is made on first use only.
        /// </summary>
        private object _appVM;

        public string Username
        {
            get { return Settings.Default.UserName; }
            set { Settings.Default.UserName = value; }
        }

        public string Password
        {
            get { return ProtectedStorageHelper.Password; }
            set { ProtectedStorageHelper.Password = value; }
        }

        public string PinText { get; set; }

        public string DelegateEmail { get; set; }

        public bool IsModeratedMeetingEnabled { get; set; }

        /// <summary>
        /// The international dial-ins ticked by the user, as JSON of ConferenceInviteDialin.
        /// </summary>
        public string DialInInfoJson { get; set; }

        public AppViewModel AppVM
        {
            get
            {
                if (_appVM == null)
                {
                    _appVM = new AppViewModel();
                }
                return (AppViewModel)_appVM;
            }
        }

        /// <summary>
        /// Restores the saved session and reports the outcome to the ribbons; a forced logout
        /// ends the session on this side only, since the server has refused to renew it, and
        /// shows the signed-out state.
        /// </summary>
        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            EventManager.Instance.Register<LogoutAppEvent>(this, evt =>
            {
                CredentialsManager.Instance.ClearPassword();
                UserManager.Instance.IdentitySession = null;
                EventManager.Instance.Send(new LoginCompletedEvent { IsSuccess = false });
            });

            UserManager.Instance.CreateIdentitySessionFromConfig(
                session => EventManager.Instance.Send(new LoginCompletedEvent { IsSuccess = true }),
                error =>
                {
                    LogManager.Instance.LogError("Restoring the saved session failed: ", error);
                    EventManager.Instance.Send(new LoginCompletedEvent { IsSuccess = false });
                });
        }

        /// <summary>
        /// Keeps the last log entries, which the file listener still buffers.
        /// </summary>
        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            LogManager.Instance.Flush();
        }

        protected override IRibbonExtension[] CreateRibbonObjects()
        {
            return new IRibbonExtension[] { new EvmevoRibbonMain(), new EvmevoRibbon() };
        }

        #region VSTO generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        #endregion
    }
}
