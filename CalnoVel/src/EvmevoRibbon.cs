using Microsoft.Office.Tools.Ribbon;
using RestSharp;
using CalnoVel.Helpers;
using CalnoVel.Properties;
using CalnoVel.ViewModels;
using CalnoVel.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Outlook = Microsoft.Office.Interop.Outlook;


namespace CalnoVel
{
    public partial class EvmevoRibbon : RibbonBase
    {
        private System.ComponentModel.IContainer components;
        internal RibbonGroup group1;
        internal RibbonButton button1;
        internal RibbonButton button2;

        public EvmevoRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
      
        /// <summary>
        /// Ribbon load event handler.
        /// Adds the meeting information when the appointment was created with the Evmevo meeting subject.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EvmevoRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            Outlook.Application App = Globals.ThisAddIn.Application;
            Outlook.Inspector ActiveInspector = App.ActiveInspector();
            Outlook.AppointmentItem AI = (Outlook.AppointmentItem)ActiveInspector.CurrentItem;
            // Clearing the subject first stops this check from matching again the next time the
            // ribbon loads for the same item.
            if (AI.Subject == "Evmevo Meeting")
            {
                AI.Subject = string.Empty;
                AddMeetingInfo(ActiveInspector);
            }
        }

        /// <summary>
        /// To add Evmevo meeting details to the email.
        /// Executes after button click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, RibbonControlEventArgs e)
        {
            AddMeetingInfo(e.Control.Context as Outlook.Inspector);
        }

