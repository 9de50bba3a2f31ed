/*
 * Wraps a failed REST call as a status Code plus a Message body and answers questions about it.
 * Negative codes are local conditions (-1 network, -2 timeout, -401 credentials missing) while 403
 * and 422 are HTTP statuses. Most checks for specific failures require 422 and then read Message
 * as JSON shaped as errors, then a field key, then an array of entries carrying code, success,
 * message and sometimes length. Every query parses Message anew, and ShowGeneralError replaces
 * Message with user-facing text, after which the server body it held is gone.
 */
using RenveDex.Managers;
using System.Collections;
using CalnoVel.Events;
using CalnoVel.Helpers;
namespace CalnoVel.Models.Repositories
{
    public class EvmevoRestRepositoryError : IEvmevoRepositoryError
    {
        public int Code { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Field keys under errors in the response body; emails.address is matched as a single
        /// literal key, not a nested path.
        /// </summary>
        private const string PasswordKey = "password";
        private const string EmailAddressKey = "emails.address";
        private const string LengthKey = "length";
        private const string SuccessKey = "success";
        private const string ErrorsKey = "errors";
        private const string CodeKey = "code";
        private const string MessageKey = "message";
        private const string BaseKey = "base";
        private const string WhiteListTokenKey = "client_whitelist_token";
        private const string PermissionsKey = "permissions";
        private const string ChatRoomMentionsKey = "chat_room_mentions";
        private const string AttendeesKey = "attendees";
        /// <summary>
        /// Per-entry error codes; EmailTakenCode and PasswordLengthCode share 1001 and are told
        /// apart only by the field key they are looked up under.
        /// </summary>
        private const int RoleCode = 8001;
        private const int RecipientRoleCode = 8002;
        private const int AttachmentCode = 8003;
        private const int RoomForAllCode = 7001;
        private const int RoomForPresentCode = 7002;
        private const int LoginDeviceCode = 3006;
        private const int PaywallCode = 10001;
        private const int PaywallForHostCode = 10002;
        private const int EmailTakenCode = 1001;
        private const int PasswordLengthCode = 1001;
        private const int PasswordLowercaseCode = 1002;
        private const int PasswordUppercaseCode = 1003;
        private const int PasswordNumberCode = 1004;
        private const int PasswordSpecialCharCode = 1005;

        public const int CredentialsMissingCode = -401;

        /// <summary>
        /// Returns null when no entry under the key has both a matching code and a success flag;
        /// otherwise returns that first entry's success value and copies its message, or leaves an
        /// empty string when it has none.
        /// </summary>
        private bool? HasPassedErrorCheck(int errorCode, string key, out string errorMessage)
        {
            errorMessage = string.Empty;
            LitJson.JsonData json = LitJson.JsonMapper.ToObject(Message);
            if (json.Keys.Contains(ErrorsKey) && json[ErrorsKey].Keys.Contains(key) && json[ErrorsKey][key].IsArray)
            {
                foreach (LitJson.JsonData obj in (IEnumerable)json[ErrorsKey][key])
                {
                    // An entry with a matching code but no success field is skipped and scanning
                    // continues with later entries.
                    if (obj.Keys.Contains(CodeKey) && obj.Keys.Contains(SuccessKey) && ((int)obj[CodeKey]) == errorCode)
                    {
                        bool success = (bool)obj[SuccessKey];
                        if (obj.Keys.Contains(MessageKey))
                        {
                            errorMessage = (string)obj[MessageKey];
                        }
                        return success;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// True as soon as errors has the key at all, whatever its entries say.
        /// </summary>
        private bool HasErrorForKey(string key)
        {
            LitJson.JsonData json = LitJson.JsonMapper.ToObject(Message);
            if (json.Keys.Contains(ErrorsKey) && json[ErrorsKey].Keys.Contains(key))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches on code alone and ignores success, so an entry reported as passed still counts.
        /// </summary>
        public bool HasErrorCodeForKey(int err, string key)
        {
            LitJson.JsonData json = LitJson.JsonMapper.ToObject(Message);
            if (json.Keys.Contains(ErrorsKey) && json[ErrorsKey].Keys.Contains(key) && json[ErrorsKey][key].IsArray)
            {
                foreach (LitJson.JsonData obj in (IEnumerable)json[ErrorsKey][key])
                {
                    if (obj.Keys.Contains(CodeKey) && ((int)obj[CodeKey]) == err)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool IsAuthError()
        {
            return 403 == Code;
        }

        public bool IsNetworkIssue()
        {
            return Code == -1;
        }

        public bool IsTimeout()
        {
            return Code == -2;
        }

        public bool IsUnprocessableEntityError()
        {
            return 422 == Code;
        }

        /// <summary>
        /// Builds a message by status: 422, 403 and timeout each get fixed text; any other code
        /// except -1 gets a retry prompt for user actions or the raw code and body otherwise. A
        /// network issue leaves the text empty but still sends the event. Nothing happens while no
        /// user is signed in, and any exception is swallowed.
        /// </summary>
        public void ShowGeneralError(bool isUserAction = true)
        {
            try
            {
                // Do not display error to user if not signed in
                if (CalnoVel.Managers.UserManager.Instance.GetUser() == null)
                {
                    return;
                }

                string errorMessage = string.Empty;
                if (IsUnprocessableEntityError())
                {
                    errorMessage = $"An internal error (Error {Code}) was detected and reported to Amazon Chime. Thank you for your assistance in finding this error.";
                }
                else if (IsAuthError())
                {
                    errorMessage = $"HTTP Error ({Code}). You are not authorized to do this.";
                }
                else if (IsTimeout())
                {
                    errorMessage = "Unable to perform the requested operation.\nCommunication with the Amazon Chime services took too long.";
                }
                else if (!IsNetworkIssue())
                {
                    if (isUserAction)
                    {
                        errorMessage = "The Amazon Chime server was busy handling other server requests. Please retry the operation you were performing.";
                    }
                    else
                    {
                        errorMessage = $"Something Unexpected Happened, error code: {Code}, error message: {Message}";
                    }
                }

                // Overwriting Message means later JSON-based checks on this object see the display
                // text instead of the server body.
                Message = errorMessage;
                EventManager.Instance.Send(new ErrorEvent { Message = errorMessage });
            }
            catch
            {
                // Swallow to ensure we aren't triggering an un-handled exception trace loop where we trace an error because we were unable to show an error.
            }
        }

        public bool AreCredentialsMissing()
        {
            return CredentialsMissingCode == Code;
        }

        public string GetWhitelistTokenFromError()
        {
            // Returns the client_whitelist_token of the first base entry that has one, or an empty
            // string when that value is null or no entry has it; no 422 status is required.
            LitJson.JsonData json = LitJson.JsonMapper.ToObject(Message);
            if (json.Keys.Contains(ErrorsKey) && json[ErrorsKey].Keys.Contains(BaseKey))
            {
                foreach (LitJson.JsonData obj in (IEnumerable)json[ErrorsKey][BaseKey])
                {
                    if (obj.Keys.Contains(WhiteListTokenKey))
                    {
                        return obj[WhiteListTokenKey] == null ? string.Empty : (string)obj[WhiteListTokenKey];
                    }
                }
            }
            return string.Empty;
        }

        public bool IsLimitedLoginDevices()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(LoginDeviceCode, BaseKey);
        }

        public string Response
        {
            get
            {
                // For Code 422 and body {} this reads code=422, response={}.
                return $"code={Code}, response={Message}";
            }
        }

        public bool IsRolePermissionDisabled()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(RoleCode, PermissionsKey);
        }

        public bool IsRecipientRolePermissionDisabled()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(RecipientRoleCode, PermissionsKey);
        }

        public bool IsAttachmentPermissionDisabled()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(AttachmentCode, PermissionsKey);
        }

        public bool IsRoomTooBigForAllMention()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(RoomForAllCode, ChatRoomMentionsKey);
        }

        public bool IsRoomTooBigForPresentMention()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(RoomForPresentCode, ChatRoomMentionsKey);
        }

        public bool IsPaywallDisabledError(bool ignoreErrorCode = false)
        {
            // With ignoreErrorCode set, any 422 counts as a paywall error regardless of the body.
            return IsUnprocessableEntityError() && (ignoreErrorCode || HasErrorCodeForKey(PaywallCode, AttendeesKey));
        }

        public bool IsPaywallDisabledForHostError()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(PaywallForHostCode, AttendeesKey);
        }

        public bool IsEmailTakenError()
        {
            return IsUnprocessableEntityError() && HasErrorCodeForKey(EmailTakenCode, EmailAddressKey);
        }

        public bool HasEmailErrors()
        {
            // Any entry under emails.address counts, whether or not it reports success.
            return IsUnprocessableEntityError() && HasErrorForKey(EmailAddressKey);
        }

        public bool IsInvalidPassword(out string errorMessage)
        {
            errorMessage = string.Empty;
            string passwordMessage = string.Empty;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Rules are checked in this order, so the combined message lists failures as length,
            // lowercase, uppercase, number, then special character.
            int[] uniqueErrorCodes = new int[] { PasswordLengthCode, PasswordLowercaseCode, PasswordUppercaseCode, PasswordNumberCode, PasswordSpecialCharCode };

            if (!IsUnprocessableEntityError())
            {
                return false;
            }

            for (int i = 0; i < uniqueErrorCodes.Length; i++)
            {
                bool? passedErrorCheck = HasPassedErrorCheck(uniqueErrorCodes[i], PasswordKey, out passwordMessage);
                // Rules absent from the body (null) or passed (true) add nothing.
                if (passedErrorCheck == false)
                {
                    // A failed rule without a message still appends a bare line break, which is
                    // enough to make the result true.
                    sb.AppendLine(passwordMessage);
                }
            }

            errorMessage = sb.ToString();
            return errorMessage.Length > 0;
        }

        public int GetPasswordMinLength()
        {
            // -1 means no length entry was found; this check does not require a 422 status.
            int passwordMinLength = -1;
            LitJson.JsonData json = LitJson.JsonMapper.ToObject(Message);
            if (json.Keys.Contains(ErrorsKey) && json[ErrorsKey].Keys.Contains(PasswordKey) && json[ErrorsKey][PasswordKey].IsArray)
            {
                foreach (LitJson.JsonData obj in (IEnumerable)json[ErrorsKey][PasswordKey])
                {
                    if (obj.Keys.Contains(CodeKey) && obj.Keys.Contains(LengthKey) && ((int)obj[CodeKey]) == PasswordLengthCode)
                    {
                        // Only the first length-rule entry that carries a length is used.
                        passwordMinLength = (int)obj[LengthKey];
                        return passwordMinLength;
                    }
                }
            }
            return passwordMinLength;
        }

        /// <summary>
        /// Each rule getter returns null when the body has no entry for that rule, so callers can
        /// tell an absent rule from a passed one.
        /// </summary>
        public bool? HasPassedPasswordLengthRule()
        {
            string passwordMessage = string.Empty;
            return HasPassedErrorCheck(PasswordLengthCode, PasswordKey, out passwordMessage);
        }

        public bool? HasPassedPasswordLowercaseRule()
        {
            string passwordMessage = string.Empty;
            return HasPassedErrorCheck(PasswordLowercaseCode, PasswordKey, out passwordMessage);
        }

        public bool? HasPassedPasswordUppercaseRule()
        {
            string passwordMessage = string.Empty;
            return HasPassedErrorCheck(PasswordUppercaseCode, PasswordKey, out passwordMessage);
        }

        public bool? HasPassedPasswordNumberRule()
        {
            string passwordMessage = string.Empty;
            return HasPassedErrorCheck(PasswordNumberCode, PasswordKey, out passwordMessage);
        }

        public bool? HasPassedPasswordSpecialCharacterRule()
        {
            string passwordMessage = string.Empty;
            return HasPassedErrorCheck(PasswordSpecialCharCode, PasswordKey, out passwordMessage);
        }
        /// <summary>
        /// Unlike IsInvalidPassword, any entry under password with success false counts, whatever
        /// its code, and entries need no message.
        /// </summary>
        public bool HasFailedAnyOfThePasswordRules()
        {
            if (!IsUnprocessableEntityError())
            {
                return false;
            }
            LitJson.JsonData json = LitJson.JsonMapper.ToObject(Message);
            if (json.Keys.Contains(ErrorsKey) && json[ErrorsKey].Keys.Contains(PasswordKey) && json[ErrorsKey][PasswordKey].IsArray)
            {
                foreach (LitJson.JsonData obj in (IEnumerable)json[ErrorsKey][PasswordKey])
                {
                    if (obj.Keys.Contains(SuccessKey) && (!(bool)obj[SuccessKey]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
