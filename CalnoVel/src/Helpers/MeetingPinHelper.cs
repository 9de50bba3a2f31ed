/*
 * Helpers for meeting invitations: picks default US toll and toll-free dial-in entries by their
 * display text, requests invite text from the server, and formats digit-only PINs for display.
 * GetMeetingInformation builds a ConferenceInvite from its arguments, hands it to the
 * ConferenceInvite repository, and returns results only through the supplied callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CalnoVel.Managers;
using CalnoVel.Models;
using CalnoVel.Models.Repositories;

namespace CalnoVel.Helpers
{
    public static class MeetingPinHelper
    {
        //resource string displayed in box
        public const string UsDialinDisplay = "United States";
        public const string UsTollFreeDisplay = "United States Toll-Free";

        public static DialIn GetDefaultTollDialIn(List<DialIn> dialInNumbers )
        {
            // The toll-free label also starts with the plain US label, so it has to be excluded
            // explicitly; entries with a blank number are skipped, and null comes back when
            // nothing matches.
            return dialInNumbers.FirstOrDefault(x => !x.DisplayString.StartsWith(UsTollFreeDisplay, StringComparison.OrdinalIgnoreCase) && 
            x.DisplayString.StartsWith(UsDialinDisplay, StringComparison.OrdinalIgnoreCase) && !String.IsNullOrWhiteSpace(x.Number));
        }

        public static DialIn GetDefaultTollFreeDialIn(List<DialIn> dialInNumbers)
        {
            // Returns the first toll-free entry with a non-blank number, or null when there is
            // none.
            return dialInNumbers.FirstOrDefault(x =>  x.DisplayString.StartsWith(UsTollFreeDisplay, StringComparison.OrdinalIgnoreCase) 
                                                      && !String.IsNullOrWhiteSpace(x.Number));
        }

        /// <summary>
        /// Get invite email text for user
        /// </summary>
        /// <param name="profileId"></param>
        /// <param name="isOneTimePin"></param>
        /// <param name="onSuccess"></param>
        /// <param name="onError"></param>
        /// <param name="passcode">optional set for a moderated meeting</param>
        public static void GetMeetingInformation(string profileId, bool providedDialIn, bool showVtc,
            List<ConferenceInviteDialin> preferredDialin,bool isOneTimePin,
            Action<string, List<string>> onSuccess, Action<string> onError,string passcode)
        {
            ConferenceInvite confInvite = new ConferenceInvite
            {
                OrganizerProfileId = profileId,
                ShowVTCInfo = showVtc
            };

            // Preferred dial-ins are attached only when the caller both flags them and supplies a
            // list; otherwise PreferredDialins is left unset.
            if (providedDialIn && null!= preferredDialin)
            {
                confInvite.PreferredDialins = preferredDialin;
                LogManager.Instance.LogInfo("Preferred dialin is provided");
            }

            // A one-time PIN creates a Conference-type PIN whose moderation depends on passcode; a
            // personal PIN ignores passcode entirely.
            if (isOneTimePin)
            {
                confInvite.ConferencePinType = ConferencePinType.Conference;

                // if passcode is empty - treat meeting as unmoderated
                if (string.IsNullOrWhiteSpace(passcode))
                {
                    confInvite.ModeratedStatus = ModeratedStatus.Unmoderated;
                }
                else // set up moderated meeting
                {
                    confInvite.ModeratedStatus = ModeratedStatus.Moderated;
                    confInvite.ModeratorCode = passcode;
                    LogManager.Instance.LogInfo("Meeting is moderated.");
                }
            }
            else
            {
                confInvite.ConferencePinType = ConferencePinType.Personal;
            }

            LogManager.Instance.LogInfo("Create conference invite, one time pin meeting=", isOneTimePin.ToString());

            EvmevoRepository<ConferenceInvite>.Instance.Create(confInvite,
                (output) =>
                {
                    // A null result calls neither callback, so the caller is never notified.
                    if (null != onSuccess && null!=output)
                    {
                        onSuccess(output.InviteText, output.SchedulingEmailAddresses);
                    }
                },
                (err) =>
                {
                    if (null != err)
                    {
                        // Paywall errors get a fixed upgrade message, and any other error has the
                        // server response appended. A null error invokes nothing.
                        if (err.IsPaywallDisabledError(true))
                        {
                            if (null != onError)
                                onError("Amazon Chime Pro is required to use this feature. Contact sales to upgrade or start a free trial.");
                        }
                        else
                        {
                            if (null != onError)
                                onError("Error getting invite text..." + err.Response);
                        }
                    }
                }, true);
        }

        /// <summary>
        /// return formatted PIN string
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string GetFormattedPIN(String s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return string.Empty;
            }

            string t = String.Empty;
            // Matches only strings made up entirely of digits; the empty string would also match,
            // but it was already returned above.
            Regex digits = new Regex("^[0-9]*$");

            if (digits.IsMatch(s))
            {
                // Only format PIN when it is purely made up by numbers.
                if (s.Length == 10)
                {
                    // Ten digits are split 4-2-4, so 1234567890 becomes 1234 56 7890.
                    t = string.Format("{0} {1} {2}", s.Substring(0, 4), s.Substring(4, 2), s.Substring(6));
                }
                else if (s.Length == 13)
                {
                    // Thirteen digits are split 4-2-4-3, so 1234567890123 becomes 1234 56 7890
                    // 123.
                    t = string.Format("{0} {1} {2} {3}", s.Substring(0, 4), s.Substring(4, 2), s.Substring(6, 4),
                        s.Substring(10));
                }
                else
                {
                    // Any other digit count, like a non-digit string below, is returned unchanged.
                    t = s;
                }
            }
            else
            {
                t = s;
            }

            return t;
        }
    }
}
