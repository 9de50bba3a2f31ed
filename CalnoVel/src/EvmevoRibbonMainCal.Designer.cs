namespace CalnoVel
{
    using Managers;
    using Microsoft.Office.Interop.Outlook;
    using Microsoft.Office.Tools.Ribbon;
    using System;

    class EvmevoRibbonMainCal : RibbonBase
    {
        private System.ComponentModel.IContainer components;

        private void EvmevoRibbonMainCal_Load(object sender, RibbonUIEventArgs e)
        {
            SetupButtons();
        }

        private void SetupButtons()
        {
            if (String.IsNullOrEmpty(Globals.ThisAddIn.Username) 
                || String.IsNullOrEmpty(Globals.ThisAddIn.Password))
            {
                this.button4.Label = "Sign In";
                this.button3.Visible = false;
                return;
            }

            this.button4.Label = "Sign Out";
            this.button3.Label = Globals.ThisAddIn.Username;
            this.button3.Enabled = false;
            this.button3.Visible = true;
        }

        private void button1_Click(object sender, RibbonControlEventArgs e)
        {
            AppointmentItem appointment = Globals.ThisAddIn.Application.CreateItem(OlItemType.olAppointmentItem) as AppointmentItem;
            if (appointment != null) 
            {
                appointment.Subject = "Evmevo Meeting";
                appointment.MeetingStatus = OlMeetingStatus.olMeeting;
                appointment.Display(false);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(appointment);
            }
            this.SetupButtons();
        }

        private void button2_Click(object sender, RibbonControlEventArgs e)
        {
            System.Diagnostics.Process.Start(CalnoVel.Properties.Settings.Default.HelpUrl);
        }

        private void button4_Click(object sender, RibbonControlEventArgs e)
        {
            if (this.button4.Label == "Sign In") 
            {
                Globals.ThisAddIn.AppVM.SignIn();
            } 
            else 
            {
                Globals.ThisAddIn.AppVM.Signout();
            }
            this.SetupButtons();
        }

        public EvmevoRibbonMainCal()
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
            this.button1 = this.Factory.CreateRibbonButton();
            this.button2 = this.Factory.CreateRibbonButton();
            this.separator2 = this.Factory.CreateRibbonSeparator();
            this.button3 = this.Factory.CreateRibbonButton();
            this.button4 = this.Factory.CreateRibbonButton();
            this.tab1.SuspendLayout();
            this.group1.SuspendLayout();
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
            this.menu1.Items.Add(this.button1);
            this.menu1.Items.Add(this.button2);
            this.menu1.Items.Add(this.separator2);
            this.menu1.Items.Add(this.button3);
            this.menu1.Items.Add(this.button4);
            this.menu1.Label = "Schedule Amazon Chime Meeting";
            this.menu1.Name = "menu1";
            this.menu1.ShowImage = true;
            this.menu1.SuperTip = "Schedule Amazon Chime Meeting";
            // 
            // button1
            // 
            this.button1.Label = "Schedule Meeting";
            this.button1.Name = "button1";
            this.button1.ShowImage = true;
            this.button1.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Label = "Help";
            this.button2.Name = "button2";
            this.button2.ShowImage = true;
            this.button2.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.button2_Click);
            // 
            // separator2
            // 
            this.separator2.Name = "separator2";
            // 
            // button3
            // 
            this.button3.Label = "User";
            this.button3.Name = "button3";
            this.button3.ShowImage = true;
            // 
            // button4
            // 
            this.button4.Label = "Sign Out";
            this.button4.Name = "button4";
            this.button4.ShowImage = true;
            this.button4.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.button4_Click);
            // 
            // EvmevoRibbonMainCal
            // 
            this.Name = "EvmevoRibbonMainCal";
            this.RibbonType = "Microsoft.Outlook.Explorer";
            this.Tabs.Add(this.tab1);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.EvmevoRibbonMainCal_Load);
            this.tab1.ResumeLayout(false);
            this.tab1.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();

        }

        #endregion

        internal RibbonMenu menu1;
        internal RibbonButton button1;
        internal RibbonButton button2;
        internal RibbonSeparator separator2;
        internal RibbonButton button3;
        internal RibbonButton button4;


        public RibbonTab tab1;
        public RibbonGroup group1;
    }
}