        private void AddMeetingInfo(Outlook.Inspector i)
        {
            //Terminate the function if no inspector available.
            if (i == null)
                return;

            //Methdos to load delegation data into dataset to be used by popup form.
            Globals.ThisAddIn.AppVM.FetchData();

            //To clear any previously selected delegate email.
            Globals.ThisAddIn.DelegateEmail = string.Empty;
            //To execute only when a password is available.
            if (string.IsNullOrEmpty(Globals.ThisAddIn.Password))
                return;

            //Finding whether logged in user has shares account.
            List<object> dels = GetDelegations();

            //To execute only if there are delegations available
            if (dels != null && dels.Count > 0)
            {

                //To open window asking options whether it is own account or delegated account
                DelegatorSelection ds = new DelegatorSelection();
                AppViewModel avm = Globals.ThisAddIn.AppVM;
                ds.DataContext = avm;

                //view model that contains delegations and 
                //properties

                //Clearing any previously loaded delegators.
                avm.DelList.Clear();

                //Requesting for current user's settings to populate window defaults
                dynamic data = RestHelper.GetRelayData(Method.POST, "sessions", "{\"session\":{}}");
                // A failed session request clears the password, so later calls stop at the
                // password check until it is set again.
                if (data == null)
                {
                    Globals.ThisAddIn.Password = string.Empty;
                    return;
                }
                Models.Delegator user = new Models.Delegator();
                user.display_name = data.display_name;
                user.full_name = data.full_name;
                user.email = data.email;
                // For the user's own entry, the scheduling address is their own email.
                user.delegate_scheduling_email = data.email;
                user.toll_dialin = data.toll_dialin;
                user.bridge_passcode = data.bridge_passcode;
                user.toll_free_dialin = data.toll_free_dialin;
                user.international_dialin_info_url = data.international_dialin_info_url;
                user.bridge_screenshare_url = data.bridge_screenshare_url;
                user.self = true;

                // The user's own entry is always first in the list and is the default selection.
                // The self flag tells it apart from delegators.
                avm.DelList.Add(user);

                avm.SelectedDelegator = user;

                //loop through results of API call and create delegator classes.
                foreach (dynamic i1 in dels)
                {
                    Models.Delegator del = new Models.Delegator();
                    del.display_name = i1.display_name;
                    del.full_name = i1.full_name;
                    del.email = i1.email;
                    del.delegate_scheduling_email = i1.delegate_scheduling_email;
                    del.toll_dialin = i1.toll_dialin;
                    del.bridge_passcode = i1.bridge_passcode;
                    del.toll_free_dialin = i1.toll_free_dialin;
                    del.international_dialin_info_url = i1.international_dialin_info_url;
                    del.bridge_screenshare_url = i1.bridge_screenshare_url;
                    del.self = false;
                    avm.DelList.Add(del);
                }
                avm.ds = ds;
                // PinText and DelegateEmail are cleared before the modal window opens. Details are
                // added below only when PinText is non-empty after the window closes.
                Globals.ThisAddIn.PinText = string.Empty;
                Globals.ThisAddIn.DelegateEmail = string.Empty;
                // Keeps the selection window above the inspector that opened it.
                ds.Topmost = true;

                ds.ShowDialog();
            }


             
            // Nothing is added to the appointment unless some text is waiting in PinText.
            if (i != null && !string.IsNullOrEmpty(Globals.ThisAddIn.PinText))
            {
                // Swapping the buttons exposes the remove action once the details are in place.
                button1.Visible = false;
                button2.Visible = true;
                Outlook.AppointmentItem AI = i.CurrentItem as Outlook.AppointmentItem;
                if (AI != null)
                {
                    // Turning the appointment into a meeting makes the recipients invitees.
                    AI.MeetingStatus = Microsoft.Office.Interop.Outlook.OlMeetingStatus.olMeeting;
                    AI.Body += Globals.ThisAddIn.PinText;
                    // Each distribution list stays in the collection for now. Its members are
                    // appended as separate recipients.
                    foreach (Microsoft.Office.Interop.Outlook.Recipient r in AI.Recipients)
                    {
                        List<string> l = GetDLMembers(r);
                        if (l.Count > 0)
                        {
                            foreach (string item in l)
                            {
                                AI.Recipients.Add(item);
                            }
                        }
                    }


                    AI.Recipients.Add(Properties.Settings.Default.MeetAtEvmevoEmail + ";");

                    if (!String.IsNullOrEmpty(Globals.ThisAddIn.DelegateEmail))
                    {
                        AI.Recipients.Add(Globals.ThisAddIn.DelegateEmail);
                    }

                    //Remove distribution lists
                    int dlIndex = -1;
                    // Recipients.Remove shifts the later indices, so the search restarts from the
                    // top after each removal and ends once FindDL returns -1. This drops every
                    // distribution list whose members were added individually above.
                    do
                    {
                        dlIndex = FindDL(AI);
                        if (dlIndex >= 0)
                        {
                            AI.Recipients.Remove(dlIndex);
                        }
                    } while (dlIndex >= 0);
                }
            }
        }

        private List<object> GetDelegations()
        {
            /// Finding whether logged in user has shares account.
            dynamic d = RestHelper.GetRelayData(Method.GET, "delegators", string.Empty);
            // Null means the request failed. An empty list means there are no delegators, and then
            // no selection window is shown.
            if (d == null)
                return null;
            return new List<object>(d);
        }


        /// <summary>
        /// To find first distribution list.
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        private int FindDL(Outlook.AppointmentItem a)
        {
            // The returned index is 1-based, matching Recipients.Remove. It is -1 when no
            // recipient is a distribution list, and recipients without an address are skipped.
            int index = -1;
            int i = 1;
            foreach (Microsoft.Office.Interop.Outlook.Recipient r in a.Recipients)
            {
                if (r.Address != null)
                {
                    List<string> l = GetDLMembers(r);
                    if (l.Count > 0)
                    {
                        index = i;
                        break;
                    }
                }
                i++;
            }
            return index;
        }

        /// <summary>
        /// To find Evmevo meeting email
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        private int FindEvmevoMeet(Outlook.AppointmentItem a)
        {
            int index = -1;
            int i = 1;
            foreach (Microsoft.Office.Interop.Outlook.Recipient r in a.Recipients)
            {
                if (r.Address == Properties.Settings.Default.MeetAtEvmevoEmail)
                {
                    index = i;
                    break;
                }
                i++;
            }
            return index;
        }

