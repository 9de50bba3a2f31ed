namespace CalnoVel
{
    using Managers;
    using Microsoft.Office.Interop.Outlook;
    using Microsoft.Office.Tools.Ribbon;
    using Models;
    using OutlookAddIn4.Models;
    using System;
    using System.Windows;

    public class EvmevoRibbonMain : RibbonBase
    {
        private System.ComponentModel.IContainer components;

        private void EvmevoRibbonMain_Load(object sender, RibbonUIEventArgs e)
        {
            RenveDex.Managers.EventManager.Instance.Register<Events.LoginCompletedEvent>(this, new Action<Events.LoginCompletedEvent>(evt =>
            {
                this.SetupButtons(evt.IsSuccess);
            }));

            this.SetupButtons(UserManager.Instance.IdentitySession != null);
        }

        private void SetupButtons(bool isSessionCreated)
        {
            this.proxySettings.Visible = false;

            LogManager.Instance.LogInfo("Setup buttons, isSessionCreated = ", isSessionCreated.ToString());
            if (!isSessionCreated)
            {
                this.btnSignIn.Visible = true;
                this.btnSignOut.Visible = false;
                this.btnSettings.Visible = false;
                this.btnInternational.Visible = false;
                return;
            }

            IdentitySession identitySession = Managers.UserManager.Instance.IdentitySession;
            this.btnSignIn.Visible = false;
            this.btnSignOut.Visible = true;
            this.btnSettings.Label = (identitySession != null && identitySession.Profile != null ? identitySession.Profile.DisplayName : string.Empty);
            this.btnSettings.Visible = true;
            this.btnInternational.Visible = false;

            if (identitySession != null)
            {
                var profile = identitySession.Profile;
                if (profile != null && profile.HasPremiumPotsEnabled)
                {
                    this.btnInternational.Visible = true;
                }
            }
        }

        private void SetupCheckbox()
        {
            if (Globals.ThisAddIn.AppVM != null)
            {
                this.cbProvideDialIn.Checked = Globals.ThisAddIn.AppVM.IsProvidedDialinChecked;
                this.cbProvideVtc.Checked = Globals.ThisAddIn.AppVM.ShowVtc;
            }
            else
            {
                this.cbProvideDialIn.Checked = false;
                this.cbProvideVtc.Checked = false;
            }
        }

        private void btnSchedule_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.AppVM.ScheduleMeetingFromCalendar(() => this.SetupButtons(true));
        }

        private void btnScheduleWebinar_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.AppVM.ScheduleMeetingFromCalendar(() => this.SetupButtons(true), true);
        }

        private void btnHelp_Click(object sender, RibbonControlEventArgs e)
        {
            System.Diagnostics.Process.Start(Properties.Settings.Default.HelpUrl);
        }

        private void btnSignIn_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.AppVM.SignIn();
        }

        private void btnSignOut_Click(object sender, RibbonControlEventArgs e)
        {
            Globals.ThisAddIn.AppVM.Signout();
            SetupButtons(false);
        }

        private void btnInternational_Click(Object sender, RibbonControlEventArgs e)
        {
            var internationalDialInsView = new Views.InternationalDialIns();
            var profile = UserManager.Instance.GetUser();
            if (profile != null && profile.ScheduleMeetingInfo != null)
            {
                internationalDialInsView.DataContext = new ViewModels.InternationalDialInsViewModel(profile.ScheduleMeetingInfo.DialIns);
                internationalDialInsView.ShowDialog();
            }
            else
            {
                System.Windows.MessageBox.Show("Failed to open International DialIns view because it's unable to get schedule meeting info");
                return;
            }
        }

        private void proxySettings_Click(object sender, RibbonControlEventArgs e)
        {
            var proxyWindow = new Views.ProxySettings();
            proxyWindow.DataContext = Globals.ThisAddIn.AppVM;
            Globals.ThisAddIn.AppVM.ProxyWindow = proxyWindow;
        }

        private void cbProvideDialIn_Click(object sender, RibbonControlEventArgs e)
        {
            if (Globals.ThisAddIn.AppVM != null)
            {
                Globals.ThisAddIn.AppVM.IsProvidedDialinChecked = cbProvideDialIn.Checked;
            }
        }
        
        private void cbProvideVtc_Click(object sender, RibbonControlEventArgs e)
        {
            if (Globals.ThisAddIn.AppVM != null)
            {
                Globals.ThisAddIn.AppVM.ShowVtc = cbProvideVtc.Checked;
            }
        }

        public EvmevoRibbonMain()
            : base(Globals.Factory.GetRibbonFactory())
        {
            this.InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tab1 = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.menu1 = this.Factory.CreateRibbonMenu();
            this.btnSchedule = this.Factory.CreateRibbonButton();
            this.btnScheduleWebinar = this.Factory.CreateRibbonButton();
            this.separator1 = this.Factory.CreateRibbonSeparator();
            this.cbProvideDialIn = this.Factory.CreateRibbonCheckBox();
            this.cbProvideVtc = this.Factory.CreateRibbonCheckBox();
            this.separator3 = this.Factory.CreateRibbonSeparator();
            this.btnInternational = this.Factory.CreateRibbonButton();
            this.btnHelp = this.Factory.CreateRibbonButton();
            this.separator2 = this.Factory.CreateRibbonSeparator();
            this.proxySettings = this.Factory.CreateRibbonButton();
            this.btnSettings = this.Factory.CreateRibbonButton();
            this.btnSignIn = this.Factory.CreateRibbonButton();
            this.btnSignOut = this.Factory.CreateRibbonButton();
            this.tab1.SuspendLayout();
            this.group1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tab1
            // 
            this.tab1.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tab1.ControlId.OfficeId = "TabCalendar";
            this.tab1.Groups.Add(this.group1);
            this.tab1.Label = "TabCalendar";
            this.tab1.Name = "tab1";
            // 
            // group1
            // 
            this.group1.Items.Add(this.menu1);
            this.group1.Label = "Amazon Chime";
            this.group1.Name = "group1";
            this.group1.Position = this.Factory.RibbonPosition.AfterOfficeId("GroupCalendarNew");
            // 
            // menu1
            // 
            this.menu1.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.menu1.Image = global::CalnoVel.Properties.Resources.landavo_icon_24;
            this.menu1.Items.Add(this.btnSchedule);
            this.menu1.Items.Add(this.btnScheduleWebinar);
            this.menu1.Items.Add(this.separator1);
            this.menu1.Items.Add(this.cbProvideDialIn);
            this.menu1.Items.Add(this.cbProvideVtc);
            this.menu1.Items.Add(this.separator3);
            this.menu1.Items.Add(this.btnInternational);
            this.menu1.Items.Add(this.btnHelp);
            this.menu1.Items.Add(this.separator2);
            this.menu1.Items.Add(this.proxySettings);
            this.menu1.Items.Add(this.btnSettings);
            this.menu1.Items.Add(this.btnSignIn);
            this.menu1.Items.Add(this.btnSignOut);
            this.menu1.Label = "Schedule Amazon Chime Meeting";
            this.menu1.Name = "menu1";
            this.menu1.ScreenTip = "Schedule Amazon Chime Meeting";
            this.menu1.ShowImage = true;
            this.menu1.SuperTip = "Schedule a meeting, powered by Amazon Chime.";
            // 
            // btnSchedule
            // 
            this.btnSchedule.Label = "&Schedule meeting";
            this.btnSchedule.Name = "btnSchedule";
            this.btnSchedule.ShowImage = true;
            this.btnSchedule.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSchedule_Click);
            // 
            // btnScheduleWebinar
            // 
            this.btnScheduleWebinar.Label = "Schedule &webinar";
            this.btnScheduleWebinar.Name = "btnScheduleWebinar";
            this.btnScheduleWebinar.ShowImage = true;
            this.btnScheduleWebinar.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnScheduleWebinar_Click);
            // 
            // separator1
            // 
            this.separator1.Name = "separator1";
            // 
            // cbProvideDialIn
            // 
            this.cbProvideDialIn.Checked = true;
            this.cbProvideDialIn.Label = "Provide dial-in numbers";
            this.cbProvideDialIn.Name = "cbProvideDialIn";
            this.cbProvideDialIn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.cbProvideDialIn_Click);
            //
            // cbProvideVTC
            //
            this.cbProvideVtc.Checked = true;
            this.cbProvideVtc.Label = "Provide in-room video system instructions";
            this.cbProvideVtc.Name = "cbProvideVtc";
            this.cbProvideVtc.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.cbProvideVtc_Click);
            //
            // separator3
            //
            this.separator3.Name = "separator3";
            // 
            // btnInternational
            // 
            this.btnInternational.Label = "&International dial-in numbers";
            this.btnInternational.Name = "btnInternational";
            this.btnInternational.ShowImage = true;
            this.btnInternational.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnInternational_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Label = "Amazon Chime &help";
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.ShowImage = true;
            this.btnHelp.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnHelp_Click);
            // 
            // separator2
            // 
            this.separator2.Name = "separator2";
            // 
            // proxySettings
            // 
            this.proxySettings.Label = "&Proxy Settings";
            this.proxySettings.Name = "proxySettings";
            this.proxySettings.ShowImage = true;
            this.proxySettings.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.proxySettings_Click);
            // 
            // btnSettings
            // 
            this.btnSettings.Label = "";
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.ShowImage = true;
            // 
            // btnSignIn
            // 
            this.btnSignIn.Label = "Sign In";
            this.btnSignIn.Name = "btnSignIn";
            this.btnSignIn.ShowImage = true;
            this.btnSignIn.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSignIn_Click);
            // 
            // btnSignOut
            // 
            this.btnSignOut.Label = "Sign Out";
            this.btnSignOut.Name = "btnSignOut";
            this.btnSignOut.ShowImage = true;
            this.btnSignOut.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSignOut_Click);
            // 
            // EvmevoRibbonMain
            // 
            this.Name = "EvmevoRibbonMain";
            this.RibbonType = "Microsoft.Outlook.Explorer";
            this.Tabs.Add(this.tab1);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.EvmevoRibbonMain_Load);
            this.tab1.ResumeLayout(false);
            this.tab1.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        internal RibbonMenu menu1;
        internal RibbonButton btnSchedule;
        internal RibbonButton btnScheduleWebinar;
        internal RibbonButton btnHelp;
        internal RibbonButton btnSettings;
        internal RibbonButton btnSignOut;

        public RibbonTab tab1;
        public RibbonGroup group1;

        internal RibbonButton btnInternational;
        internal RibbonButton btnSignIn;
        internal RibbonSeparator separator2;
        internal RibbonButton proxySettings;

        internal RibbonCheckBox cbProvideDialIn;
        internal RibbonSeparator separator1;

        internal RibbonCheckBox cbProvideVtc;
        internal RibbonSeparator separator3;
    }
}
