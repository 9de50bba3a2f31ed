using Microsoft.Office.Interop.Outlook;

namespace OutlookAddIn4.Models
{
    using CalnoVel;
    using System;
    using System.Collections.Generic;

    public class Calendar
    {
        /// <summary>
        /// Load the next 7 days appointments of every account's calendar.
        /// </summary>
        public static List<AppointmentItem> Load()
        {
            List<AppointmentItem> appointments = new List<AppointmentItem>();
            // Scan default calendar folder for every account
            foreach (var store in Globals.ThisAddIn.Application.Session.Stores)
            {
                // get the AppointmentItem from the Calendar folder
                var defaultCalendarFolder = ((Store)store).GetDefaultFolder(OlDefaultFolders.olFolderCalendar) as Folder;
                appointments.AddRange(RetrieveAppointmentsForFolder(defaultCalendarFolder));
            }
            return appointments;
        }

        /// <summary>
        /// Retrieve all appointments for a given folder.
        /// </summary>
        /// <param name="calFolder"></param>
        /// <returns></returns>
        private static List<AppointmentItem> RetrieveAppointmentsForFolder(Folder calFolder)
        {
            DateTime now = DateTime.Now;
            // The window runs seven days from the current moment, e.g. Monday 10:00 to the next
            // Monday 10:00.
            DateTime endDate = now.AddDays(7);
            Items calItems = GetAppointmentsInRange(calFolder, now, endDate);
            List<AppointmentItem> appointmentItems = new List<AppointmentItem>();
            if (calItems != null)
            {
                foreach (AppointmentItem appointmentItem in calItems)
                {
                    appointmentItems.Add(appointmentItem);
                }
            }
            return appointmentItems;
        }

        /// <summary>
        /// Gets the Outlook Appointment appointments in the given date range
        /// </summary>
        /// <param name="folder">The folder to enumerate.</param>
        /// <param name="startTime">Range start time.</param>
        /// <param name="endTime">Range end time.</param>
        /// <returns>Items in the given range, sorted in ascending order based on start time.</returns>
        private static Items GetAppointmentsInRange(Folder folder, DateTime startTime, DateTime endTime)
        {
            // The "g" format gives date and time without seconds. Only appointments lying wholly
            // inside the window match, so one already in progress or ending after endDate is left
            // out.
            string filter = "[Start] >= '" + startTime.ToString("g") + "' AND [End] <= '" + endTime.ToString("g") + "'";
            try
            {
                _Items calItems = (_Items)folder.Items;
                // IncludeRecurrences must be set and the items sorted by [Start] before Restrict,
                // or recurring meetings are not expanded into their single occurrences.
                calItems.IncludeRecurrences = true;
                calItems.Sort("[Start]");
                Items restrictItems = calItems.Restrict(filter);
                if (restrictItems.Count > 0)
                {
                    return restrictItems;
                }
                else
                {
                    // No match also yields null, which the caller checks.
                    return null;
                }
            }
            catch
            {
                // Any failure, including a null folder, yields null, so that folder adds nothing.
                return null;
            }
        }

        /// <summary>
        /// Compare 2 events.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private static int CompareAppointments(AppointmentItem x, AppointmentItem y)
        {
            return x.Start.CompareTo(y.Start);
        }
    }
}