        /// <summary>
        /// Finding index of delegated email.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="emailId"></param>
        /// <returns></returns>
        private int FindEmailIndex(Outlook.AppointmentItem a, string emailId)
        {
            // The address is matched ignoring case. Only the first match is returned (1-based),
            // and -1 means there is no match.
            int index = -1;
            int i = 1;
            foreach (Microsoft.Office.Interop.Outlook.Recipient r in a.Recipients)
            {
                if (r.Address != null && r.Address.Equals(emailId,StringComparison.InvariantCultureIgnoreCase))
                {
                    index = i;
                    break;
                }
                i++;
            }
            return index;
        }

        /// <summary>
        /// To find members of the distribution list.
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        private List<string> GetDLMembers(Microsoft.Office.Interop.Outlook.Recipient r)
        {
            // The result is never null: it is empty unless the recipient is a sendable Exchange
            // distribution list. Members are read one level deep, so nested lists come back as
            // their own addresses.
            List<string> members = new List<string>();
            Microsoft.Office.Interop.Outlook.AddressEntry address = r.AddressEntry;
            if (r.Sendable && address.AddressEntryUserType ==
            Microsoft.Office.Interop.Outlook.OlAddressEntryUserType.olExchangeDistributionListAddressEntry)
            {
                Microsoft.Office.Interop.Outlook.ExchangeDistributionList list = address.GetExchangeDistributionList();
                Microsoft.Office.Interop.Outlook.AddressEntries m1 = list.GetExchangeDistributionListMembers();
                if (m1 != null)
                {
                    foreach (Microsoft.Office.Interop.Outlook.AddressEntry item in m1)
                    {
                        members.Add(item.Address);
                    }
                }
            }
            return members;
        }

        /// <summary>
        /// To remove Evmevo Meeting information button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button2_Click(object sender, RibbonControlEventArgs e)
        {
            this.button2.Visible = false;
            this.button1.Visible = true;
            Outlook.Inspector i = e.Control.Context as Outlook.Inspector;
            Outlook.AppointmentItem AI = null;
            if (i != null)
            {
                AI = i.CurrentItem as Outlook.AppointmentItem;
            }

            string meetAtEvmevo = Properties.Settings.Default.MeetAtEvmevoEmail;
            RemoveEmail(AI, meetAtEvmevo);
            // DelegateEmail holds the last delegate chosen anywhere in the add-in, not necessarily
            // the one chosen for this item.
            RemoveEmail(AI, Globals.ThisAddIn.DelegateEmail);

            //Remove information available in body.
            string b = AI.Body;
            if (string.IsNullOrEmpty(b))
                return;
            // Only the first block is removed, from its start marker through the end of its end
            // marker. For example, with the start at 10 and the end marker at 50, end becomes 50 +
            // 43 = 93, so 83 characters go. If either marker is missing, the body is left as it
            // is.
            int start = b.IndexOf("---------- Evmevo");
            if (start < 0)
                return;
            int end = b.IndexOf("End of Evmevo Meeting Information ---------", start);
            if (end < 0)
                return;
            end += "End of Evmevo Meeting Information ---------".Length;
            AI.Body = b.Remove(start, end - start);
        }

        /// <summary>
        /// To remove given email from the recepients.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="emailId"></param>
        private void RemoveEmail(Outlook.AppointmentItem a, string emailId)
        {
            //To terminate the function, if emailId is not valid
            if (string.IsNullOrEmpty(emailId))
                return;

            // Only the first matching recipient is removed.
            int ind = FindEmailIndex(a, emailId);
            if (ind != -1)
            {
                a.Recipients.Remove(ind);
            }
        }


        /// <summary>
        /// To open setting window to view and edit the current user's setting
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button3_Click(object sender, RibbonControlEventArgs e)
        {
            Views.Settings sw = new Views.Settings();
            AppViewModel avm = Globals.ThisAddIn.AppVM;
            sw.DataContext = avm;
            avm.settingsWindow = sw;
            sw.ShowDialog();
        }
    }
}
